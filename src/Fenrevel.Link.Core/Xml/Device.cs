/*
 * Base for named devices. Subclasses fix the device type at construction.
 */
namespace Fenrevel.Link.Core.Xml
{
	public class Device
	{
		protected Device(string name, DeviceType type)
		{
			Name = name;
			Type = type;
		}

		public string Name { get; set; }

		public DeviceType Type { get; }
	}
}
