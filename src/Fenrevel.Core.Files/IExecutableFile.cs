namespace Fenrevel.Core.Files
{
    /// <summary>
    /// A program file.
    /// </summary>
    public interface IExecutableFile : IFileSystemFile
    {
        bool IsRunning { get; }
        bool RunAsAdmin(string arguments);
    }
}
