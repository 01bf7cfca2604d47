/*
 * Turns every attribute of every counter element into a Counter built from the attribute's local
 * name and value, with underscores in the name shown as spaces. For example, zone_alarms="3" gives
 * the name "zone alarms" and "3".
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Fenrevel.Link.Core.IpcClientComms
{
	public sealed class CounterResponse
	{
		public List<Counter> Counters { get; set; }

		public CounterResponse(XDocument responseXml)
		{
			Parse(responseXml);
		}

		private void Parse(XDocument responseXml)
		{
			Counters = responseXml.Descendants("counter").Attributes().Select(a => new Counter(a.Name.LocalName, a.Value)).ToList();
			Counters.ForEach(c => c.Name = c.Name.Replace('_', ' '));
		}
	}
}
