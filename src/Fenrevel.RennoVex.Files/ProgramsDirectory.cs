/*
 * Finds the folder that holds the program executables and builds paths to them. The first
 * constructor call walks up from the assembly's folder. Finding Fenrevel.sln marks a development
 * tree, after which executables are looked up in each project's build output instead of the
 * program folder itself. The folder and the mode are kept in static fields shared by every
 * subclass, so all program folder objects point at one folder for the life of the process.
 */
namespace Fenrevel.RennoVex.Files
{
    using Fenrevel.Core.Files;
    using System.Diagnostics;
    using System.Linq;

    public class ProgramsDirectory : FileSystemDirectory
    {
        /// <summary>
        /// The configuration folder used for development paths. SetDebugParentDirectory replaces it
        /// with the debug folder only in DEBUG builds, because the Conditional attribute removes
        /// the call otherwise.
        /// </summary>
        private static string _parentDirectory = @"\release\";
        private const string ApplicationTarget = "net8.0-windows";

        [Conditional("DEBUG")]
        private static void SetDebugParentDirectory() => _parentDirectory = @"\debug\";

        /// <summary>
        /// Set only inside GetProgramDirectory, which the base constructor always runs first, so
        /// GetExecutablePath sees the final value.
        /// </summary>
        private static bool _useDevelopmentPaths;
        /// <summary>
        /// Cache of the resolved folder; once it is set, later assemblyLocation arguments are
        /// ignored.
        /// </summary>
        private static string? _programsDirectory;
        protected ProgramsDirectory(string assemblyLocation) : base(GetProgramDirectory(assemblyLocation)) { }

        /// <summary>
        /// Installed programs sit directly in the program folder; development builds sit in each
        /// project's output folder.
        /// </summary>
        protected string GetExecutablePath(FenrevelApplication application) => 
            _useDevelopmentPaths ?
                FileSystemPath.Create(FullPath, application.DebugPath, _parentDirectory, ApplicationTarget, application.ExeName) :
                FileSystemPath.Create(FullPath, application.ExeName);
        protected static string GetProgramDirectory(string assemblyLocation)
        {
            if (_programsDirectory == null)
            {
                string directory = FileSystemPath.GetDirectory(assemblyLocation);
                string parent = directory;

                const int shortestDirectoryLength = 3; // "C:\". Need to stay above that.
                // Checks start at the parent of the assembly's folder and stop once the path is
                // three characters or shorter, such as a drive root. From
                // C:\src\Applications\Studio\Studio\bin\debug\net8.0-windows the walk reaches
                // C:\src on its sixth step and stops there if Fenrevel.sln is found.
                while (parent.Length > shortestDirectoryLength)
                {
                    parent = FileSystemPath.GetDirectory(parent);

                    if (GetFiles(parent, "Fenrevel.sln").Length > 0)
                    {
                        _useDevelopmentPaths = true;
                        SetDebugParentDirectory();
                        directory = parent;
                        break;
                    }
                }

                _programsDirectory = directory;
            }

            return _programsDirectory;
        }
    }

    public sealed class RennoVexProgramsDirectory : ProgramsDirectory, IRennoVexProgramsDirectory
    {
        /// <summary>
        /// Falls back to this library's own assembly when there is no entry assembly, as under some
        /// test hosts.
        /// </summary>
        private static readonly string _assemblyLocation = (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(RennoVexProgramsDirectory).Assembly).Location; // For test harness to work
        public static string ResourcesDirectory { get; } = FileSystemPath.Create(GetProgramDirectory(_assemblyLocation), "Resources");

        internal RennoVexProgramsDirectory() : base(_assemblyLocation) { }

        public ExecutableFile Studio => new ExecutableFile(GetExecutablePath(FenrevelApplications.Studio));
        public ExecutableFile BacnetServer => new ExecutableFile(GetExecutablePath(FenrevelApplications.BacnetServer));
        public ExecutableFile BacnetConfigurationServer => new ExecutableFile(GetExecutablePath(FenrevelApplications.BacnetConfigurationServer));
        public ExecutableFile FenrevelServer => new ExecutableFile(GetExecutablePath(FenrevelApplications.RennoVexServer));
        public ExecutableFile AudioServer => new ExecutableFile(GetExecutablePath(FenrevelApplications.AudioServer));
        public ExecutableFile FenrevelIntelliViewPanels => new ExecutableFile(GetExecutablePath(FenrevelApplications.IntelliViewPanels));
        public System.Collections.Generic.IEnumerable<IFileSystemFile> RunningApplications
        {
            get
            {
                // ServiceManager is not in this list. Where is deferred, so IsRunning is checked
                // when the result is enumerated, not when the getter runs.
                return new ExecutableFile[] { Studio, FenrevelServer, AudioServer, BacnetServer, BacnetConfigurationServer, FenrevelIntelliViewPanels }.Where(f => f.IsRunning);
            }
        }
    }

    public sealed class IntelliViewProgramsDirectory : ProgramsDirectory, ILinkProgramsDirectory
    {
        private static readonly string _assemblyLocation = (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(IntelliViewProgramsDirectory).Assembly).Location; // For test harness to work

        internal IntelliViewProgramsDirectory() : base(_assemblyLocation) { }

        /// <summary>
        /// The three link program folders share the cached program folder, so their ServiceManager
        /// properties resolve to the same file.
        /// </summary>
        public ExecutableFile ServiceManager => new ExecutableFile(GetExecutablePath(FenrevelApplications.ServiceManager));
    }

    public sealed class BacnetProgramsDirectory : ProgramsDirectory, ILinkProgramsDirectory
    {
        private static readonly string _assemblyLocation = (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(BacnetProgramsDirectory).Assembly).Location; // For test harness to work

        internal BacnetProgramsDirectory() : base(_assemblyLocation) { }

        public ExecutableFile ServiceManager => new ExecutableFile(GetExecutablePath(FenrevelApplications.ServiceManager));
    }

    public sealed class ModbusProgramsDirectory : ProgramsDirectory, ILinkProgramsDirectory
    {
        private static readonly string _assemblyLocation = (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(ModbusProgramsDirectory).Assembly).Location; // For test harness to work

        internal ModbusProgramsDirectory() : base(_assemblyLocation) { }

        public ExecutableFile ServiceManager => new ExecutableFile(GetExecutablePath(FenrevelApplications.ServiceManager));
    }
}
