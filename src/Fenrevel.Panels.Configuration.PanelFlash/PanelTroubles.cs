namespace Fenrevel.Panels.Configuration.PanelFlash
{
    /// <summary>
    /// Trouble types of panel-level events (no p-link and no point), as Fenrevel.Panels.Common's panel emulator sends
    /// and recognises them.
    /// </summary>
    public enum PanelTroubles
    {
        PcConnectTrobuleSection = 1,
        NetworkPort1Trouble,
        NetworkPort1Reversed,
        RemoteDeviceTrouble,
        SilenceSwitch,
        ResoundSwitch,
        TestModeSwitch,
        TestCompleteIndication,
    }
}
