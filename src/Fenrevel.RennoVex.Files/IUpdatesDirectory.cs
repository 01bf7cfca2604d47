using System;
using Fenrevel.Core.Files;

namespace Fenrevel.RennoVex.Files;

/// <summary>
/// Provides access to the Updates directory (used to make large changes to the data files).
/// </summary>
public interface IUpdatesDirectory : IFileSystemDirectory
{
	/// <summary>
	/// Determines if the Client Updates directory has changes.
	/// </summary>
	public bool HasUpdates { get; }

	/// <summary>
	/// Provides access to the UpdateSettings.xml file in this directory.
	/// </summary>
	public DataUpdateSettingsFile Settings { get; }

	/// <summary>
	/// Views the Updates directory as a RennoVex data directory.
	/// </summary>
	IRennoVexDataDirectory AsRennoVexData();

	/// <summary>
	/// Views the Updates directory as a global data directory.
	/// </summary>
	IGlobalDataDirectory AsGlobalData();

	/// <summary>
	/// Views Updates directory as a Client Application Data directory.
	/// </summary>
	IClientDataDirectory AsClientData();

	/// <summary>
	/// Prepares this directory for updates, the directory deletes the existing contents of the Updates directory
	/// and waits until all changes have been entered.
	/// The actions <paramref name="onWrite"/> is called when the Updates directory is empty and ready to be written.
	/// </summary>
	bool Write(Action onWrite);

	/// <summary>
	/// Prepares this directory for updates, the directory deletes the existing contents of the Updates directory
	/// and waits until all changes have been entered or the <paramref name="wait"/> milliseconds has elapsed.
	/// The actions <paramref name="onWrite"/> is called when the Updates directory is empty and ready to be written.
	/// </summary>
	bool Write(Action onWrite, int wait);

	/// <summary>
	/// Prepares a function to execute which observes the file system watcher,
	/// counts the events received, and executes the action <paramref name="onRead"/> when all the events have been received.
	/// If no events are received within roughly 1000 ms then the operation times out and the action will not be executed.
	/// </summary>
	void Read(Action onRead);
}
