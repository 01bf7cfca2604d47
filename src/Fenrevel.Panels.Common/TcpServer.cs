/*
 * Accepts PC connections on a TCP port and runs each one as a ServerConnection. It also backs the
 * file transfers of TftpOverTcp: TftpFileGetter builds login replies and the configuration file,
 * and TftpFilePutter stores an uploaded configuration and hands it to the panel connection. Event
 * sending is forwarded to the shared ServerEventQueue, which is also told as each connection opens
 * and closes. Supervised PC logins are tracked by user profile index, and a PC-connect trouble
 * event goes out when one drops or, 80 seconds after construction, for each supervised profile
 * with no connection. The PanelConfiguration instance is the lock for that tracking.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Fenrevel.Core.App;
using Fenrevel.Panels.Configuration;
using Fenrevel.Panels.Configuration.PanelFlash;
using Fenrevel.RennoVex.Util;

namespace Fenrevel.Panels.Common
{
    public class TcpServer : ITcpServer, IDisposable
    {
        /// <summary>
        /// In milliseconds; after this delay GenerateInitialSupervised reports supervised profiles
        /// that have not connected.
        /// </summary>
        private const int InitialSupervisionDelay = 80000; // 80 seconds (panel delay)
        private const int MAX_CONNECTIONS = 4;
        private TcpListener _listener;
        private byte[] _uploadedBlob;
        /// <summary>
        /// CheckDownloadTimeout closes downloads once _downloadTimer passes this period without
        /// being read through DownloadEnabled.
        /// </summary>
        private readonly TimeSpan MaxDownloadPeriod = TimeSpan.FromMinutes(30);

        private readonly Stopwatch _downloadTimer = new Stopwatch();

        /// <summary>
        /// Maps each supervised connection to the 1-based user profile index it logged in with, and
        /// back again, so both directions can be looked up directly.
        /// </summary>
        private readonly BidirectionalDictionary<ServerConnection, int> _supervisedConnections =
            new BidirectionalDictionary<ServerConnection, int>();

        private ushort _port = 32000;
        private readonly IServerPanelConnection _panelConnection;
        private IApplicationExit _exiter;

        private const string DefaultPanelType = "IPA4000";

        // VM1000 provided the date it synchronised audio data as a unix time (seconds since start of 1970)
        private const int AudioDatabaseUnixTimeOffset = 14;
        /// <summary>
        /// The connection whose configuration upload is under way; while it is set, OnTftpWrite
        /// gives other writers the not-logged-in reply.
        /// </summary>
        private ServerConnection _configurationWriter;

        public TcpServer(string localAddress, IServerPanelConnection _serverpanelConnection, IApplicationExit exiter,
            string panelRevision, PanelConfiguration configuration)
        {
            _downloadTimer.Stop();
            _panelConnection = _serverpanelConnection;
            _exiter = exiter;
            EventQueue = new ServerEventQueue(this, _serverpanelConnection, exiter)
            {
                OnPcConnectChanged = (index, inTrouble) => _serverpanelConnection.OnPcConnectTrouble(index, inTrouble)
            };

            string[] addr = localAddress.Split(':');
            switch (addr.Length)
            {
                case 1:
                    LocalAddress = addr[0];
                    break;
                case 2:
                    LocalAddress = addr[0];
                    ushort.TryParse(addr[1], out _port);
                    break;
            }

            LocalAddress = localAddress;
            PanelRevision = panelRevision;
            PanelConfiguration = configuration;

            // Started here so that the 80-second check counts from construction.
            GenerateInitialSupervised();
        }

        public string LocalAddress { get; set; }
        public string PanelRevision { get; set; }
        public PanelConfiguration PanelConfiguration { get; set; }
        public string SerialNumber { get; set; }

        public string RemoteUser
        {
            get { return PanelConfiguration.GetStruct<SystemOptions>().RemoteAccessUsername; }
        }

        public string RemotePassword
        {
            get { return PanelConfiguration.GetStruct<SystemOptions>().RemoteAccessPassword; }
        }

        public ServerEventQueue EventQueue { get; private set; }

        public bool DownloadEnabled
        {
            get
            {
                // Reading this while the window is open restarts the 30-minute timer, so each
                // check counts as activity and extends the window.
                if (_downloadTimer.IsRunning)
                {
                    _downloadTimer.Restart();
                    return true;
                }

                return false;
            }
            set { if (value) _downloadTimer.Restart(); else _downloadTimer.Stop(); }
        }

        public bool DownloadLoggedIn { get; set; }

        public bool IsWritingConfiguration
        {
            get { return _configurationWriter != null; }
        }

        public BlobMode BlobMode { get; set; }

        public void CheckDownloadTimeout()
        {
            // Expiry also drops the configuration writer, so a stalled upload no longer blocks
            // writes from other connections.
            if (_downloadTimer.IsRunning && _downloadTimer.ElapsedMilliseconds > MaxDownloadPeriod.TotalMilliseconds)
            {
                _downloadTimer.Stop();
                _configurationWriter = null;
            }
        }

        public async Task Listen(CancellationToken cancellationToken)
        {
            // Binds all interfaces on the configured port; only the port is taken from the
            // constructor's address.
            _listener = new TcpListener(IPAddress.Any, _port);
            if (_listener != null)
            {
                try { _listener.Start(); }
                catch (SocketException) { _listener.Stop(); throw; }

                // Stopping the listener on cancellation makes a pending accept fail. The loop
                // turns that failure into a null client and then leaves through the cancellation
                // check.
                using (cancellationToken.Register(() => _listener.Stop()))
                {
                    while (!cancellationToken.IsCancellationRequested)
                    {
                        TcpClient client;
                        if (cancellationToken.IsCancellationRequested) break;

                        try { client = await _listener.AcceptTcpClientAsync(); }
                        catch { client = null; }

                        if (cancellationToken.IsCancellationRequested) break;

                        if (client != null)
                        {
                            // Each client runs on its own task, so the loop goes straight back to
                            // accepting; the same token ends both.
                            TaskExceptionLogger.WithLoggingAndStop(Task.Run(async () =>
                            {
                                client.NoDelay = true;
                                // Closing the socket waits at most one second for unsent data.
                                client.LingerState = new LingerOption(true, 1);

                                ServerConnection panel = null;

                                try
                                {
                                    panel = new ServerConnection(_panelConnection, _exiter, this, client.Client);
                                    EventQueue.Add(panel);
                                    panel.Start(cancellationToken);
                                    await panel.Run(cancellationToken);
                                }
                                finally
                                {
                                    // Runs however the connection ends. The connection leaves the
                                    // event queue, gives up any supervised slot (which sends a
                                    // PC-connect trouble event for its index), and is stopped and
                                    // released with its client.
                                    EventQueue.Remove(panel);
                                    RemoveKey(panel);
                                    panel?.Stop();
                                    panel?.Dispose();
                                    client?.Dispose();
                                }

                            }), _exiter);
                        }
                        else
                        {
                            // An accept that failed without cancellation gets a fresh listener; if
                            // that listener cannot start, the exception ends Listen.
                            _listener?.Stop();
                            _listener = new TcpListener(IPAddress.Any, _port);
                            if (_listener == null) break;

                            try { _listener.Start(); }
                            catch (SocketException) { _listener.Stop(); throw; }
                        }
                    }
                }
            }
        }

        public void SendEvent(bool offnormal, bool ack, PointAddress address, int category,
            int troubleType, EventState eventState, PointFunction pointType, int hardwareType, string description)
        {
            // The event methods below only forward to EventQueue.
            EventQueue.SendEvent(offnormal, ack, address, category, troubleType, eventState, pointType,
                hardwareType, description);
        }

        public void Enable(PointAddress address, bool toEnable)
        {
            EventQueue.Enable(address, toEnable);
        }

        public void Activate(PointAddress address, bool toActivate)
        {
            EventQueue.Activate(address, toActivate);
        }

        public void SendSilenceStatus(bool toSilence)
        {
            EventQueue.SendSilenceStatus(toSilence);
        }

        public void SendDrillEvent()
        {
            EventQueue.SendDrillEvent();
        }

        public void SendWalkTestStartEvent()
        {
            EventQueue.SendWalkTestStartEvent();
        }

        public void SendWalkTestEndEvent()
        {
            EventQueue.SendWalkTestEndEvent();
        }

        public void SendResound24HourEvent()
        {
            EventQueue.SendResound24HourEvent();
        }

        private string LoginStringTail()
        {
            // The panel type is the serial number minus its last 7 characters, so "XY1234567"
            // gives "XY"; serials of 7 characters or fewer give the default type.
            string loader = SerialNumber.Length > 7 ? SerialNumber.Substring(0, SerialNumber.Length - 7) : DefaultPanelType;
            // Each field is followed by a NUL character, giving for example "XY
            // V<revision>\0#<NetBIOS name>\0UNIX:<time>\0".
            string tail = $"{loader} V{PanelRevision}\0#{PanelConfiguration.GetStruct<EthernetId>().Options.NetBiosName}\0UNIX:{PanelConfiguration.GetStruct<SystemOptions>().LastUpdateTime}\0";

            // need to pull the data and time from inside the blob too
            if (this.BlobMode == BlobMode.Vm1000)
            {
                // Reads four bytes at offset 14 of the blob in the machine's byte order, so the
                // blob must hold at least 18 bytes or BitConverter throws.
                uint timestamp = BitConverter.ToUInt32(PanelConfiguration.Blob, AudioDatabaseUnixTimeOffset);
                tail += $"VM1000 IP:{LocalAddress}\0VM1000 UNIX:{timestamp}\0";
            }

            return tail;
        }

        private string LoginSuccessString()
        {
            return "Login Successful\0" + LoginStringTail();
        }

        private string LoginFailedString()
        {
            return "Login Failed\0" + LoginStringTail();
        }

        private string PanelNotEnabledString()
        {
            return "Panel Not Enabled. Use Data Transfer Menu\0" + LoginStringTail();
        }

        private string NotLoggedInString()
        {
            return "Not Logged In\0" + LoginStringTail();
        }

        /// <summary>
        /// Serves a file a PC reads. "user_code.Fenrevel_login" (also "foo.txt", the login test)
        /// gives the login reply: successful from a connection, which has logged in, or when the
        /// code is a user code of the configuration, else failed; a configuration read with a
        /// wrong code gives the failed reply as well. "*.Fenrevel_cfg" gives the configuration
        /// file. The dummy login is the header of every read over the connection. Null for other
        /// names.
        /// </summary>
        public MemoryStream TftpFileGetter(string name, ServerConnection connection)
        {
            // Takes the text after the last underscore of the part before the first dot:
            // "1234_5678.Fenrevel_login" gives "5678".
            var code = name.Split('.')[0].Split('_').Last();
            // Any non-null connection counts as logged in without checking the code, and empty
            // user codes never match.
            var loggedIn = connection != null ||
                PanelConfiguration.GetStruct<UserProfiles>().Profiles.Any(p => !string.IsNullOrEmpty(p.UserCode) && p.UserCode == code);
            string reply;
            if (name.EndsWith(".Fenrevel_dummy_login", StringComparison.Ordinal))
                reply = LoginSuccessString();
            else if (name.EndsWith(".Fenrevel_not_loggedin", StringComparison.Ordinal))
                reply = NotLoggedInString();
            else if (name.EndsWith(".Fenrevel_panel_not_enabled", StringComparison.Ordinal))
                reply = PanelNotEnabledString();
            else if (name.EndsWith(".Fenrevel_login", StringComparison.Ordinal) || name.EndsWith("foo.txt", StringComparison.Ordinal))
                reply = loggedIn ? LoginSuccessString() : LoginFailedString();
            else if (name.EndsWith(".Fenrevel_cfg", StringComparison.Ordinal) && !loggedIn)
                reply = LoginFailedString();
            else if (name.EndsWith(".Fenrevel_cfg", StringComparison.Ordinal))
            {
                var stream = new MemoryStream();
                // The reply is a configuration file that holds only the current configuration.
                new PanelConfigurationFileWriter().WriteToStream(stream, new PanelConfigurationFile { PanelConfiguration });
                return stream;
            }
            else
                return null;

            // Text replies are sent as ASCII bytes.
            return new MemoryStream(System.Text.Encoding.ASCII.GetBytes(reply));
        }

        /// <summary>
        /// Marks the connection whose configuration upload is under way; TftpFilePutter ends it.
        /// </summary>
        internal void BeginConfigurationWrite(ServerConnection connection) => _configurationWriter = connection;

        public bool TftpFilePutter(string name, MemoryStream memStream)
        {
            // Any put ends the write claim made by BeginConfigurationWrite, whether or not the
            // file is stored.
            _configurationWriter = null;
            if (name.IndexOf(".Fenrevel_cfg", StringComparison.InvariantCulture) != -1)
            {
                try
                {
                    // TftpOverTcp hands its write buffer over at the end of the written data.
                    memStream.Seek(0, SeekOrigin.Begin);
                    // If parsing fails, the catch below makes the method return false and leaves
                    // any uploaded blob in place.
                    var configFile = new PanelConfigurationFileReader().ReadFromStream(memStream);

                    // we blank out blob in tftp data for speed, so write back the blob received from VM1000
                    configFile[0].Blob = _uploadedBlob;
                    _uploadedBlob = null; // we've used it, so set it back to empty in case it isn't received next time

                    _panelConnection.OnConfigurationChanged(configFile[0]);
                    return true;
                }
                catch
                {
                    // unreadable configuration, report it as not stored
                }
            }
            else if (name.IndexOf(".VM1000cfg", StringComparison.InvariantCulture) != -1)
            {
                // Kept until the next configuration put uses it; a later blob put replaces it.
                _uploadedBlob = memStream.ToArray();
                return true;
            }
            else if (name.IndexOf(".Blob001_000") != -1)
            {
                _uploadedBlob = memStream.ToArray();
                return true;
            }

            return false;
        }

        public void RemoveKey(ServerConnection connection)
        {
            // Sends a PC-connect trouble event for the connection's profile index before freeing
            // that index; connections that never became supervised are ignored.
            lock (PanelConfiguration)
            {
                if (_supervisedConnections.Forward.Contains(connection))
                {
                    EventQueue.SendPcConnectEvent(true, false, _supervisedConnections.Forward[connection]);
                    _supervisedConnections.Remove(connection);
                }
            }
        }

        public void AddKey(int index, ServerConnection connection)
        {
            lock (PanelConfiguration)
            {
                // A connection that is already present keeps its first index.
                if (!_supervisedConnections.Forward.Contains(connection))
                    _supervisedConnections.Add(connection, index);
            }
        }

        public LoginType LookupKey(ServerConnection connection, string key, out int index)
        {
            lock (PanelConfiguration)
            {
                // index ends as the 1-based position of the matching profile, for example 3 for
                // the third profile. Once four supervised connections exist, every login is
                // refused, including unsupervised ones.
                index = 1;
                if (_supervisedConnections.Count() >= MAX_CONNECTIONS)
                    return LoginType.None;

                foreach (UserProfile profile in PanelConfiguration.GetStruct<UserProfiles>().Profiles)
                {
                    // The first matching profile that has a PC flag decides the result, and a
                    // match with neither flag lets the search go on. Unsupervised access wins when
                    // both flags are set. A supervised login is refused when its index is already
                    // taken.
                    if (profile.UserCode.Equals(key))
                    {
                        if ((profile.AccessFlags & UserProfileAccessFlags.PcConnect) != 0)
                            return LoginType.Unsupervised;

                        if ((profile.AccessFlags & UserProfileAccessFlags.PcConnectSupervised) != 0)
                        {
                            if (!_supervisedConnections.Reverse.Contains(index))
                                return LoginType.Supervised;

                            return LoginType.None;
                        }
                    }

                    ++index;
                }
            }

            return LoginType.None;
        }

        private void GenerateInitialSupervised()
        {
            // Runs once in the background. After the delay it sends a PC-connect trouble event for
            // each profile with the supervised flag whose index has no connection, numbering
            // profiles from 1 as LookupKey does.
            Task.Run(async () =>
            {
                try { await Task.Delay(InitialSupervisionDelay); }
                catch (TaskCanceledException) { }

                lock (PanelConfiguration)
                {
                    int index = 1;
                    foreach (UserProfile profile in PanelConfiguration.GetStruct<UserProfiles>().Profiles)
                    {
                        if ((profile.AccessFlags & UserProfileAccessFlags.PcConnectSupervised) != 0)
                            if (!_supervisedConnections.Reverse.Contains(index))
                                EventQueue.SendPcConnectEvent(true, false, index);

                        ++index;
                    }
                }
            });
        }

        public void Dispose()
        {
            // Only the event queue is disposed here.
            EventQueue.Dispose();
        }
    }
}
