/*
 * Collects the link attributes and panel statuses that Status handlers fill in. ToXml renders them
 * as one response element: a link element carrying each attribute pair, followed by one element
 * per panel status. With both lists empty, the output is a response element holding a bare link
 * element.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Fenrevel.Link.Core
{
	public sealed class SystemStatusRequest
	{
		internal SystemStatusRequest()
		{
			
		}

		public List<DeviceStatus> PanelStatus { get; } = new List<DeviceStatus>();

        public List<Tuple<string, string>> LinkAttributes { get; } = new List<Tuple<string, string>>();

        internal string ToXml()
        {
            var result = new StringBuilder("<response method=\"Status\">");

            result.Append("<link");
            LinkAttributes.ForEach(t => result.Append($" {t.Item1}=\"{t.Item2}\""));
            result.Append("/>");

            PanelStatus.ForEach(t => result.Append($"<{SystemStatusMessageXml.PanelAttributes.Name} {SystemStatusMessageXml.Address}=\"{t.Address}\" {SystemStatusMessageXml.Key}=\"{t.Key}\" {SystemStatusMessageXml.Message}=\"{t.Message}\"/>"));

            result.Append("</response>");

            return result.ToString();
        }
	}
}
