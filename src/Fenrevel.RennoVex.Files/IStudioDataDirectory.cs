using Fenrevel.Core.Files;

namespace Fenrevel.RennoVex.Files;

/// <summary>
/// Provides access to the "Studio" directory in the network service Data directory.
/// </summary>
public interface IStudioDataDirectory : IFileSystemDirectory
{
	/// <summary>
	/// Provides access to the Client Data directory.
	/// </summary>
	IClientDataDirectory Client { get; }
}
