/*
 * Fixed list of the launchable programs. Installed, ProgramsDirectory joins ExeName to the program
 * folder. In a development tree it joins the program folder, DebugPath, the configuration folder,
 * net8.0-windows and ExeName, e.g. Studio becomes
 * Applications\Studio\Studio\bin\debug\net8.0-windows\Studio.exe under the solution folder.
 */
namespace Fenrevel.RennoVex.Files
{
    public static class FenrevelApplications
    {
        public static FenrevelApplication RennoVexServer { get; } = new FenrevelApplication("FenrevelServer.exe", @"Applications\FenrevelServer\FenrevelServer\bin");
        public static FenrevelApplication AudioServer { get; } = new FenrevelApplication("AudioServer.exe", @"Applications\AudioServer\bin");
        public static FenrevelApplication BacnetServer { get; } = new FenrevelApplication("BACnetServer.exe", @"Applications\BACnet\BACnetServer\bin");
        public static FenrevelApplication BacnetConfigurationServer { get; } = new FenrevelApplication("BACnetConfigurationServer.exe", @"Applications\BACnet\BACnetConfigurationServer\bin");
        public static FenrevelApplication IntelliViewPanels { get; } = new FenrevelApplication("FenrevelIntelliViewPanels.exe", @"Applications\FenrevelIntelliViewPanels\FenrevelIntelliViewPanels\bin");
        public static FenrevelApplication Studio { get; } = new FenrevelApplication("Studio.exe", @"Applications\Studio\Studio\bin");
        /// <summary>
        /// ServiceManager sits under Tools and is the one program that the link program folders
        /// expose.
        /// </summary>
        public static FenrevelApplication ServiceManager { get; } = new FenrevelApplication("ServiceManager.exe", @"Tools\ServiceManager\bin");
    }
}
