using Fenrevel.Core.Files;

namespace Fenrevel.RennoVex.Files;

/// <summary>
/// Provides access to a Link (LV-8XX/LV-9XX) programs directory.
/// </summary>
public interface ILinkProgramsDirectory
{
	/// <summary>
	/// Provides access to the service manager executable.
	/// </summary>
	ExecutableFile ServiceManager { get; }
}
