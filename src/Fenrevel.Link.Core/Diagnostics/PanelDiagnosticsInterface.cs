/*
 * Runs communication probes over an IPC client. CommunicationsProbe sends a probe request and then
 * waits on a one-slot semaphore, which ProbeEvent releases when the client reports a probe status.
 * The reply's state passes between the two through a shared field. Client must be assigned before
 * probing or disposing, because its setter is what subscribes ProbeEvent.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Fenrevel.Panels.Common;
using Fenrevel.RennoVex.Core.Diagnostics;

namespace Fenrevel.Link.Core.Diagnostics
{
	public sealed class PanelDiagnosticsInterface : IDisposable, IDiagnostics
	{
		public IIpcClient Client
		{
			get { return _client; }

			set
			{
				_client = value;
				_client.ProbeStatusReceived += ProbeEvent;
			}
		}

		public void Dispose()
		{
			_client.Dispose();
		}

		public Func<bool> IsServerClientThisComputer { get; set; } = () => false;
		public Func<string> GetServerClientIPAddress { get; set; } = () => string.Empty;
		private readonly SemaphoreSlim _sem = new SemaphoreSlim(0, 1);

		public void ProbeEvent(object sender, ProbeStatusResponse args)
		{
			lock (_sem)
			{
				_returnedState = args.State;
				// The semaphore allows at most one count, and releasing again while a count is
				// pending would throw. So a duplicate reply only overwrites the stored state.
				if (_sem.CurrentCount == 0)
				{
					_sem.Release();
				}
			}
		}

		public async Task<ProbeState> CommunicationsProbe(string ipAddress, string userCode, int portNumber)
		{
			return await Task.Run(async () =>
								  {
									  _sem.Wait(0);
									  Client.RequestProbe(ipAddress);

									  // No reply within 5 s gives Unknown. A late reply still
									  // releases the semaphore and is discarded by the next probe.
									  if (await _sem.WaitAsync(PanelConnectionTimeout))
									  {
										  return _returnedState;
									  }

									  return ProbeState.Unknown;
								  });
		}

		public bool IsStudio { get; }

		public bool IsServerRunningThisComputer()
		{
			return false;
		}

		private const int PanelConnectionTimeout = 5000;

		private IIpcClient _client;
		private ProbeState _returnedState;
	}
}
