/*
 * Settings store contract: exposes devices, accepts an updated link and panels, writes them and
 * returns current XML.
 */
using System.Collections.Generic;
using Fenrevel.Link.Core.Xml;

namespace Fenrevel.RennoVex.IntelliViewLink.Xml;

internal interface ILinkSettings
{
    IReadOnlyCollection<Device> Devices { get; }

    void Write();
    void Update(Link link, IEnumerable<Panel> panels);
    string GetCurrentXml();
}
