/*
 * Wraps one or several device statuses. The sequence is stored as given, so a lazy query runs
 * again whenever Statuses is enumerated.
 */
using System.Collections.Generic;

namespace Fenrevel.Link.Core.IpcClientComms
{
	public sealed class DeviceStatusResponse
	{
		public DeviceStatusResponse(DeviceStatus status) : this(status.ToEnumerable()) { }

		public DeviceStatusResponse(IEnumerable<DeviceStatus> statuses)
		{
			Statuses = statuses;
		}

		public IEnumerable<DeviceStatus> Statuses { get; }
	}
}
