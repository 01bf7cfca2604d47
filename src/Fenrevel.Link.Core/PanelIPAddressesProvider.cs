using System.Collections.Generic;
using System.Linq;
using Fenrevel.Link.Core.ViewModels;

namespace Fenrevel.Link.Core
{
	/// <summary>
	///     The purpose of this class is to allow panel updates when the web portal uploads a new
	///     configuration file.
	/// </summary>
	public sealed class PanelIPAddressesProvider
	{
		static PanelIPAddressesProvider()
		{
			Instance = new PanelIPAddressesProvider();
		}

		public static PanelIPAddressesProvider Instance { get; }

		/// <summary>
		/// Expects SetRoot to have been called and every device to be a PanelViewModel; otherwise
		/// the enumeration throws.
		/// </summary>
		public IEnumerable<string> IPAddresses => _root.Devices.Select(d => d.Device).Cast<PanelViewModel>().Select(p => p.IPAddress.Value);

		/// <summary>
		/// Swaps in the tree whose panel addresses are reported.
		/// </summary>
		public void SetRoot(LinkTreeViewModel root) => _root = root;
		private LinkTreeViewModel _root;
	}
}
