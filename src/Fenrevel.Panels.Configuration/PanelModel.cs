/*
 * Identifies a panel model by its firmware application name and a display name, and derives
 * ModelId from the firmware name at construction.
 */
namespace Fenrevel.Panels.Configuration;

public sealed class PanelModel
{
    /// <summary>
    /// Uses the firmware name as the display name as well.
    /// </summary>
    internal PanelModel(string firmwareApplicationName)
        : this(firmwareApplicationName, firmwareApplicationName)
    {
    }

    internal PanelModel(string firmwareApplicationName, string userFriendlyName)
    {
        FirmwareApplicationName = firmwareApplicationName;
        UserFriendlyName = userFriendlyName;

        ModelId = FirmwareApplicationPanelModelIds.GetFromFirmwareApplicationName(firmwareApplicationName);
    }

    public PanelModelId ModelId { get; }

    public string FirmwareApplicationName { get; }

    public string UserFriendlyName { get; }
}
