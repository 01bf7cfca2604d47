/*
 * Carries a probe request's address. Status starts as Offline, so a request that no handler
 * updates reports Offline, and ToXml writes the state as its integer value.
 */
using Fenrevel.Panels.Common;

namespace Fenrevel.Link.Core
{
	public sealed class ProbeStatusRequest
	{
		internal ProbeStatusRequest(string address) { Address = address; }

		public string Address { get; }

		public ProbeState Status { get; set; } = ProbeState.Offline;

		internal string ToXml() => $"<{IpcMessage.Response} {IpcMessage.Methods.Name}=\"{IpcMessage.Methods.ProbeStatus}\">{(int)Status}</{IpcMessage.Response}>";
	}
}
