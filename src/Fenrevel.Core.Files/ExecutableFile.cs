using System.ComponentModel;
using System.Diagnostics;

namespace Fenrevel.Core.Files
{
    /// <summary>
    /// A program file.
    /// </summary>
    public class ExecutableFile : FileSystemFile, IExecutableFile
    {
        public ExecutableFile(string path) : base(path) { }

        /// <summary>
        /// Gets whether a process of this program's name is running.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                var processes = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(FullPath));
                processes.ForEach(p => p.Dispose());
                return processes.Length > 0;
            }
        }

        /// <summary>
        /// Starts the program elevated with <paramref name="arguments"/>; false when it could not be started (or elevation was declined).
        /// </summary>
        public bool RunAsAdmin(string arguments)
        {
            try
            {
                using var process = Process.Start(new ProcessStartInfo(FullPath, arguments) { UseShellExecute = true, Verb = "runas" });
                return process != null;
            }
            catch (Win32Exception)
            {
                return false;
            }
        }
    }
}
