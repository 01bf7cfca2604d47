/*
 * Periodically reads the product license and reports it through OnUpdate. WatchAsync loops with 5
 * second waits until cancelled, calling IsLicensed on every pass and online validation once every
 * ValidationInterations passes. IsLicensed compares the license's object count with GetPanelCount
 * and hands the result to OnUpdate.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Fenrevel.Licensing;

namespace Fenrevel.Link.Core
{
	public class ServerLicenseWatcher<T> : IServerLicenseWatcher<T>
		where T : Enum
	{
		private LicensedProducts _licensedProduct;
		private T _connectFeature;
		private T _linkFeature;

		public ServerLicenseWatcher(LicensedProducts product, T connect, T link)
		{
			_licensedProduct = product;
			_connectFeature = connect;
			_linkFeature = link;
		}

		public Func<ServerLicenseData, bool> OnUpdate { get; set; }

		public Func<ushort> GetPanelCount { get; set; }

		public async Task WatchAsync(CancellationTokenSource tokenSource)
		{
			// Starting at the limit makes the first pass validate at once: 17280 + 1 meets the
			// check of 17280. The counter then restarts at 0, so the next validation comes after
			// 17280 more passes.
			int iteration = ValidationInterations;

			while (!tokenSource.Token.IsCancellationRequested)
			{
				if (++iteration >= ValidationInterations)
				{
					using (Client client = new Client(_licensedProduct))
					{
						client.Validate();
					}

					iteration = 0;
				}

				IsLicensed();

				try
				{
					// Cancellation ends the delay with TaskCanceledException. The exception is
					// swallowed so that the loop condition ends the watch normally.
					await Task.Delay(PollMilliseconds, tokenSource.Token);
				}
				catch (TaskCanceledException)
				{
				}
			}
		}

		private const int PollMilliseconds = 5000;
		private const int ValidateMilliseconds = 86400000; // once a day
		private const int ValidationInterations = ValidateMilliseconds / PollMilliseconds;

		private readonly object _lock = new object();

		public bool IsLicensed()
		{
			lock (_lock)
			{
				SoftwareLicense license = new SoftwareLicense(_licensedProduct);

				var result = new ServerLicenseData
				{
					HasLicense = license.HasLicense,
					SubscriptionEnforced = license.IsSubscriptionEnforced,
					SubscriptionExpired = license.IsSubscriptionExpired,
					ExpiredLicense = license.IsValidationExpired,
					StaleLicense = license.IsValidationStale,
					LicenseCount = license.ObjectCount(_connectFeature),
				};

				// With no GetPanelCount set, the panel count is 0. For example, 5 panels against a
				// license count of 4, or a missing link feature, marks the license invalid.
				int panelCount = GetPanelCount?.Invoke() ?? 0;

				if (panelCount > result.LicenseCount || !license.HasFeature(_linkFeature))
				{
					result.InvalidLicense = true;
				}
				else
				{
					result.InvalidLicense = false;
				}

				return OnUpdate?.Invoke(result) ?? false;
			}
		}
	}

	public sealed class ServerLicenseData
	{
		public bool InvalidLicense { get; set; }

		public bool HasLicense { get; set; }

		public bool ExpiredLicense { get; set; }

		public bool StaleLicense { get; set; }

		public bool SubscriptionEnforced { get; set; }

		public bool SubscriptionExpired { get; set; }

		public int LicenseCount { get; set; }
	}
}
