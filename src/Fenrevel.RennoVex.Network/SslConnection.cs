/*
 * Makes TLS 1.2 connections over TCP and exchanges length-prefixed UTF-8 messages. Server loads
 * the certificate through Certificate.LoadCertificate and listens on every address. It hands each
 * accepted client to ServerHelper, which allows one session per remote endpoint string,
 * authenticates as server and runs the caller's process delegate. Client connects with a 20-second
 * timeout, authenticates while presenting the same certificate file, and runs its process
 * delegate. Messages are a 4-byte little-endian length followed by the payload. _connections,
 * guarded by _lock, tracks the server sessions in progress.
 */
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Fenrevel.Core.App;
using Fenrevel.Core.Extensions;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.RennoVex.Util;

namespace Fenrevel.RennoVex.Network {

    public static class SslConnection {

        /// <summary>
        /// If the port cannot be opened, this sets CannotOpenListenerPort and waits until
        /// cancellation. The accept loop is then skipped because the token is already cancelled.
        /// </summary>
        public static async Task Server(
                string fileName,
                int port,
                Func<Socket, SslStream, CancellationToken, Task> process,
                IApplicationExit exiter,
                CancellationToken cancellationToken) {
            _exiter = exiter;
            X509Certificate serverCertificate = Certificate.LoadCertificate(fileName);
            var listener = new TcpListener(System.Net.IPAddress.Any, port);
            CannotOpenListenerPort = false;
            int attempts = 0;
            try {
                listener.Start();
            } catch (SocketException) {
                attempts = 1;
            }
            if (attempts == 1) {
                CannotOpenListenerPort = true;
                await Task.WhenAny(new[] { Task.Delay(-1, cancellationToken) });
            }
            while (!cancellationToken.IsCancellationRequested) {
                Task<TcpClient> tcclientTask = listener.AcceptTcpClientAsync();
                // Waits for either an accepted client or cancellation. Only an accept that
                // completed successfully is used, so an accept still pending at cancellation is
                // dropped when the listener stops.
                await Cancellator.TaskUntil(0, cancellationToken, tcclientTask);
                if (TemporaryExtensions.IsCompletedSuccessfully(tcclientTask)) {
                    // Disables Nagle batching, and on close lingers for up to 5 seconds to send
                    // queued data.
                    tcclientTask.Result.NoDelay = true;
                    tcclientTask.Result.LingerState = new LingerOption(true, 5);
                    // Each client runs on its own task that is not awaited, so the loop goes
                    // straight back to accepting. Failures are handled by WithLoggingAndStop with
                    // the exiter.
                    _ = TaskExceptionLogger.WithLoggingAndStop(Task.Run(async () => await ServerHelper(
                        tcclientTask.Result,
                        serverCertificate,
                        process,
                        exiter,
                        cancellationToken
                    )), exiter);
                }
            }
            listener.Stop();
        }

        /// <summary>
        /// Reset to false each time Server starts, and set to true only when Start throws a
        /// SocketException.
        /// </summary>
        internal static bool CannotOpenListenerPort { get; set; }

