/*
 * Serves one accepted socket for a remote client that exchanges XML messages with the panel. Start
 * wraps the socket in a TcpTransport and feeds received data to a Dispatcher built around this
 * connection. Run then polls every 100 ms to send heartbeats, check the server's download timeout
 * and flush queued TFTP-over-TCP messages, until it is cancelled, the transport disconnects or 45
 * s pass without a heartbeat from the remote side. The explicit IConnection handlers answer
 * requests, mostly only after a successful login, and echo the request's tid in their replies.
 * Every outgoing document passes through Send, which drops it before login unless forced and
 * encrypts it once an encrypt request has created the EncryptionEngine.
 */
namespace Fenrevel.Panels.Common
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using System.Net.Sockets;
    using System.Security.Cryptography;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml;
    using Fenrevel.Core.App;
    using Fenrevel.Core.Extensions;
    using Fenrevel.Panels.Configuration.PanelFlash;
    using static Fenrevel.RennoVex.StaticTypes.RennoVex;

    /// <summary>
    /// Represents a physical server connection to a remote client.
    /// </summary>
    public sealed class ServerConnection : IConnection, IDisposable
    {
        private const int TcpPort = 32000;

        /// <summary>
        /// Month/day/year local date written to the heartbeat's date element.
        /// </summary>
        private const string DateFormat = "MM/dd/yyyy";
        /// <summary>
        /// Sortable UTC stamp written to the heartbeat's second time element.
        /// </summary>
        private const string DateTimeFormat = "yyyy/MM/dd HH:mm:ss";
        /// <summary>
        /// 24-hour local time, for example 14:05:09, used when the AM/PM display flag is clear.
        /// </summary>
        private const string MilitaryTimeFormat = "HH:mm:ss";
        /// <summary>
        /// 12-hour time with the designator appended without a space, so 14:05:09 becomes
        /// 02:05:09PM.
        /// </summary>
        private const string TimeFormat = "hh:mm:sstt";

        /// <summary>
        /// Interval between outgoing heartbeats; Run checks it once per 100 ms poll, so the real
        /// gap is 20 s plus up to one poll.
        /// </summary>
        private readonly TimeSpan _heartbeatTimeout = TimeSpan.FromSeconds(20);

        /// <summary>
        /// Time since the last heartbeat sent; restarted in the constructor, in Start and after
        /// each heartbeat.
        /// </summary>
        private readonly Stopwatch _heartbeatTimer = new();

        /// <summary>
        /// Silence limit: once no heartbeat has arrived for this long, Run's loop ends.
        /// </summary>
        private readonly TimeSpan _receivedHeartbeatTimeout = TimeSpan.FromSeconds(45);

        /// <summary>
        /// Restarted by OnHeartbeat and by Start; Run compares it against the 45 s limit on every
        /// pass.
        /// </summary>
        private readonly Stopwatch _receivedHeartbeatTimer = new();

        /// <summary>
        /// Receives every block of raw transport data; OnEncrypted also hands it decrypted elements
        /// to dispatch again.
        /// </summary>
        private readonly Dispatcher _dispatcher;

        /// <summary>
        /// Holds file-transfer state; the TFTP handlers feed it and Run drains its outgoing queue
        /// one message per poll.
        /// </summary>
        private readonly TftpOverTcp _tftpOverTcp;

        private Dialer _dialer;

        /// <summary>
        /// Created by Start and disposed and nulled by Stop; Send uses a null-conditional call, so
        /// sends after Stop go nowhere.
        /// </summary>
        private TcpTransport _transport;

        private TcpServer _server;

        private Socket _socket;

        private ServerConnection _remoteConnection;

        /// <summary>
        /// Created inside the remote-display task and cancelled by OnRemote(false) or Stop; the
        /// task itself disposes and nulls it when its loop ends.
        /// </summary>
        private CancellationTokenSource _remoteSource;

        /// <summary>
        /// Created by each Run call, cancelled by Stop or Disconnected, and disposed and nulled by
        /// Run once its loop exits.
        /// </summary>
        private CancellationTokenSource _runningSource;

        private IServerPanelConnection _panelConnection;

        /// <summary>
        /// Set by OnLogin and OnLogout; gates most handlers, and Send drops anything unforced while
        /// it is false.
        /// </summary>
        private bool _loggedIn;

        private IApplicationExit _exiter;

        /// <summary>
        /// Null while the session is plaintext; the Encrypted property is derived from it.
        /// </summary>
        private EncryptionEngine _encryptionEngine;

        /// <summary>Initializes a new instance of the <see cref="ServerConnection"/> class.</summary>
        /// <param name="panelConnection">PanelConnection interface.</param>
        /// <param name="exiter">The exit callback for the application.</param>
        /// <param name="server">Object for the TCP Server.</param>
        /// <param name="socket">Physical socket connected.</param>
        public ServerConnection(
            IServerPanelConnection panelConnection,
            IApplicationExit exiter,
            TcpServer server,
            Socket socket)
        {
            this._panelConnection = panelConnection;
            this._server = server;
            this._socket = socket;
            this._exiter = exiter;
            // The dispatcher and the TFTP helper both get this connection, so they can route
            // messages and replies back through it.
            this._dispatcher = new Dispatcher(this, exiter);
            this._tftpOverTcp = new TftpOverTcp(this._server, this);
            // Restarted again by Start, so the first heartbeat is due 20 s after Start rather than
            // after construction.
            this._heartbeatTimer.Restart();
        }

        /// <inheritdoc />
        public event EventHandler<MessageEventArgs> Received;

        /// <inheritdoc />
        public event EventHandler<MessageEventArgs> Sent;

        /// <summary>Gets a value indicating whether a session is encrypted.</summary>
        public bool Encrypted
        {
            // A session counts as encrypted exactly while an engine exists.
            get => this._encryptionEngine != null;
            private set
            {
                if (value)
                {
                    // Setting true again keeps the existing engine and whatever keys it already
                    // holds.
                    if (this._encryptionEngine == null)
                    {
                        // The engine is keyed from the server's remote user name and password.
                        this._encryptionEngine = new EncryptionEngine(this._server.RemoteUser, this._server.RemotePassword);
                    }
                }
                else
                {
                    // Turning encryption off disposes the engine and returns the session to
                    // plaintext.
                    this._encryptionEngine?.Dispose();
                    this._encryptionEngine = null;
                }
            }
        }

        /// <summary>
        /// Starts at 1 and is reported as lastEventSequence in panel status replies.
        /// </summary>
        private int EventCount { get; set; } = 1;

        private bool IsRunning { get; set; }

        /// <summary>
        /// Lock object shared by the four LED methods that scan the event cache.
        /// </summary>
        private object Sync { get; } = new object();

        /// <summary>Started the payload sending thread.</summary>
        /// <param name="cancellationToken">cancellation thread.</param>
        public void Start(CancellationToken cancellationToken)
        {
            // Both timers restart so the time before Start does not count toward the 45 s silence
            // limit or the next heartbeat.
            this._receivedHeartbeatTimer.Restart();
            this._heartbeatTimer.Restart();
            // The transport is bound to the caller's token, so cancelling it ends transport work
            // as well as Run.
            this._transport = new TcpTransport(this._socket, cancellationToken);
            // Handlers are attached before the transport starts, so no early data or disconnect
            // notice can arrive unhandled.
            this._transport.DataReceived += this.DataReceived;
            this._transport.Disconnected += this.Disconnected;
            this._transport.Start();
        }

        /// <summary>Stops the server.</summary>
        public void Stop()
        {
            // The polling and remote-display loops are cancelled first, before the transport they
            // send through is torn down.
            this._runningSource?.Cancel();
            this._remoteSource?.Cancel();
            // Stop must follow Start: the transport is dereferenced here without a null check.
            this._transport.Stop();
            // Detaching the handlers keeps late events from a disposed transport away from this
            // connection.
            this._transport.DataReceived -= this.DataReceived;
            this._transport.Disconnected -= this.Disconnected;
            this._transport.Dispose();
            // Nulling the transport turns every later Send into a no-op.
            this._transport = null;
        }

        /// <summary>Runs this instance.</summary>
        /// <param name="cancellationToken">
        /// The cancellation token used to end thread.
        /// </param>
        /// <returns>The task.</returns>
        public async Task Run(CancellationToken cancellationToken)
        {
            // A new source per Run gives Stop and Disconnected a way to end this loop
            // independently of the caller's token.
            this._runningSource = new CancellationTokenSource();

            // Three exit conditions: the caller's token, the internal source, or a silence of 45
            // 000 ms or more since the last received heartbeat.
            while (!cancellationToken.IsCancellationRequested &&
                  !this._runningSource.IsCancellationRequested &&
                  this._receivedHeartbeatTimer.ElapsedMilliseconds < this._receivedHeartbeatTimeout.TotalMilliseconds)
            {
                // If the caller's token fires during this wait, Task.Delay throws
                // TaskCanceledException and Run ends with that exception.
                await Task.Delay(100, cancellationToken);

                // The token is checked again after the wait so no heartbeat is sent once the
                // caller has cancelled.
                if (!cancellationToken.IsCancellationRequested && this._heartbeatTimer.ElapsedMilliseconds > this._heartbeatTimeout.TotalMilliseconds)
                {
                    this.SendHeartbeat();
                    // The timer restarts after the send, so the 20 s interval is measured from the
                    // last heartbeat sent.
                    this._heartbeatTimer.Restart();

                    // The server's download timeout check rides on the heartbeat cadence, so it
                    // runs about every 20 s.
                    this._server.CheckDownloadTimeout();
                }

                // At most one queued TFTP message leaves per 100 ms poll; it is encrypted when the
                // session is, and like any unforced send it needs a login.
                if (this._tftpOverTcp.RetrieveNext(out var msg))
                {
                    this.Send(msg, true);
                }
            }

            // Disposing and nulling the source turns later Cancel calls from Stop or Disconnected
            // into no-ops.
            this._runningSource?.Dispose();
            this._runningSource = null;
        }

        /// <summary>Transport hooked method to proces the data received.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The EventArgs.</param>
        public void DataReceived(object sender, TcpDataReceivedEventArgs e)
        {
            // Raw data goes to the dispatcher on the transport's thread; no parsing happens here.
            this._dispatcher.Add(e.Data);
        }

        /// <summary>Transport hooked method to tidy up when disconnected.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The EventArgs.</param>
        public void Disconnected(object sender, TcpDisconnectedEventArgs e)
        {
            // Disconnect only ends the Run loop; releasing the transport is left to Stop.
            this._runningSource?.Cancel();
        }

        /// <summary>Send the COD to the other side of the connection.</summary>
        /// <param name="xmlDoc">The XML that is to be sent.</param>
        /// <param name="encrypt">A flag indicating whether to encrypt the message or not.</param>
        /// <param name="force">A flag that force the message to be sent.</param>
        public void Send(XmlDocument xmlDoc, bool encrypt, bool force = false)
        {
            // Before login only forced sends go out, such as the login reply and the encrypt echo.
            if (force || this._loggedIn)
            {
                var message = xmlDoc;

                // Both operands are evaluated; encryption happens only when the session is
                // encrypted and the caller allows it, so OnEncrypt's echo stays plaintext even
                // after the engine exists.
                if (this.Encrypted & encrypt)
                {
                    // The engine takes the message's InnerXml and returns a document, and that
                    // document replaces the original for sending.
                    message = this._encryptionEngine.Encrypt(message.InnerXml);
                }

                // A null result from Encrypt means nothing is sent.
                if (message != null)
                {
                    // The document's InnerXml string is what goes to the transport.
                    this._transport?.Send(message.InnerXml);
                }
            }
        }

        /// <summary>Method to send a heartbeat message to CCTOP</summary>
        private void SendHeartbeat()
        {
            // Builds a heartbeat element holding pname, pserial, date and two time children, in
            // that order.
            var xmlDoc = new XmlDocument();

            var heartbeatNode = xmlDoc.CreateElement("heartbeat");

            xmlDoc.AppendChild(heartbeatNode);

            var pname = xmlDoc.CreateElement("pname");
            // pname comes from the panel name in the SystemOptions struct.
            pname.InnerText = this._server.PanelConfiguration.GetStruct<SystemOptions>().PanelName;

            heartbeatNode.AppendChild(pname);

            var pserial = xmlDoc.CreateElement("pserial");
            // pserial carries the NetBIOS name from the panel's ethernet options.
            pserial.InnerText = this._server.PanelConfiguration.GetStruct<EthernetId>().Options.NetBiosName;

            heartbeatNode.AppendChild(pserial);

            // Local time feeds the date and first time elements; UTC feeds the second time
            // element.
            var now = DateTime.Now;
            var utcNow = DateTime.UtcNow;

            var dateText = now.ToString(DateFormat);
            string timeText;
            var dateTimeText = utcNow.ToString(DateTimeFormat);
            // When AmPmTimeDisplay is set, the first time element uses the 12-hour format, for
            // example 02:05:09PM rather than 14:05:09.
            if ((this._server.PanelConfiguration.GetStruct<SystemOptions>().SystemOptionFlags &
                SystemOptionFlags.AmPmTimeDisplay) != 0)
            {
                timeText = now.ToString(TimeFormat);
            }
            else
            {
                timeText = now.ToString(MilitaryTimeFormat);
            }

            var dateElement = xmlDoc.CreateElement("date");
            dateElement.InnerText = dateText;

            heartbeatNode.AppendChild(dateElement);

            var timeElement = xmlDoc.CreateElement("time");
            timeElement.InnerText = timeText;

            heartbeatNode.AppendChild(timeElement);

            // A second element also named time carries the UTC stamp in yyyy/MM/dd HH:mm:ss form.
            var timeElement2 = xmlDoc.CreateElement("time");
            timeElement2.InnerText = dateTimeText;

            heartbeatNode.AppendChild(timeElement2);

            // The heartbeat is not forced, so none is sent before login, though Run still restarts
            // the heartbeat timer.
            this.Send(xmlDoc, true);
        }

        /// <inheritdoc/>
        void IConnection.Catchall(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.Drill(XmlElement msg)
        {
            // The panel side decides the outcome; a response goes back either way, and a drill
            // event is queued only on success.
            if (this._loggedIn)
            {
                var value = this._panelConnection.OnDrillRequest();
                this.SendCommandResponse(msg, value);
                if (value)
                {
                    this._server.EventQueue.SendDrillEvent();
                }
            }
        }

        /// <inheritdoc/>
        void IConnection.Silence(XmlElement msg)
        {
            if (this._loggedIn)
            {
                // As with drill, the reply reports the panel's answer and silence status is pushed
                // to the event queue only when it accepted.
                var value = this._panelConnection.OnSilenceRequest();
                this.SendCommandResponse(msg, value);
                if (value)
                {
                    this._server.EventQueue.SendSilenceStatus(true);
                }
            }
        }

        /// <inheritdoc/>
        void IConnection.Reset(XmlElement msg)
        {
            if (this._loggedIn)
            {
                // Fire events in the queue are reset only after the panel accepts the reset
                // request.
                var value = this._panelConnection.OnFireResetRequest();
                this.SendCommandResponse(msg, value);
                if (value)
                {
                    this._server.EventQueue.ResetFireEvents();
                }
            }
        }

        /// <inheritdoc/>
        void IConnection.Disable(XmlElement msg, bool byZone)
        {
            if (this._loggedIn)
            {
                bool value = false;

                if (byZone)
                {
                    // Each lookup expects the element to be present; if it is missing the indexer
                    // yields null and reading InnerText throws.
                    var zoneId = msg.GetElementsByTagName("zone")[0].InnerText;
                    // The flag passed on is true for any state text other than exactly Disable, so
                    // a state of Disable yields false.
                    var disable = !msg.GetElementsByTagName("state")[0].InnerText.Equals("Disable");
                    // input and output count only for the exact, case-sensitive text Yes.
                    var input = msg.GetElementsByTagName("input")[0].InnerText.Equals("Yes");
                    var output = msg.GetElementsByTagName("output")[0].InnerText.Equals("Yes");
                    value = this._panelConnection.OnDisableRequest(zoneId, disable, input, output);
                }
                else
                {
                    // Point disabling uses the id element and the same inverted state test as zone
                    // disabling.
                    var pointId = msg.GetElementsByTagName("id")[0].InnerText;
                    var disable = !msg.GetElementsByTagName("state")[0].InnerText.Equals("Disable");
                    value = this._panelConnection.OnDisableRequest(pointId, disable);
                }

                this.SendCommandResponse(msg, value);
            }
        }

        /// <inheritdoc/>
        void IConnection.Activate(XmlElement msg)
        {
            if (this._loggedIn)
            {
                var id = msg.GetElementsByTagName("id")[0].InnerText;
                // activate is true only when the state text is exactly Activate.
                var activate = msg.GetElementsByTagName("state")[0].InnerText.Equals("Activate");
                var value = this._panelConnection.OnActivateRequest(id, activate);
                this.SendCommandResponse(msg, value);
            }
        }

        /// <inheritdoc/>
        void IConnection.Ack(XmlElement msg)
        {
            if (this._loggedIn)
            {
                var id = msg.GetElementsByTagName("id")[0].InnerText;
                var value = this._panelConnection.OnAckRequest(id);
                this.SendCommandResponse(msg, value);
                if (value)
                {
                    // The whole request element goes to the event queue's Ack after the panel
                    // accepts it.
                    this._server.EventQueue.Ack(msg);
                }
            }
        }

        /// <inheritdoc/>
        void IConnection.OnRefreshEnd(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.OnCsCid(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.OnCsSia(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.OnCsBegin(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.OnCsEnd(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.OnEvent(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.OnSmokeMask(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.OnRemoteData(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.OnHeartbeat(XmlElement msg)
        {
            // Any heartbeat, even before login, resets the 45 s silence limit checked in Run.
            this._receivedHeartbeatTimer.Restart();
        }

        /// <inheritdoc/>
        void IConnection.OnInfo(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.OnCmdResponse(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.OnSilenced(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.OnResound24Hour(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.OnInfoIntellicom(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.OnSntp(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.OnOverflow(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.OnWalkTest(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.OnCommission(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.OnCommissionTimer(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.Uninterpreted(XmlElement msg)
        {
        }

        /// <summary>Method to send a command response message to MPS.</summary>
        /// <param name="msg">The message received.</param>
        /// <param name="success">Success of failed.</param>
        private void SendCommandResponse(XmlElement msg, bool success)
        {
            // tidElement is null only when msg is null; a message without a tid parses an empty
            // string and int.Parse throws FormatException.
            var tidElement = msg?.GetElementsByTagName("tid");
            if (tidElement != null)
            {
                // The tid is parsed and written back in invariant form, so a tid text of 007 is
                // echoed as 7.
                var tid = int.Parse(tidElement.Item(0)?.InnerText ?? string.Empty, provider: CultureInfo.InvariantCulture);
                var xmlDoc = new XmlDocument();

                var cmdResponseNode = xmlDoc.CreateElement("cmdresponse");
                xmlDoc.AppendChild(cmdResponseNode);

                var tidNode = xmlDoc.CreateElement("tid");
                cmdResponseNode.AppendChild(tidNode);
                tidNode.InnerText = tid.ToString(provider: CultureInfo.InvariantCulture);

                // The reply's children follow the order tid, error, name.
                var errorNode = xmlDoc.CreateElement("error");
                cmdResponseNode.AppendChild(errorNode);

                var nameNode = xmlDoc.CreateElement("name");
                cmdResponseNode.AppendChild(nameNode);

                if (success)
                {
                    // Success sends the NoError code with the name Success; failure sends the
                    // Error code with the name Fail.
                    errorNode.InnerText = ((int)RennoVexError.NoError).ToString(provider: CultureInfo.InvariantCulture);
                    nameNode.InnerText = "Success";
                }
                else
                {
                    errorNode.InnerText = ((int)RennoVexError.Error).ToString(provider: CultureInfo.InvariantCulture);
                    nameNode.InnerText = "Fail";
                }

                // Command responses are encrypted when the session is and are not forced.
                this.Send(xmlDoc, true);
            }
        }

        /// <summary>Method to send remote information to Intellicom.</summary>
        private void SendRemote()
        {
            // Called once a second by the remote-display loop; builds a snapshot of the display,
            // buzzer and LEDs.
            if (this._loggedIn)
            {
                var remoteUpdate = new RemoteUpdate();
                remoteUpdate.LcdDisplay = this.LcdText();
                // The piezo is reported on whenever the event cache holds at least one event.
                remoteUpdate.PiezoStateText = this._server.EventQueue.EventCache.Count == 0 ? "  OFF" : "  ON";
                remoteUpdate.LedStates = new RemoteUpdateLedStates();
                remoteUpdate.LedStates.AlarmText = this.AlarmLed();

                // Earth, power, pre-release and release LEDs are fixed values rather than taken
                // from events.
                remoteUpdate.LedStates.EarthText = "  OFF";
                remoteUpdate.LedStates.PowerText = "  ON";
                remoteUpdate.LedStates.PreReleaseText = "  OFF";
                remoteUpdate.LedStates.ReleaseText = "  OFF";
                remoteUpdate.LedStates.SilenceText = this.SilenceLed();
                remoteUpdate.LedStates.SupervisoryText = this.SupervisoryLed();
                remoteUpdate.LedStates.TroubleText = this.TroubleLed();

                // The update object is serialized to an XmlDocument and sent like any other
                // unforced message.
                var xml = remoteUpdate.XmlSerialize();
                this.Send(xml, true);
            }
        }

        /// <summary>Method to construct the LCD Text.</summary>
        /// <returns>The constructed text.</returns>
        private string LcdText()
        {
            // Long time string in the current culture, placed at column 40 of the display text.
            var timeText = DateTime.Now.ToLongTimeString();

            var text = "    hello";
            // Pads to column 40: the 9-character greeting gets 31 spaces, so the time starts at
            // offset 40.
            text += new string(' ', 40 - text.Length);
            text += timeText;
            // Pads to column 120; this throws if the text already passed 120, which needs a time
            // string longer than 80 characters.
            text += new string(' ', 120 - text.Length);
            text += "last Key Press: " + this._lastKeyPress;
            // The key-press line starts at 120 with a 16-character label, so any key text longer
            // than 24 characters gets no padding and the text runs past 160.
            text += new string(' ', Math.Max(0, 160 - text.Length));
            text += "\r\n";

            return text;
        }

        /// <summary>Method to construct the AlarmLed text.</summary>
        /// <returns>The AlarmLed text.</returns>
        private string AlarmLed()
        {
            // Each LED method locks Sync, so the four scans of the event cache never run at the
            // same time as each other.
            lock (this.Sync)
            {
                var foundAlarmEvent = false;
                var allFlashing = true;
                foreach (var kvp in this._server.EventQueue.EventCache)
                {
                    // Five categories light the alarm LED.
                    if (kvp.Value.Category == (int)EventCategory.FireAlarm ||
                       kvp.Value.Category == (int)EventCategory.MonitoredAlarm ||
                       kvp.Value.Category == (int)EventCategory.PreAlarm ||
                       kvp.Value.Category == (int)EventCategory.SecurityAlarm ||
                       kvp.Value.Category == (int)EventCategory.SupervisoryAlarm)
                    {
                        foundAlarmEvent = true;
                        // allFlashing stays true only while every matching event has the
                        // AckedByIntellicom flag; two fire alarms with one unacked give FLASH,
                        // both acked give ON.
                        if ((kvp.Value.Flags & (ushort)PanelFlash.PanelEvent.EventFlags.AckedByIntellicom) == 0)
                        {
                            allFlashing = false;
                        }
                    }
                }

                if (foundAlarmEvent)
                {
                    return allFlashing ? "  ON" : "  FLASH";
                }

                // With no matching event in the cache the LED is OFF.
                return "  OFF";
            }
        }

        /// <summary>Method to construct the SilenceLed text.</summary>
        /// <returns>The SilenceLed text.</returns>
        private string SilenceLed()
        {
            lock (this.Sync)
            {
                var foundSilenceEvent = false;
                var allFlashing = true;
                foreach (var kvp in this._server.EventQueue.EventCache)
                {
                    // Silence on, silence off and resoundable 24-hour events drive the silence LED
                    // under the same ON/FLASH/OFF rule.
                    if (kvp.Value.Category == (int)EventCategory.SilenceOn ||
                       kvp.Value.Category == (int)EventCategory.SilenceOff ||
                       kvp.Value.Category == (int)EventCategory.Resoundable24Hour)
                    {
                        foundSilenceEvent = true;
                        if ((kvp.Value.Flags & (ushort)PanelFlash.PanelEvent.EventFlags.AckedByIntellicom) == 0)
                        {
                            allFlashing = false;
                        }
                    }
                }

                if (foundSilenceEvent)
                {
                    return allFlashing ? "  ON" : "  FLASH";
                }

                return "  OFF";
            }
        }

        /// <summary>Method to construct the SupervisoryLed text.</summary>
        /// <returns>The SupervisoryLed text.</returns>
        private string SupervisoryLed()
        {
            lock (this.Sync)
            {
                var foundSupervisoryEvent = false;
                var allFlashing = true;
                foreach (var kvp in this._server.EventQueue.EventCache)
                {
                    // Only events in the Security category drive the supervisory LED.
                    if (kvp.Value.Category == (int)EventCategory.Security)
                    {
                        foundSupervisoryEvent = true;
                        if ((kvp.Value.Flags & (ushort)PanelFlash.PanelEvent.EventFlags.AckedByIntellicom) == 0)
                        {
                            allFlashing = false;
                        }
                    }
                }

                if (foundSupervisoryEvent)
                {
                    return allFlashing ? "  ON" : "  FLASH";
                }

                return "  OFF";
            }
        }

        /// <summary>Method to construct the TroubleLed text.</summary>
        /// <returns>The TroubleLed text.</returns>
        private string TroubleLed()
        {
            lock (this.Sync)
            {
                var foundTroubleEvent = false;
                var allFlashing = true;
                foreach (var kvp in this._server.EventQueue.EventCache)
                {
                    // Fire trouble and hardware trouble events drive the trouble LED.
                    if (kvp.Value.Category == (int)EventCategory.FireTrouble ||
                       kvp.Value.Category == (int)EventCategory.HardwareTrouble)
                    {
                        foundTroubleEvent = true;
                        if ((kvp.Value.Flags & (ushort)PanelFlash.PanelEvent.EventFlags.AckedByIntellicom) == 0)
                        {
                            allFlashing = false;
                        }
                    }
                }

                if (foundTroubleEvent)
                {
                    return allFlashing ? "  ON" : "  FLASH";
                }

                return "  OFF";
            }
        }

        /// <inheritdoc/>
        void IConnection.OnRefresh(XmlElement msg)
        {
            if (this._loggedIn)
            {
                // The success reply is sent before the event queue is asked to refresh.
                this.SendCommandResponse(msg, true);
                this._server.EventQueue.Refresh();
            }
        }

        /// <inheritdoc/>
        async void IConnection.OnLogin(XmlElement msg)
        {
            // The credential text is the inner text of an intellicom child when one exists,
            // otherwise the whole message's text.
            var data = msg.SelectSingleNode("intellicom") != null ? msg.SelectSingleNode("intellicom").InnerText : msg?.InnerText;
            // The server maps the credential to a login type and returns the matching user index.
            var loginType = this._server.LookupKey(this, data, out var userIndex);

            // An unsupported key fails the login without consulting the panel side.
            if (loginType == LoginType.NotSupported)
            {
                this._loggedIn = false;
            }
            else
            {
                // Otherwise the panel side accepts or rejects the login for the looked-up type.
                this._loggedIn = this._panelConnection.OnLoginRequest(data, loginType);
            }

            var xmlDoc = new XmlDocument();
            var infoNode = xmlDoc.CreateElement("info");

            xmlDoc.AppendChild(infoNode);

            var msgNode = xmlDoc.CreateElement("msg");
            // The reply is built whether the login succeeded or not.
            msgNode.InnerText = this._loggedIn ? "Login Successful" : "Login Fail";

            infoNode.AppendChild(msgNode);

            if (this._loggedIn)
            {
                var supervisedNode = xmlDoc.CreateElement("supervised");
                // The supervised child appears only on success and says whether the login type was
                // Supervised.
                supervisedNode.InnerText = loginType == LoginType.Supervised ? "yes" : "no";
                infoNode.AppendChild(supervisedNode);
            }

            var pnameNode = xmlDoc.CreateElement("pname");
            pnameNode.InnerText = this._server.PanelConfiguration.GetStruct<SystemOptions>().PanelName;

            infoNode.AppendChild(pnameNode);

            var pserialNode = xmlDoc.CreateElement("pserial");
            pserialNode.InnerText = this._server.PanelConfiguration.GetStruct<EthernetId>().Options.NetBiosName;

            infoNode.AppendChild(pserialNode);

            // The reply is forced so it reaches a client that is not logged in, including after a
            // failure.
            this.Send(xmlDoc, true, true);
            // The supervised registration below runs 200 ms after the reply is handed to the
            // transport.
            await Task.Delay(TimeSpan.FromMilliseconds(200));

            // Locking the PanelConfiguration object serializes this with other code that locks
            // that object; registration depends on loginType alone, not on _loggedIn.
            lock (this._server.PanelConfiguration)
            {
                if (loginType == LoginType.Supervised)
                {
                    this._server.AddKey(userIndex, this);
                    // A PC connect event carrying the user index is queued after the key is
                    // registered.
                    this._server.EventQueue.SendPcConnectEvent(false, false, userIndex);
                }
            }
        }

        /// <inheritdoc/>
        void IConnection.OnLogout(XmlElement msg)
        {
            // The session stays logged in only when the panel side refuses the logout.
            this._loggedIn = !this._panelConnection.OnLogoutRequest();
        }

        /// <inheritdoc/>
        void IConnection.OnRemote(XmlElement doc, bool start)
        {
            if (start)
            {
                // The remote-display loop runs on a pool task, handed together with the exit
                // callback to TaskExceptionLogger.WithLoggingAndStop.
                TaskExceptionLogger.WithLoggingAndStop(Task.Run(
                    async () =>
                    {
                        // The source is created inside the task, so a stop arriving before the
                        // task runs finds no source and does nothing, and a second start replaces
                        // the field.
                        this._remoteSource = new CancellationTokenSource();

                        while (!this._remoteSource.IsCancellationRequested)
                        {
                            try
                            {
                                this.SendRemote();
                                // Cancellation makes this Delay throw; the exception is swallowed
                                // and the loop condition then ends the loop.
                                await Task.Delay(TimeSpan.FromMilliseconds(1000), this._remoteSource.Token);
                            }
                            catch (TaskCanceledException)
                            {
                            }
                        }

                        this._remoteConnection = null;
                        // The last key press is cleared when the display loop ends, so the next
                        // session's LCD starts without it.
                        this._lastKeyPress = string.Empty;
                        this._remoteSource.Dispose();
                        this._remoteSource = null;
                    }),
                this._exiter);
            }
            else
            {
                // Stopping only cancels; the loop's own cleanup disposes the source.
                this._remoteSource?.Cancel();
            }
        }

        /// <inheritdoc/>
        void IConnection.OnVersion(XmlElement msg)
        {
            if (this._loggedIn)
            {
                var tidElement = msg?.GetElementsByTagName("tid");
                if (tidElement != null)
                {
                    // Unlike SendCommandResponse, a missing tid leaves Item(0) null and reading
                    // InnerText throws.
                    var tid = int.Parse(tidElement.Item(0).InnerText, provider: CultureInfo.InvariantCulture);
                    var xmlDoc = new XmlDocument();
                    var versionNode = xmlDoc.CreateElement("version");

                    xmlDoc.AppendChild(versionNode);
                    var tidNode = xmlDoc.CreateElement("tid");

                    versionNode.AppendChild(tidNode);
                    tidNode.InnerText = tid.ToString(provider: CultureInfo.InvariantCulture);

                    var productTypeText = this._server.PanelConfiguration.GetStruct<SoftwareAndVersion>().ApplicationName;
                    // The product type keeps only the first word of the application name: Alpha
                    // Panel becomes Alpha, and a single word is kept whole.
                    var index = productTypeText.IndexOf(' ');
                    if (index >= 0)
                    {
                        productTypeText = productTypeText.Substring(0, index);
                    }

                    var ptypeNode = xmlDoc.CreateElement("ptype");
                    versionNode.AppendChild(ptypeNode);
                    ptypeNode.InnerText = productTypeText;

                    var versionIdNode = xmlDoc.CreateElement("versionid");
                    versionNode.AppendChild(versionIdNode);
                    // versionid is the panel revision with a leading v removed.
                    versionIdNode.InnerText = this.GetAppMajorMinorVersion();

                    this.Send(xmlDoc, true);
                }
            }
        }

        /// <inheritdoc/>
        void IConnection.OnDBVersion(XmlElement msg)
        {
            if (this._loggedIn)
            {
                var tidElement = msg?.GetElementsByTagName("tid");
                if (tidElement != null)
                {
                    var tid = int.Parse(tidElement.Item(0).InnerText, provider: CultureInfo.InvariantCulture);
                    var xmlDoc = new XmlDocument();

                    var versionNode = xmlDoc.CreateElement("dbversion");
                    xmlDoc.AppendChild(versionNode);

                    var tidNode = xmlDoc.CreateElement("tid");
                    versionNode.AppendChild(tidNode);
                    tidNode.InnerText = tid.ToString(provider: CultureInfo.InvariantCulture);

                    var databaseNode = xmlDoc.CreateElement("value");
                    versionNode.AppendChild(databaseNode);
                    // The reply's value is the configured database version number.
                    databaseNode.InnerText = this._server.PanelConfiguration.GetStruct<SystemOptions>().DatabaseVersion.ToString();

                    this.Send(xmlDoc, true);
                }
            }
        }

        /// <inheritdoc/>
        void IConnection.OnPanelStatus(XmlElement msg)
        {
            if (this._loggedIn)
            {
                var tidElement = msg?.GetElementsByTagName("tid");
                if (tidElement != null)
                {
                    var tid = int.Parse(tidElement.Item(0).InnerText, provider: CultureInfo.InvariantCulture);

                    var xmlDoc = new XmlDocument();
                    var panelStatusNode = xmlDoc.CreateElement("panelstatus");
                    xmlDoc.AppendChild(panelStatusNode);

                    var tidNode = xmlDoc.CreateElement("tid");
                    panelStatusNode.AppendChild(tidNode);

                    tidNode.InnerText = tid.ToString(provider: CultureInfo.InvariantCulture);

                    var pnameNode = xmlDoc.CreateElement("pname");
                    panelStatusNode.AppendChild(pnameNode);

                    pnameNode.InnerText = this._server.PanelConfiguration.GetStruct<SystemOptions>().PanelName;

                    var pserialNode = xmlDoc.CreateElement("pserial");
                    panelStatusNode.AppendChild(pserialNode);

                    pserialNode.InnerText = this._server.PanelConfiguration.GetStruct<EthernetId>().Options.NetBiosName;

                    var versionIdNode = xmlDoc.CreateElement("versionid");
                    panelStatusNode.AppendChild(versionIdNode);

                    // This versionid is a fixed literal rather than the revision OnVersion
                    // reports.
                    versionIdNode.InnerText = "1.3.4";

                    var databaseVersionNode = xmlDoc.CreateElement("databaseVersion");
                    panelStatusNode.AppendChild(databaseVersionNode);

                    databaseVersionNode.InnerText = this._server.PanelConfiguration.GetStruct<SystemOptions>().DatabaseVersion.ToString(provider: CultureInfo.InvariantCulture);

                    var lastEventSequenceNode = xmlDoc.CreateElement("lastEventSequence");
                    panelStatusNode.AppendChild(lastEventSequenceNode);

                    // EventCount starts at 1 and nothing in this class assigns it, so this field
                    // reports 1.
                    lastEventSequenceNode.InnerText = this.EventCount.ToString(provider: CultureInfo.InvariantCulture);

                    this.Send(xmlDoc, true);
                }
            }
        }

        /// <inheritdoc/>
        void IConnection.OnIntellicomStatus(XmlElement msg)
        {
        }

        /// <summary>
        /// Last key text received, shown on the LCD's key-press line and cleared when the
        /// remote-display loop ends.
        /// </summary>
        private string _lastKeyPress = string.Empty;

        /// <inheritdoc/>
        void IConnection.OnKeyPress(XmlElement msg)
        {
            if (this._loggedIn)
            {
                // The whole inner text of the key-press message is stored as is.
                var key = msg?.InnerText;
                this._lastKeyPress = key;
            }
        }

        /// <inheritdoc/>
        void IConnection.OnTftpHeader(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.OnTftpRead(XmlElement msg)
        {
            if (this._loggedIn)
            {
                // Read, write, data, abort and done requests reach the TFTP helper only after
                // login.
                this._tftpOverTcp.OnTftpRead(msg);
            }
        }

        /// <inheritdoc/>
        void IConnection.OnTftpWrite(XmlElement msg)
        {
            if (this._loggedIn)
            {
                this._tftpOverTcp.OnTftpWrite(msg);
            }
        }

        /// <inheritdoc/>
        void IConnection.OnTftpData(XmlElement msg)
        {
            if (this._loggedIn)
            {
                // false marks plain data messages; OnTftpAckedData passes true for the acked-data
                // variant.
                this._tftpOverTcp.OnTftpData(msg, false);
            }
        }

        /// <inheritdoc/>
        void IConnection.OnTftpAckedData(XmlElement msg)
        {
            if (this._loggedIn)
            {
                this._tftpOverTcp.OnTftpData(msg, true);
            }
        }

        /// <inheritdoc/>
        void IConnection.OnTftpDataAck(XmlElement msg)
        {
            // Data acknowledgements reach the TFTP helper whether or not the session is logged in.
            this._tftpOverTcp.OnDataAcked(msg);
        }

        /// <inheritdoc/>
        void IConnection.OnTftpAbort(XmlElement msg)
        {
            if (this._loggedIn)
            {
                this._tftpOverTcp.OnTftpAbort(msg);
            }
        }

        /// <inheritdoc/>
        void IConnection.OnTftpDone(XmlElement msg)
        {
            if (this._loggedIn)
            {
                this._tftpOverTcp.OnTftpDone(msg);
            }
        }

        /// <inheritdoc/>
        void IConnection.OnEncrypted(XmlElement msg)
        {
            if (this.Encrypted)
            {
                // The data child's text is decrypted into an element that replaces the received
                // one.
                msg = this._encryptionEngine.Decrypt(msg["data"].InnerText);
            }

            // Encrypted messages are dropped while no engine exists; a decrypted element goes back
            // through the dispatcher.
            if (this.Encrypted && msg != null)
            {
                this._dispatcher.Dispatch(msg);
            }
        }

        /// <inheritdoc/>
        void IConnection.OnEncrypt(XmlElement msg)
        {
            // Creates the engine unless one exists, so a repeated request keeps the current keys.
            this.Encrypted = true;

            var xmlDoc = new XmlDocument();
            var encryptNode = xmlDoc.CreateElement("encrypt");
            xmlDoc.AppendChild(encryptNode);
            encryptNode.InnerText = msg.InnerText;
            // The echo is sent plaintext and forced, so it goes out even before login.
            this.Send(xmlDoc, false, true);
        }

        /// <inheritdoc/>
        void IConnection.OnKeyChange(XmlElement msg)
        {
            // A key change needs an active engine and a hex key of two characters per byte, so a
            // key of N bytes must arrive as 2N characters.
            if (this.Encrypted && msg.InnerText.Length == EncryptionEngine.EncryptionKeySize * 2)
            {
                var inKeys = new byte[EncryptionEngine.EncryptionKeySize];
                // A fresh random outgoing key of the engine's key size is generated for each
                // change.
                var rngCsp = RandomNumberGenerator.Create();
                rngCsp.GetBytes(inKeys);

                var xmlDoc = new XmlDocument();
                var keyNode = xmlDoc.CreateElement("key");
                xmlDoc.AppendChild(keyNode);

                // BitConverter gives dash-separated pairs; removing the dashes yields plain
                // uppercase hex, so bytes 0xAB and 0x01 become AB01.
                keyNode.InnerText = BitConverter.ToString(inKeys).Replace("-", string.Empty);
                // The new key is sent before OutgoingKey changes, so it is encrypted under the
                // previous outgoing key.
                this.Send(xmlDoc, true);

                this._encryptionEngine.OutgoingKey = inKeys;
                // The incoming key is decoded two hex characters at a time from even offsets, so
                // 0A1B becomes bytes 0x0A and 0x1B.
                this._encryptionEngine.IncomingKey = Enumerable
                    .Range(0, msg.InnerText.Length)
                    .Where(x => x % 2 == 0)
                    .Select(x => Convert.ToByte(msg.InnerText.Substring(x, 2), 16))
                    .ToArray();
            }
        }

        /// <inheritdoc/>
        void IConnection.OnCSAck(XmlElement msg)
        {
        }

        /// <inheritdoc/>
        void IConnection.OnDebugData(XmlElement msg)
        {
        }

        /// <summary>Method to get the revision after the V 1.0 etc prefix.</summary>
        /// <returns>The revision string.</returns>
        private string GetAppMajorMinorVersion()
        {
            var revision = this._server.PanelRevision;
            // Only a lowercase v is removed, and only when more text follows: v1.2 becomes 1.2,
            // while v and V1.2 are returned unchanged.
            if (revision.Length > 1 && revision[0] == 'v')
            {
                revision = revision.Substring(1);
            }

            return revision;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // Dispose releases the sources, dispatcher and TFTP helper but not the transport,
            // which Stop tears down, so Stop is expected first.
            this._remoteSource?.Dispose();
            this._remoteSource = null;

            this._runningSource?.Dispose();
            this._runningSource = null;

            this._dispatcher.Dispose();
            this._tftpOverTcp.Dispose();
        }
    }
}
