/*
 * Describes an update package stored in updates.dat: where it came from and which kind of change
 * it holds. A Contents value that is never set is 0, which is Import, not None.
 */
namespace Fenrevel.RennoVex.Files
{
    using Fenrevel.Core.Files;

    public sealed class DataUpdateSettingsFile : JsonFile<DataUpdateSettings>
    {
        internal DataUpdateSettingsFile(string path) : base(path) { }
    }

    public enum DataUpdateType
    {
        None = -1,
        Import = 0,
        StudioGlobalChanges,
        Restore,
        StudioLocalChanges
    }

    public sealed class DataUpdateSettings
    {
        public string? Source { get; set; }
        public DataUpdateType Contents { get; set; }
    }
}