        /// <summary>
        /// Returns false for a timeout, a failed connect, or a TLS, I/O or socket failure during
        /// the session. Any other exception is logged and exiter.Exit is called.
        /// </summary>
        public static async Task<bool> Client(
                string fileName,
                string ipAddr,
                int port,
                Func<Socket, SslStream, CancellationToken, IApplicationExit, Task> process,
                IApplicationExit exiter,
                CancellationToken cancellationToken) {
            _exiter = exiter;
            bool rv = true;
            using var client = new TcpClient {
                NoDelay = true,
                LingerState = new LingerOption(true, 5),
            };
            try {
                var task = client.ConnectAsync(ipAddr, port);

                // The timeout completes a TaskCompletionSource from the timer token. If that wins
                // the WhenAny, OperationCanceledException is thrown and caught below, and the
                // method returns false.
                var cancellationCompletionSource = new TaskCompletionSource<bool>();
                using (var cts = new CancellationTokenSource(_connectTimeout)) {
                    using var ctr = cts.Token.Register(() => cancellationCompletionSource.TrySetResult(true));
                    var result = await Task.WhenAny(task, cancellationCompletionSource.Task);
                    if (ReferenceEquals(task, result)) {
                        // 成功連線則自動 task 內 finish，不會輸出錯誤 TaskScheduler.UnobservedTaskException
                    } else {
                        throw new OperationCanceledException();
                    }
                }

                // The connect task has finished by now. A faulted connect has its exception
                // logged, and the method returns false.
                if (TemporaryExtensions.IsCompletedSuccessfully(task)) {
                    using var stream = new SslStream(
                        innerStream: client.GetStream(),
                        leaveInnerStreamOpen: false,
                        userCertificateValidationCallback: ClientValidate,
                        userCertificateSelectionCallback: ClientSelection);
                    try {
                        X509Certificate pnssvrpfx = Certificate.LoadCertificate(fileName);
                        var certificates = new X509CertificateCollection();
                        certificates.Add(pnssvrpfx);
                        // The host name is not checked, because ClientValidate accepts name
                        // mismatches and chain errors. The certificate list is what
                        // ClientSelection picks from if the server asks for a client certificate,
                        // and the last argument turns off the revocation check.
                        stream.AuthenticateAsClient(
                            "Unknown", // Server 本來就是中繼站，不要再浪費 Resource，不檢查 Cert 一般化身份
                            certificates,
                            SslProtocols.Tls12,
                            false);
                        await process(client.Client, stream, cancellationToken, exiter);
                    } catch (NullReferenceException) {
                        rv = false;
                    } catch (AuthenticationException) {
                        rv = false;
                    } catch (IOException) {
                        rv = false;
                    } catch (SocketException) {
                        rv = false;
                    } catch (Exception ex) {
                        TaskExceptionLogger.Log(ex);
                        exiter.Exit();
                    } finally {
                        stream.Dispose();
                    }
                } else {
                    if (task.Status == TaskStatus.Faulted) {
                        Logger.Log(task.Exception!.ToString());
                    }
                    rv = false;
                }
            } catch (OperationCanceledException) {
                rv = false;
            } catch (SocketException) {
                rv = false;
            } catch (Exception ex) {
                TaskExceptionLogger.Log(ex);
                exiter.Exit();
            }
            return rv;
        }

        internal static Task WriteString(SslStream stream, string str) {
            var message = Encoding.UTF8.GetBytes(str);
            return Write(stream, message);
        }

        /// <summary>
        /// Returns null if the stream ends before a whole message arrives or the length prefix is
        /// negative.
        /// </summary>
        internal static async Task<string?> ReadString(SslStream stream) {
            var buffer = await Read(stream);
            return buffer == null ? null : Encoding.UTF8.GetString(buffer);
        }

        #region Private

        /// <summary>
        /// Writes the length as 4 little-endian bytes, reversing them on big-endian hosts. For
        /// example, a 300-byte message is prefixed with 2C 01 00 00. The flush pushes the frame out
        /// straight away.
        /// </summary>
        private static async Task Write(SslStream stream, byte[] message) {
            // BigEndian to LittleEndian
            byte[] len = BitConverter.GetBytes(message.Length);
            if (!BitConverter.IsLittleEndian) {
                Array.Reverse(len);
            }
            await stream.WriteAsync(len, 0, len.Length);
            await stream.WriteAsync(message, 0, message.Length);
            await stream.FlushAsync();
        }

        /// <summary>
        /// Reads until the 4 length bytes arrive. If the stream ends earlier, rv stays null. A
        /// length of 0 yields an empty array. The chunk buffer is capped at 81920 bytes, so a
        /// 200000-byte message takes at least three reads.
        /// </summary>
        private static async Task<byte[]?> Read(SslStream stream) {
            byte[]? rv = null;
            byte[] len = new byte[4];
            int bytesRead = 0;
            while (bytesRead < 4) {
                int byteCount1 = bytesRead;
                int byteCount2 = await stream.ReadAsync(len, bytesRead, len.Length - bytesRead);
                if (byteCount2 == 0) {
                    break;
                }
                bytesRead = byteCount1 + byteCount2;
            }
            if (bytesRead == 4) {
                // BigEndian to LittleEndian
                if (!BitConverter.IsLittleEndian) {
                    Array.Reverse(len);
                }
                int length = BitConverter.ToInt32(len, 0);
                if (length < 0) {
                    return null;
                }
                using var received = new MemoryStream();
                byte[] chunk = new byte[Math.Min(length, 81920)];
                bytesRead = 0;
                while (bytesRead < length) {
                    int byteCount1 = bytesRead;
                    int byteCount2 = await stream.ReadAsync(chunk, 0, Math.Min(chunk.Length, length - bytesRead));
                    if (byteCount2 == 0) {
                        return null;
                    }
                    received.Write(chunk, 0, byteCount2);
                    bytesRead = byteCount1 + byteCount2;
                }
                rv = received.ToArray();
            }
            return rv;
        }

