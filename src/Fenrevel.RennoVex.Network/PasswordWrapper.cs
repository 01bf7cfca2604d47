/*
 * Keeps a SHA-256 hash of the database password read from the client settings, refreshed by a
 * background thread. The thread rereads the settings about every 5 s (50 sleeps of 100 ms). It
 * rehashes only when the file's last-write time differs from the one stored for the current mode,
 * Studio or normal. Get returns the latest hash under the lock the refresh uses, and Dispose stops
 * the thread and waits for it.
 */
using Fenrevel.RennoVex.Files;
using System;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Fenrevel.RennoVex.Network
{
    public sealed class PasswordWrapper: IDisposable
    {
        private readonly Thread _thread;
        private DateTime LastModifiedDateTime { get; set; }
        private DateTime LastStudioModifiedTime { get; set; }

        private readonly object _lock = new object();
        private readonly FenrevelFileSystem _fileSystem = new FenrevelFileSystem();
        private byte[] _passwordHash;

        private static bool _running;
        public static bool StudioMode { get; set; } = false;

        public PasswordWrapper()
        {
            RetrievePassword();
            _thread = new Thread(
                () =>
                {
                    _running = true;
                    while (_running)
                    {
                        RetrievePassword();
                        // Sleeping in 100 ms slices lets Dispose end the thread within about 100
                        // ms instead of the full 5 s.
                        for (var i = 0; i < 50 && _running; ++i)
                        {
                            Thread.Sleep(100);
                        }
                    }
                }
            );
            _thread.Start();
        }

        public void Dispose()
        {
            _running = false;
            _thread.Join();
        }

        internal byte[] Get
        {
            get
            {
                lock (_lock)
                {
                    return _passwordHash;
                }
            }
        }

        private void RetrievePassword()
        {
            try
            {
                var settings = StudioMode ? _fileSystem.Data.RennoVex.Studio.Client.Settings : _fileSystem.Data.RennoVex.Client.Settings;
                // Each mode keeps its own timestamp, so switching StudioMode compares against the
                // time last seen for that mode's file.
                if ((StudioMode ? LastStudioModifiedTime : LastModifiedDateTime) != settings.LastWriteTime)
                {
                    if (StudioMode)
                    {
                        LastStudioModifiedTime = settings.LastWriteTime;
                    }
                    else
                    {
                        LastModifiedDateTime = settings.LastWriteTime;
                    }

                    var password = settings.Read().DatabasePassword;
                    var bytes = Encoding.UTF8.GetBytes(password);
                    lock (_lock)
                    {
                        _passwordHash = SHA256.HashData(bytes);
                    }
                }
            }
            catch (NullReferenceException)
            {
                // A null anywhere along the settings path replaces the hash with a new 32-byte
                // array, the length of a SHA-256 digest.
                _passwordHash = new byte[32];
            }
        }
    }
}
