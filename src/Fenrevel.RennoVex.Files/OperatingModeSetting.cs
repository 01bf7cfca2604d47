namespace Fenrevel.RennoVex.Files;

/// <summary>
/// For "FenrevelServer" and "FenrevelIntelliViewPanels".
/// Used to indicate the operating mode of the embedded server ("Fenrevel.Server" or "IntelliViewPanels.Fenrevel.Server").
/// </summary>
public enum OperatingModeSetting
{
	/// <summary>
	/// <para>
	/// The server uses the "ServerLaunchFile.Supervising.xml" file on startup.
	/// </para>
	/// <para>
	/// This setting is the supervising station receiving unit (SSRU).
	/// </para>
	/// </summary>
	SupervisingStationReceivingUnit,

	/// <summary>
	/// <para>
	/// The server uses the "ServerLaunchFile.NetworkDisplayUnit.xml" file on startup.
	/// </para>
	/// <para>
	/// The Server is configured for signal display and acknowledging/resetting of alarms
	/// to be displayed on a Network Display Unit (NDU) or Fire Alarm Control Panel serial communication module (FACP-SCM).
	/// </para>
	/// </summary>
	NetworkDisplayUnitOrBsiu,
}
