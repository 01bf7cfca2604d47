using System;

namespace Fenrevel.AutoUpdate
{
    /// <summary>
    /// Holds information about an available update.
    /// </summary>
    public sealed class AutoUpdatePackageInfo
    {

        /// <summary>
        /// The name of the update package.
        /// </summary>
        public string? PackageName { get; set; }

        /// <summary>
        /// The size of the update package, in bytes.
        /// </summary>
        public long PackageLength { get; set; }

        /// <summary>
        /// The version of the software package.
        /// </summary>
        public Version? Version { get; set; }

        /// <summary>
        /// The file name of the Windows software installation file. This must be an executable.
        /// </summary>
        public string? InstallFile { get; set; }

        /// <summary>
        /// Optional, additional arguments passed to the install file.
        /// </summary>
        public string? InstallArgs { get; set; }

        /// <summary>
        /// A release notes, in rich text format with UTF8 encoding (RTF).
        /// </summary>
        public byte[]? ReleaseNotesRtf { get; set; }
    }
}