        /// <summary>
        /// C# lock is re-entrant on the same thread, so this can also be called from inside the
        /// lock in ServerHelper.
        /// </summary>
        private static bool HasConnection(string ep) {
            bool rv;
            lock (_lock) {
                rv = _connections.ContainsKey(ep);
            }
            return rv;
        }

        /// <summary>
        /// The key is the remote "address:port" text. If that endpoint already has a session, this
        /// waits up to five times, one second each, for it to end. It returns if cancelled while
        /// waiting, or if the endpoint is still registered afterwards.
        /// </summary>
        private static async Task ServerHelper(
                TcpClient client,
                X509Certificate serverCertificate,
                Func<Socket, SslStream, CancellationToken, Task> Process, IApplicationExit exiter,
                CancellationToken cancellationToken) {
            if (cancellationToken.IsCancellationRequested) {
                return;
            }
            string ep = ((client.Client.RemoteEndPoint as IPEndPoint)!).ToString();
            for (int i = 0; i < 5; i++) {
                if (HasConnection(ep)) {
                    try {
                        await Task.Delay(1000, cancellationToken).ConfigureAwait(false);
                    } catch (TaskCanceledException) {
                        // Task 所有者已經呼叫 CancellationTokenSource.Cancel() 退出
                        return;
                    }
                } else {
                    break;
                }
            }
            // The check and the add happen in one lock, so two helpers for the same endpoint
            // cannot both register.
            lock (_lock) {
                if (HasConnection(ep)) {
                    return;
                }
                _connections.Add(ep, 0);
            }
            using var stream = new SslStream(innerStream: client.GetStream(), leaveInnerStreamOpen: false);
            try {
                // No client certificate is required and revocation is not checked.
                await stream.AuthenticateAsServerAsync(
                    serverCertificate,
                    false, // 不需要 Client 端必須要有一張有效的 Certificate
                           // SslStream.CheckCertRevocationStatus 參數
                    SslProtocols.Tls12,
                    // 避免 Fenrevel.RennoVex.Server SslSteam.AuthenticateAsServer 遇到網路不通時在 Windows 11 出現 SocketException 超過 18 秒的 TaskUnobservedAction
                    false);
                await Process(client.Client, stream, cancellationToken);
            } catch (AuthenticationException) {
            } catch (IOException) {
            } catch (SocketException) {
            } finally {
                // Disposes the stream and client, and removes the endpoint so a later connection
                // from it can start a session.
                stream.Dispose();
                client.Dispose();
                lock (_lock) {
                    _connections.Remove(ep);
                }
            }
        }

        /// <summary>
        /// Accepts no errors, a name mismatch, chain errors, or both of those together, so a
        /// self-signed server certificate passes. Any other combination, such as a missing
        /// certificate, is rejected.
        /// </summary>
        private static bool ClientValidate(
                object sender,
                X509Certificate? certificate,
                X509Chain? chain,
                SslPolicyErrors sslPolicyErrors) {
            return sslPolicyErrors switch {
                SslPolicyErrors.None => true,
                SslPolicyErrors.RemoteCertificateNameMismatch => true,
                SslPolicyErrors.RemoteCertificateChainErrors => true,
                SslPolicyErrors.RemoteCertificateNameMismatch | SslPolicyErrors.RemoteCertificateChainErrors => true,
                _ => false,
            };
        }

        /// <summary>
        /// Always returns the first local certificate, which in Client is the one loaded from the
        /// file. It throws if the collection is empty.
        /// </summary>
        private static X509Certificate ClientSelection(
                object sender,
                string targetHost,
                X509CertificateCollection localCertificates,
                X509Certificate? remoteCertificate,
                string[] acceptableIssuers) {
            return localCertificates[0];
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Used by Client as the connect timeout.
        /// </summary>
        private static readonly TimeSpan _connectTimeout = TimeSpan.FromSeconds(20);
        /// <summary>
        /// Keys are remote endpoint strings of server sessions in progress. Values are always 0,
        /// and only the keys are checked.
        /// </summary>
        private static readonly SortedList<string, int> _connections = new();
        private static readonly object _lock = new();
        /// <summary>
        /// Set by each call to Server or Client, so it holds the exiter of the most recent caller.
        /// </summary>
        private static IApplicationExit? _exiter;

        #endregion

    }

}
