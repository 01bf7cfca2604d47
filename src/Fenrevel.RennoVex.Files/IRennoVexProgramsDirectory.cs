using System.Collections.Generic;
using Fenrevel.Core.Files;

namespace Fenrevel.RennoVex.Files;

/// <summary>
/// Provides access to LREDS directory.
/// </summary>
public interface IRennoVexProgramsDirectory
{

	/// <summary>
	/// Provides access to the Fenrevel.Studio.exe executable.
	/// </summary>
	ExecutableFile Studio { get; }

	/// <summary>
	/// Provides access to the Fenrevel.Server.exe executable.
	/// </summary>
	ExecutableFile FenrevelServer { get; }

	/// <summary>
	/// Provides access to the Fenrevel.BacNetServer executable.
	/// </summary>
	ExecutableFile BacnetServer { get; }

	/// <summary>
	/// Provides access to the Fenrevel.AudioServer.exe executable.
	/// </summary>
	ExecutableFile AudioServer { get; }

	/// <summary>
	/// Provides access to the Fenrevel.BacnetConfigurationServer.exe executable.
	/// </summary>
	ExecutableFile BacnetConfigurationServer { get; }

	/// <summary>
	/// Provides access to the Fenrevel.IntelliViewPanels.exe executable.
	/// </summary>
	ExecutableFile FenrevelIntelliViewPanels { get; }

	/// <summary>
	/// Provides an enumerated list of all the running applications.
	/// </summary>
	IEnumerable<IFileSystemFile> RunningApplications { get; }
}
