/*
 * Runs TFTP get and put operations against one host and port, each created by Client.CreateGet or
 * CreatePut and polled by ExecuteOperation. The async Receive and Send run that work on a
 * background task and return its outcome. Start and StartWrite return at once and report through
 * Service, Success and WriteSuccess. The fields _result, _done, _writeResult and _loginFailed are
 * shared between background tasks and callers, so overlapping transfers on one client would
 * overwrite each other's state. A reply whose first 12 bytes read "login failed" sets _loginFailed
 * and is reported to any progress callback as TftpWriteMode.LoginFailed.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Fenrevel.Core.App;
using Fenrevel.Networking.Tftp;

namespace Fenrevel.Panels.Common.Tftp
{
    public sealed class TftpClient
    {
        /// <summary>
        /// The delay between packets is passed to CreatePut; its unit is set by that library.
        /// </summary>
        private const int InterpacketDelay = 5;
        /// <summary>
        /// The timeout and retry count are applied to every operation this client creates.
        /// </summary>
        private const int Timeout = 2000;
        private const int Retries = 3;
        private readonly string _ipOrHostAddress;
        private readonly IApplicationExit _exiter;
        /// <summary>
        /// Holds the bytes from the last get. Success hands them out once and then clears them.
        /// </summary>
        private byte[] _result;
        /// <summary>
        /// Becomes true only when a Start or StartWrite background task finishes without throwing;
        /// callers poll it through Service.
        /// </summary>
        private bool _done;
        private bool _writeResult;
        /// <summary>
        /// ExecuteOperation resets this at the start of each operation and sets it when the reply
        /// begins with the login-refused text.
        /// </summary>
        private bool _loginFailed;

        public TftpClient(string ipOrHostAddress, int port, IApplicationExit exiter)
        {
            _exiter = exiter;
            Port = port;
            _ipOrHostAddress = ipOrHostAddress;
        }

        internal int Port { get; set; }

        /// <summary>
        /// Only operations created after this call use the new port.
        /// </summary>
        internal void SetAlternatePort(int port) => Port = port;

        /// <summary>
        /// Stays false if the background task threw, because the exception path never sets _done.
        /// </summary>
        public bool Service() => _done;

        public bool WriteSuccess() => _writeResult;

        /// <summary>
        /// Because the field is cleared, a second call returns null until another transfer stores
        /// data.
        /// </summary>
        public byte[] Success()
        {
            var result = _result;
            _result = null;
            return result;
        }

        /// <summary>
        /// Fills the caller's stream and rewinds it. On failure, the stream receives content only
        /// when the panel refused the login.
        /// </summary>
        public async Task<bool> Receive(string requestName, CancellationToken token, Stream stream)
        {
            var t = Task.Factory.StartNew(() => ReceiveWaiter(requestName, stream, token), token);
            await Task.WhenAll(t.WithLoggingAndStop(_exiter));
            return t.Result;
        }

        /// <summary>
        /// Buffers the transfer in a MemoryStream and keeps the bytes in _result so Success can
        /// return them after the call.
        /// </summary>
        public async Task<bool> Receive(string requestName, CancellationToken token, UpdateProgress progressDelegate = null)
        {
            using (var ms = new MemoryStream())
            {
                _result = null;
                var t = Task.Factory.StartNew(() => ReceiveWaiter(requestName, ms, token, progressDelegate), token);
                await Task.WhenAll(t.WithLoggingAndStop(_exiter));
                if (t.Result)
                {
                    _result = ms.ToArray();
                    if (_loginFailed) progressDelegate?.Invoke(TftpWriteMode.LoginFailed, 0, 0);
                    return true;
                }
                // A failed transfer that still produced bytes keeps them in _result. For foo.txt,
                // any bytes at all make the call return true.
                if (ms.Length > 0)
                {
                    _result = ms.ToArray();
                    if (requestName == "foo.txt")
                    {
                        // this is a login test
                        if (_loginFailed) progressDelegate?.Invoke(TftpWriteMode.LoginFailed, 0, 0);
                        return true;
                    }
                }
                else
                {
                    // After this method, _result is therefore never null: it holds either bytes or
                    // an empty array.
                    _result = Array.Empty<byte>(); // just empty
                }
                if (_loginFailed) progressDelegate?.Invoke(TftpWriteMode.LoginFailed, 0, 0);
                return false;
            }
        }

        /// <summary>
        /// Returns whether the put succeeded. An exception inside SendWaiter is logged, triggers
        /// the exit hook and makes this return false.
        /// </summary>
        public async Task<bool> Send(string requestName, CancellationToken token, byte[] data, UpdateProgress progress)
        {
            var t = Task.Factory.StartNew(() => SendWaiter(requestName, data, progress, token), token);
            await Task.WhenAll(t.WithLoggingAndStop(_exiter));
            // The LoginFailed notice comes after the transfer's own Writing and Succeeded/Failed
            // notices.
            if (_loginFailed) progress?.Invoke(TftpWriteMode.LoginFailed, 0, 0);
            return t.Result;
        }

        public void Start(string requestName, CancellationToken token) =>
            Start(requestName, token, (UpdateProgress)null);

        /// <summary>
        /// Starts a get without waiting: it clears _done and _result, and the background task
        /// stores op.Content only when the operation succeeds. Callers poll Service, then call
        /// Success.
        /// </summary>
        public void Start(string requestName, CancellationToken token, UpdateProgress progressDelegate)
        {
            _done = false;
            _result = null;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    // The target is formatted as host:port with the invariant culture, so the port
                    // is written without group separators.
                    using (var op = Client.CreateGet(string.Format(CultureInfo.InvariantCulture, "{0}:{1}", _ipOrHostAddress, Port), requestName))
                    {
                        op.Timeout = Timeout;
                        op.Retries = Retries;
                        if (ExecuteOperation(op, token, progressDelegate))
                        {
                            _result = op.Content;
                            if (_loginFailed) progressDelegate?.Invoke(TftpWriteMode.LoginFailed, 0, 0);
                        }
                    }
                    _done = true;
                }
                catch (Exception ex)
                {
                    // Any exception is logged and ends the application through the exit hook;
                    // _done then stays false.
                    TaskExceptionLogger.Log(ex);
                    _exiter.Exit();
                }
            }, token);
        }

        public void StartWrite(string requestName, CancellationToken token, byte[] data) => 
            StartWrite(requestName, token, data, (UpdateProgress)null);

        /// <summary>
        /// Starts a put without waiting. _writeResult takes op.Success only when ExecuteOperation
        /// reports success, so it stays false on failure or cancellation.
        /// </summary>
        public void StartWrite(string requestName, CancellationToken token, byte[] data, UpdateProgress progressDelegate)
        {
            _done = false;
            _writeResult = false;
            Task.Factory.StartNew(() =>
            {
                try
                {
                    using (var op = Client.CreatePut(
                        string.Format(CultureInfo.InvariantCulture, "{0}:{1}", _ipOrHostAddress, Port),
                        requestName, data, InterpacketDelay))
                    {
                        op.Timeout = Timeout;
                        op.Retries = Retries;
                        if (ExecuteOperation(op, token, progressDelegate))
                        {
                            _writeResult = op.Success;
                            if (_loginFailed) progressDelegate?.Invoke(TftpWriteMode.LoginFailed, 0, 0);
                        }
                    }
                    _done = true;
                }
                catch (Exception ex)
                {
                    TaskExceptionLogger.Log(ex);
                    _exiter.Exit();
                }
            }, token);
        }

        /// <summary>
        /// Progress callback taking a mode and byte counts. Position and total are both 0 for the
        /// opening Writing notice and for LoginFailed.
        /// </summary>
        public delegate void UpdateProgress(TftpWriteMode mode, long position, long totalBytes);

        private bool ReceiveWaiter(string requestName, Stream stream, CancellationToken token) =>
            ReceiveWaiter(requestName, stream, token, (UpdateProgress)null);

        /// <summary>
        /// Runs a get synchronously on the calling thread and returns true only when the operation
        /// succeeds.
        /// </summary>
        private bool ReceiveWaiter(string requestName, Stream stream, CancellationToken token, UpdateProgress progressDelegate)
        {
            var returnValue = false;
            using (var op = Client.CreateGet(
                string.Format(CultureInfo.InvariantCulture, "{0}:{1}", _ipOrHostAddress, Port), requestName))
            {
                op.Timeout = Timeout;
                op.Retries = Retries;
                if (ExecuteOperation(op, token, progressDelegate))
                {
                    // BinaryWriter.Write(byte[]) writes the raw bytes with no length prefix. The
                    // writer is left undisposed, so the caller's stream stays open, and rewinding
                    // lets the caller read from the start.
                    new BinaryWriter(stream).Write(op.Content);
                    stream.Position = 0;
                    returnValue = true;
                }
                else
                {
                    // On failure, the refusal text is still copied out so the caller can read the
                    // panel's reply.
                    if (_loginFailed)
                    {
                        new BinaryWriter(stream).Write(op.Content);
                        stream.Position = 0;
                    }
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Runs a put synchronously and also stores the outcome in _writeResult, so WriteSuccess
        /// reflects it.
        /// </summary>
        private bool SendWaiter(string requestName, byte[] data, UpdateProgress progressDelegate, CancellationToken token)
        {
            var returnValue = false;
            try
            {
                using (var op = Client.CreatePut(
                    string.Format(CultureInfo.InvariantCulture, "{0}:{1}", _ipOrHostAddress, Port),
                    requestName, data, InterpacketDelay))
                {
                    op.Timeout = Timeout;
                    op.Retries = Retries;
                    returnValue = _writeResult = ExecuteOperation(op, token, progressDelegate);
                }
            }
            catch (Exception ex)
            {
                TaskExceptionLogger.Log(ex);
                _exiter.Exit();
            }
            return returnValue;
        }

        private bool ExecuteOperation(IOperation operation, CancellationToken token) =>
            ExecuteOperation(operation, token, (UpdateProgress)null);

        /// <summary>
        /// Polls the operation every 10 ms until it completes or the token is cancelled. A throwing
        /// Service call ends the loop early, and operation.Success then decides the result.
        /// </summary>
        private bool ExecuteOperation(IOperation operation, CancellationToken token, UpdateProgress progressDelegate)
        {
            _loginFailed = false;
            progressDelegate?.Invoke(TftpWriteMode.Writing, 0, 0);
            var previousBytes = operation.BytesTransferred;
            while (!operation.Complete && !token.IsCancellationRequested)
            {
                try
                {
                    operation.Service();
                }
                catch
                {
                    break;
                }
                // Reports the byte count from before this Service call, with the content length as
                // the total. If there is no content yet, that same count is used as the total.
                progressDelegate?.Invoke(TftpWriteMode.Writing, previousBytes, operation.Content?.Length ?? previousBytes);
                previousBytes = operation.BytesTransferred;
                Thread.Sleep(10);
            }
            // The check needs at least 12 transferred bytes. It decodes exactly the first 12 with
            // the default encoding and lower-cases them, so "Login Failed" followed by further
            // text still matches.
            if (operation.BytesTransferred >= 12 && operation.Content != null)
            {
                // see if the panel refused the login
                var strVal = Encoding.Default.GetString(operation.Content, 0, 12).ToLowerInvariant();
                // A refusal skips the Succeeded/Failed notice; the public methods send LoginFailed
                // instead.
                if (strVal == "login failed")
                {
                    _loginFailed = true;
                }
                else
                {
                    progressDelegate?.Invoke(operation.Success ? TftpWriteMode.Succeeded : TftpWriteMode.Failed, previousBytes, operation.Content?.Length ?? previousBytes);
                }
            }
            else
            {
                progressDelegate?.Invoke(operation.Success ? TftpWriteMode.Succeeded : TftpWriteMode.Failed, previousBytes, operation.Content?.Length ?? previousBytes);
            }
            // Returns operation.Success even when a refusal was detected, so callers read
            // _loginFailed separately.
            return operation.Success;
        }
    }
}
