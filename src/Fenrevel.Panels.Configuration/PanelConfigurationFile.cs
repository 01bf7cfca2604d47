/*
 * An ordered list of panel configurations, returned by the file reader and written panel by panel,
 * in list order, by the file writer.
 */
#region using

using System.Collections.Generic;

#endregion

namespace Fenrevel.Panels.Configuration;

public sealed class PanelConfigurationFile : List<PanelConfiguration>
{
    public PanelConfigurationFile()
    {
    }

    public PanelConfigurationFile(IEnumerable<PanelConfiguration> panels)
    {
        AddRange(panels);
    }
}
