namespace Fenrevel.RennoVex.Files
{
    public static class ClientSettingsExtensions
    {
        /// <summary>
        /// Gets a value indicating whether the client has a releasing panel assigned or not.
        /// </summary>
        /// <remarks>All releasing panels are BSIU panels.</remarks>
        /// <returns><c>True</c> if a releasing panel is assigned, otherwise false.</returns>
        public static bool IsMonitoringReleasingPanel(this ClientSettings settings) => settings.BsiuReleasingPanelId != ClientSettings.NoReleasingPanelId;
    }
}
