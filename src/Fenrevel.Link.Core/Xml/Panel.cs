/*
 * Device of type Panel holding connection details. When ToInt yields null for the port string,
 * Port falls back to 32000.
 */
using Fenrevel.Core;

namespace Fenrevel.Link.Core.Xml
{
	public class Panel : Device
	{
		public Panel(string name, string serialNumber, string ipAddress, string userCode, string port)
			: base(name, DeviceType.Panel)
		{
			SerialNumber = serialNumber;
			IPAddress = ipAddress;
			UserCode = userCode;
			Port = port.ToInt() ?? 32000;
		}

		public string SerialNumber { get; }

		public string IPAddress { get; }

		public string UserCode { get; }

		public int Port { get; }
	}
}
