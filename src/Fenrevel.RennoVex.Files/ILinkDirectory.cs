using Fenrevel.Core.Files;

namespace Fenrevel.RennoVex.Files;

/// <summary>
/// Provides access to Link (LV-8XX/LV-9XX) file system.
/// This is the same directory contents for both the embedded device and the desktop hex file tool.
/// </summary>
public interface ILinkDirectory : IFileSystemDirectory
{
	/// <summary>
	/// Provides access to the ".config.xml" file in this directory.
	/// </summary>
	IFileSystemFile ConfigXml { get; }
}
