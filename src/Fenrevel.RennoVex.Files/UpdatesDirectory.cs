/*
 * Guards the shared updates folder with one named mutex, so a writer only drops a package into an
 * empty folder and a reader consumes it whole. Write runs its callback only when it gets the lock
 * within the wait and the folder holds no files. Read waits without limit, runs its callback, then
 * clears the folder before releasing. Because the mutex is named, other processes in the session
 * that open the same name contend for it too.
 */
namespace Fenrevel.RennoVex.Files
{
    using Fenrevel.Core.Files;
    using System;
    using System.Linq;
    using System.Threading;

    public sealed class UpdatesDirectory : FileSystemDirectory, IUpdatesDirectory
    {
        public UpdatesDirectory(string directory) : base(directory) { }

        public DataUpdateSettingsFile Settings => new DataUpdateSettingsFile(FileSystemPath.Create(FullPath, "updates.dat"));
        /// <summary>
        /// True only when nobody else holds the mutex and updates.dat exists. The mutex is
        /// reentrant, so a thread that already holds it sees it as free.
        /// </summary>
        public bool HasUpdates => !UpdatesDirectory.Lock.IsLocked && Settings.Exists;
        public bool Write(Action onWrite) => Write(onWrite, 2000);
        public bool Write(Action onWrite, int wait)
        {
            if (UpdatesDirectory.Lock.Take(wait))
            {
                try
                {
                    if (GetFilesRecursive().Any() == false)
                    {
                        onWrite();
                        return true;
                    }
                }
                finally
                {
                    UpdatesDirectory.Lock.Release();
                }
            }

            return false;
        }
        public void Read(Action onRead)
        {
            UpdatesDirectory.Lock.Take();

            try
            {
                onRead();
            }
            finally
            {
                // Clearing runs even if onRead throws, so a package is not left behind to be read
                // a second time.
                Clear(); //Cleanup everything when done
                UpdatesDirectory.Lock.Release();
            }
        }

        public IRennoVexDataDirectory AsRennoVexData() => new RennoVexDataDirectory(FullPath);
        public IClientDataDirectory AsClientData() => new ClientDataDirectory(FullPath);
        public IGlobalDataDirectory AsGlobalData() => new GlobalDataDirectory(FullPath);

        public static UpdatesDirectoryLock Lock { get; } = new UpdatesDirectoryLock();
    }

    public sealed class UpdatesDirectoryLock
    {
        private readonly Mutex _lock;
        internal UpdatesDirectoryLock()
        {
            _lock = Mutex;
        }

        public bool IsLocked
        {
            get
            {
                bool hasTaken = Take(0);
                if (hasTaken) Release();
                return !hasTaken;
            }
        }
        public bool Take() => Take(-1);
        public bool Take(int wait)
        {
            try
            {
                return _lock.WaitOne(wait);
            }
            catch (AbandonedMutexException) //Releasing the mutex of an object in this thread means there's no abandoned mutex for the current one... shrug
            {
                return true;
            }
        }
        public void Release() => _lock.ReleaseMutex();

        /// <summary>
        /// Static, so every UpdatesDirectoryLock shares the same mutex, which is created without
        /// being owned.
        /// </summary>
        private static Mutex Mutex { get; } = new Mutex(false, "UpdatesDirectoryLock");
    }
}
