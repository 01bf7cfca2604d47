using Fenrevel.Core.Files;

namespace Fenrevel.RennoVex.Files;

/// <summary>
/// Provides access to the RennoVex data directory.
/// </summary>
public interface IRennoVexDataDirectory : IFileSystemDirectory
{
	/// <summary>
	/// Provides access to the Client Data directory.
	/// </summary>
	IClientDataDirectory Client { get; }

	/// <summary>
	/// Provides access to the Studio directory.
	/// </summary>
	IStudioDataDirectory Studio { get; }

	/// <summary>
	/// Provides access to the FenrevelServer directory.
	/// </summary>
	IFileSystemDirectory FenrevelServer { get; }

	/// <summary>
	/// Provides access to the IntelliView Panels Server directory.
	/// </summary>
	IFileSystemDirectory IntelliViewPanelsServer { get; }

	/// <summary>
	/// Provides access to the Updates directory (used to make batch changes to data files).
	/// </summary>
	IUpdatesDirectory Updates { get; }

	/// <summary>
	/// <para>
	/// Zips the RennoVex/LREDS Data directory to the destination file path.
	/// </para>
	/// <para>
	/// If the zip fails, the destination file path is deleted.
	/// </para>
	/// </summary>
	/// <exception cref="System.IO.DirectoryNotFoundException">
	/// <paramref name="destinationFilePath"/> is invalid,
	/// either a directory that does exist was specified, the specified directory is inside another directory
	/// that does not exist, or the parent directory does not exist.
	/// </exception>
	DataBackupFile Zip(string destinationFilePath);
}
