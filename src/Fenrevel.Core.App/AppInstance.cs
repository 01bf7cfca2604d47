using System.IO.Pipes;

namespace Fenrevel.Core.App
{
    /// <summary>
    /// Keeps one instance of an application per key: the first one takes the key and can accept the command
    /// lines of later launches, which hand their arguments over and end.
    /// </summary>
    public static class AppInstance
    {
        private static Mutex _mutex;
        private static string _key;
        private static CancellationTokenSource _accepting;

        /// <summary>
        /// Returns true when this process is the first instance for <paramref name="key"/>; otherwise the
        /// arguments are handed to the first instance and false is returned.
        /// </summary>
        public static bool Take(string key, string[] args)
        {
            var mutex = new Mutex(true, MutexName(key), out var createdNew);
            if (createdNew)
            {
                _mutex = mutex;
                _key = key;
                return true;
            }

            mutex.Dispose();
            try
            {
                using var pipe = new NamedPipeClientStream(".", PipeName(key), PipeDirection.Out);
                pipe.Connect(2000);
                using var writer = new StreamWriter(pipe);
                writer.WriteLine((string)MultiValueString.Create(args));
            }
            catch (Exception ex) when (ex is TimeoutException or IOException)
            {
                // The first instance does not accept messages (yet).
            }

            return false;
        }

        /// <summary>
        /// Passes each later launch's arguments to <paramref name="onMessage"/>, on a background thread.
        /// </summary>
        public static void AcceptMessages(Action<string[]> onMessage)
        {
            _accepting?.Cancel();
            var accepting = _accepting = new CancellationTokenSource();
            var name = PipeName(_key);

            _ = Task.Run(async () =>
            {
                while (!accepting.IsCancellationRequested)
                {
                    try
                    {
                        using var pipe = new NamedPipeServerStream(name, PipeDirection.In, 1);
                        await pipe.WaitForConnectionAsync(accepting.Token).ConfigureAwait(false);
                        using var reader = new StreamReader(pipe);
                        var line = await reader.ReadLineAsync().ConfigureAwait(false);
                        if (line != null)
                            onMessage(MultiValueString.FromString(line).GetValues().ToArray());
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch (Exception ex)
                    {
                        TaskExceptionLogger.Log(ex);
                    }
                }
            });
        }

        public static void Release()
        {
            _accepting?.Cancel();
            _accepting = null;
            _mutex?.ReleaseMutex();
            _mutex?.Dispose();
            _mutex = null;
        }

        private static string MutexName(string key) => "Fenrevel.AppInstance." + key;

        private static string PipeName(string key) => "Fenrevel.AppInstance." + key + "." + Environment.UserName;
    }
}
