/*
 * Runs one client-side XML session with a panel over a transport, either TCP to an endpoint or one
 * built by a factory the caller passes in. Start waits the retry period and connects. Transport
 * events then drive the handshake: an optional encrypt request, the login, and later periodic key
 * changes. Outgoing messages are built as XmlDocuments and handed to Send, which works on a
 * background task: it may encrypt the message, takes a semaphore so only one write runs at a time,
 * and spaces writes apart. Incoming bytes go to a Dispatcher, which calls the IConnection handlers
 * lower down; these update login, encryption and serial state and forward results to the
 * IClientPanelConnection and to any active database loader. When HeartbeatCheck is called, it
 * drops a connected session that received no data since the previous check and reconnects one that
 * is not connected.
 */
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Fenrevel.Core.App;
using Fenrevel.Panels.Configuration;
using static Fenrevel.Panels.Common.Net.UdpConnectionManager;

namespace Fenrevel.Panels.Common;

public sealed class ClientConnection : IConnection, IDisposable
{
	/// <summary>
	/// Highest zone number handled in zone masks: ((1500 - 1) / 8) + 1 = 188 bytes, the same length
	/// OnSmokeMask requires.
	/// </summary>
	private const int MaxPanelZones = 1500;

	/// <summary>
	/// Local-time formats for the heartbeat's date and time elements; DateTimeFormat below is used
	/// for the UTC timestamp.
	/// </summary>
	private const string DateFormat = "MM/dd/yyyy";
	private const string MilitaryTimeFormat = "HH:mm:ss";
	private const string DateTimeFormat = "yyyy/MM/dd HH:mm:ss";

	/// <summary>
	/// Milliseconds each XmlDocument send keeps holding the send lock after writing, so two queued
	/// messages go out at least 500 ms apart.
	/// </summary>
	private const int InterCommandDelay = 500;
	/// <summary>
	/// Milliseconds HeartbeatCheck waits after an encrypt request before it turns encryption off
	/// and logs in without it.
	/// </summary>
	private const int EncryptWait = 4000;
	private const int MaxZonesInPacket = 80;

	private readonly IApplicationExit _exiter;
	private readonly IClientPanelConnection? _connectionInterface;
	private readonly Func<CancellationToken, ITransport> _createTransportFunction;
	private readonly string _remoteUser;
	private readonly string _remotePassword;
	/// <summary>
	/// SendNewKey sends a fresh outgoing key once _keyExchangeTimer reaches this hour; the timer
	/// restarts after each key.
	/// </summary>
	private readonly TimeSpan _keyExchangePeriod = TimeSpan.FromHours(1);
	/// <summary>
	/// Running only between SendEncrypt and the next SendLogin, so HeartbeatCheck can tell that an
	/// encrypt request is still unanswered.
	/// </summary>
	private readonly Stopwatch _encryptionTimer = new();
	private readonly Stopwatch _keyExchangeTimer = new();

	/// <summary>
	/// _sendLock lets only one write run at a time; _disposeSem keeps HeartbeatCheck and Dispose
	/// apart; _stopSem makes pending sends wait while Stop tears the transport down. Dispose sets
	/// each to null, and the ?. calls then skip them.
	/// </summary>
	private SemaphoreSlim? _sendLock = new(1, 1);
	private SemaphoreSlim? _disposeSem = new(1);
	private SemaphoreSlim? _stopSem = new(1);

	/// <summary>
	/// One monitor shared by every instance, created under _cmlock by the first constructor;
	/// FinishTransportSetup adds this connection to it and Dispose removes it.
	/// </summary>
	private static ConnectionManager? _monitor;
	/// <summary>
	/// Set while a load or save runs; the LoadDb, LoadSensitivity and SaveDb methods poll until it
	/// is null, and the TFTP handlers forward to it.
	/// </summary>
	private IDatabaseLoader? _databaseLoader;
	private EncryptionEngine? _encryptionEngine;
	private ITransport? _transport;
	private DebugXmlParser? _debugParser;
	/// <summary>
	/// Compared with &lt; and &lt;= in several places, so the code depends on the declared order of
	/// ConnectionState values.
	/// </summary>
	private ConnectionState _state;
	private CancellationToken _transportToken;

	private XmlParser _xmlParser;
	private Dispatcher _dispatcher;

	/// <summary>
	/// Lets the first Start connect straight from Disconnected; later calls pass through Waiting
	/// first.
	/// </summary>
	private bool _first = true;
	/// <summary>
	/// Counter used by Disconnected so that only the first of overlapping calls runs the teardown.
	/// </summary>
	private int _inDisconnected;

	private bool _badRemoteUser;
	private ILogging _logging = new NoLogging();
	/// <summary>
	/// Set by incoming data while connected and by a successful login; HeartbeatCheck clears it,
	/// and if it is still clear at the next check the session is dropped.
	/// </summary>
	private bool _receivedHeartbeat = false;
	private bool _inRemote = false;
	private string? _password;
	private TimeSpan _heartbeatTimeout = TimeSpan.FromSeconds(20);
	private string? _panelName;
	private bool _needsAck;

	/// <summary>
	/// Armed by SendLogin so the first data received after login sends a new key at once instead of
	/// waiting the hour.
	/// </summary>
	private bool _firstKey = false;

	/// <summary>
	/// True only for the factory constructor; it turns off the encrypt request and the key
	/// exchange.
	/// </summary>
	private bool _fromIntellicomService;

	/// <summary>
	/// Heartbeats are sent only by connections built on an endpoint.
	/// </summary>
	private bool _sendHeartbeats;

	private System.Threading.Timer? _heartbeatTimer;

	public ProbeState ProbeState { get; private set; } = ProbeState.Nonexistant;

	/// <summary>
	/// Endpoint connection without encryption; passes everything on to the constructor below with
	/// encrypted set to false.
	/// </summary>
	public ClientConnection(IClientPanelConnection connectionInterface, IApplicationExit exiter, IPEndPoint endPoint, string remoteUser, string remotePassword, string password, string? configPath, bool needsAck = false)
		: this(connectionInterface, exiter, endPoint, remoteUser, remotePassword, password, configPath, encrypted: false, needsAck)
	{
	}

	public ClientConnection(IClientPanelConnection connectionInterface, IApplicationExit exiter, IPEndPoint endPoint, string remoteUser, string remotePassword, string password, string? configPath, bool encrypted, bool needsAck = false)
	{
		// The lock keeps two constructors running at the same time from each creating a monitor.
		lock (_cmlock)
		{
			if (_monitor == null)
			{
				// for now, there's only one udp connection and no special need
				// to set it up ahead of time (from a priority perspective)
				// so do it here in the first constructed connection.
				// (using null CancellationToken because we don't intend to ever cancel it)
				_monitor = new(exiter, CancellationToken.None);
			}
		}


		_xmlParser = new();
		_dispatcher = new(this, exiter);
		_remoteUser = remoteUser;
		_remotePassword = remotePassword;
		// Must come after _remoteUser and _remotePassword are assigned, because the Encrypted
		// setter builds the engine from them.
		Encrypted = encrypted;
		_exiter = exiter;
		_connectionInterface = connectionInterface;

		EndPoint = endPoint;
		Password = password;
		ConfigPath = configPath;

		_encryptionTimer.Stop();
		_needsAck = needsAck;
		// The lambda reads the EndPoint property each time it runs, so if EndPoint changes before
		// a reconnect, the next TCP transport goes to the new address.
		_createTransportFunction = (cancellationToken) =>
		{
			var theTCPTransport = new TcpTransport(EndPoint, cancellationToken);
			FinishTransportSetup(theTCPTransport);

			return theTCPTransport;
		};
		_fromIntellicomService = false;
		_sendHeartbeats = true;
	}

	/// <summary>
	/// Connection over a caller-supplied transport: no remote credentials, no encryption, no
	/// heartbeats; EndPoint is set but this factory never reads it.
	/// </summary>
	public ClientConnection(IClientPanelConnection connectionInterface, IApplicationExit exiter, string password, Func<CancellationToken, ITransport> createTransportFunction)
	{
		lock (_cmlock)
		{
			if (_monitor == null)
			{
				// for now, there's only one udp connection and no special need
				// to set it up ahead of time (from a priority perspective)
				// so do it here in the first constructed connection.
				// (using null CancellationToken because we don't intend to ever cancel it)
				_monitor = new(exiter, CancellationToken.None);
			}
		}


		_xmlParser = new();
		_dispatcher = new(this, exiter);
		_remoteUser = String.Empty;
		_remotePassword = String.Empty;
		Encrypted = false;
		_exiter = exiter;
		_connectionInterface = connectionInterface;

		EndPoint = new System.Net.IPEndPoint(0, 0);
		Password = password;
		ConfigPath = null;

		_encryptionTimer.Stop();
		// Wraps the caller's factory so every transport it returns still gets this connection's
		// handlers, debug parser and monitor registration.
		_createTransportFunction = (cancellationToken) =>
		{
			var theTransport = createTransportFunction(cancellationToken);
			FinishTransportSetup(theTransport);

			return theTransport;
		};

		_fromIntellicomService = true;
		_sendHeartbeats = false;
	}

	public string? ConfigPath { get; }

	public string? PanelName { get => _panelName; }

	public static readonly int DefaultPort = 32000;
	public static readonly int RetryPeriod = 15;

	public bool IsRemoteConnected { get => _inRemote; }

	public bool IsConnected { get => _state == ConnectionState.Connected; }

	public IApplicationExit Exiter { get => _exiter; }
	public bool LoggedIn { get; private set; }
	public bool IntellicomConnection { get; set; }
	public int Index { get; set; }

	public string? SerialNumber { get; set; }

	public IDebug? DebugCommands { get; private set; }

	public Action<bool>? OnRemoteUserError { get; set; }
	public IPEndPoint EndPoint { get; set; }
	/// <summary>
	/// The setter passes the new logger on to the parser and the dispatcher, so all three log to
	/// the same place.
	/// </summary>
	public ILogging Logging { get => _logging; set { _logging = value; _xmlParser.Logging = _logging; _dispatcher.Logging = _logging; } }

	/// <summary>
	/// OnRemoteUserError fires only when the value actually changes, not on every assignment.
	/// </summary>
	public bool BadRemoteUser
	{
		get => _badRemoteUser;
		set
		{
			if (value != _badRemoteUser)
			{
				_badRemoteUser = value;
				OnRemoteUserError?.Invoke(_badRemoteUser);
			}
		}
	}

	/// <summary>
	/// Encrypted is true exactly when an engine exists. Setting it to true creates an engine only
	/// if there is none, so existing keys are kept; setting it to false disposes the engine.
	/// </summary>
	public bool Encrypted
	{
		get => _encryptionEngine != null;
		private set
		{
			if (value)
			{
				if (_encryptionEngine == null)
				{
					_encryptionEngine = new(_remoteUser, _remotePassword);
				}
			}
			else
			{
				_encryptionEngine?.Dispose();
				_encryptionEngine = null;
			}
		}
	}

	/// <summary>
	/// Setting a password moves any state at or past InvalidLogin back to Waiting, so a new login
	/// attempt can follow.
	/// </summary>
	public string? Password
	{
		get => _password;
		set
		{
			_password = value;
			if (_state >= ConnectionState.InvalidLogin)
			{
				_state = ConnectionState.Waiting;
			}
		}
	}

	public string NonSimulatorSerialNumber
	{
		// Replaces the third character when it is 'X' and the serial is longer than three
		// characters: "12X456" becomes "12A456". Any other value, null included, is returned as it
		// is.
		get => SerialNumber is { Length: > 3 } and [_, _, 'X', ..] ? $"{SerialNumber[..2]}A{SerialNumber[3..]}" : SerialNumber!;
	}

	/// <summary>
	/// Every assignment notifies the interface, even when the value is unchanged. Delay keeps a
	/// Refused or Inaccessible probe result and resets any other to Nonexistant. Connected needs a
	/// transport to have been set up already, because it clears _debugParser.
	/// </summary>
	public ConnectionState State
	{
		get => _state;
		set
		{
			_state = value;
			switch (_state)
			{
				case ConnectionState.Delay:
					if (ProbeState != ProbeState.Inaccessible && ProbeState != ProbeState.Refused)
					{
						ProbeState = ProbeState.Nonexistant;
					}
					break;

				case ConnectionState.Connected:
					_debugParser!.Clear();
					ProbeState = ProbeState.Established;
					break;

				case ConnectionState.SocketRefused:
					ProbeState = ProbeState.Refused;
					break;
			}
			_connectionInterface?.OnConnectionState(this, _state);
		}
	}

	/// <summary>
	/// The timer is disposed first so no heartbeat send starts during teardown. Taking _disposeSem
	/// before setting it to null makes Dispose wait for any running HeartbeatCheck, and a later
	/// HeartbeatCheck then finds null and returns.
	/// </summary>
	public void Dispose()
	{
		_heartbeatTimer?.Dispose();
		_heartbeatTimer = null;

		var s = _disposeSem;
		_disposeSem?.Wait();
		_disposeSem = null;
		s?.Release();
		s?.Dispose();

		_monitor?.Remove(this);

		_transport?.Dispose();
		_transport = null;

		_sendLock?.Dispose();
		_sendLock = null;

		_stopSem?.Dispose();
		_stopSem = null;
	}


	/// <summary>
	/// Stores the token that later reconnects and sends use. It waits RetryPeriod seconds before
	/// the first connect, and if cancelled during that wait it returns without connecting or
	/// starting heartbeats. The timer first fires after 20 s and then every 20 s.
	/// </summary>
	public async Task Start(CancellationToken token)
	{
		_transportToken = token;

		State = ConnectionState.Disconnected;
		ProbeState = ProbeState.Nonexistant;

		// WaitRetryPeriod swallows the cancellation, which is why the token is checked right after
		// it.
		await WaitRetryPeriod(token).ConfigureAwait(false);
		if (token.IsCancellationRequested)
		{
			// let's stop NOW!
			return;
		}

		if (!_first)
		{
			State = ConnectionState.Waiting;
		}
		_first = false;
		Reconnect();

		if (_sendHeartbeats)
		{
			_heartbeatTimer = new(new TimerCallback((t) =>
				{
					SendHeartbeat();
				}),
				null,
				(int)_heartbeatTimeout.TotalMilliseconds,
				(int)_heartbeatTimeout.TotalMilliseconds);
		}
	}

	/// <summary>
	/// Holds _stopSem during teardown, so a send queued meanwhile waits, then finds _transport null
	/// and drops its message.
	/// </summary>
	public void Stop()
	{
		_stopSem?.Wait();

		_heartbeatTimer?.Dispose();
		_heartbeatTimer = null;

		_transport?.Stop();
		_transport?.Dispose();
		_transport = null;

		_stopSem?.Release();
	}

	private static async Task WaitRetryPeriod(CancellationToken token)
	{
		try
		{
			// 15 * 1000 = 15000 ms.
			await Task.Delay(RetryPeriod * 1000, token).ConfigureAwait(false);
		}
		catch (TaskCanceledException)
		{
			// obviously NBD
		}
	}

	private void Reconnect()
	{
		// A transport still open (its connect or login not answered) is closed first; its
		// handlers are taken off so that its close does not end the new one.
		if (_transport is { } old)
		{
			old.Disconnected -= Disconnected;
			old.ConnectionRefused -= ConnectionRefused;
			old.Stop();
			old.Dispose();
		}
		// The factory attaches this connection's handlers to the new transport; the transport is
		// started, and then the dispatcher is given its remote name.
		_transport = _createTransportFunction(_transportToken);
		_transport.Start();
		_dispatcher.RemoteName = _transport.RemoteName;
	}

	/// <summary>
	/// The transport's connect event starts the handshake: an encrypt request, or a direct login
	/// when encryption does not apply.
	/// </summary>
	private void Connected(object? sender, TcpConnectedEventArgs e)
	{
		SendEncrypt();
	}

	/// <summary>
	/// The first caller moves the count from 0 to 1 and runs the teardown on a task; a concurrent
	/// caller sees a higher count, undoes its increment and returns. The task lowers the count when
	/// it finishes, so a later disconnect runs the teardown again.
	/// </summary>
	private void Disconnected(object? sender, TcpDisconnectedEventArgs e)
	{
		// we shouldn't even be here but there's a known case where we can be, so...
		if (Interlocked.Increment(ref _inDisconnected) == 1)
		{
			_ = TaskExceptionLogger.WithLoggingAndStop(Task.Run(async () =>
			{
				try
				{
					// no response... don't trust Tcp!
					State = ConnectionState.Delay;

					// Passing through Delay first applies its ProbeState rule and reports both
					// states to the interface before the retry.
					State = ConnectionState.RetryingConnection;
					LoggedIn = false;

					_transport?.Stop();
					_transport?.Dispose();
					_transport = null;
				}
				finally
				{
					Interlocked.Decrement(ref _inDisconnected);
				}
			}), _exiter).ConfigureAwait(false);
		}
		else
		{
			Interlocked.Decrement(ref _inDisconnected);
		}
	}

	private void ConnectionRefused(object? sender, TcpDisconnectedEventArgs e)
	{
		// SocketRefused is set before the teardown so ProbeState becomes Refused, which the Delay
		// step in Disconnected then keeps.
		State = ConnectionState.SocketRefused;

		Disconnected(sender, e);
	}


	/// <summary>
	/// If Dispose set _disposeSem to null while this call was waiting, the call returns and there
	/// is nothing left to release. In the connected branch the semaphore is released in place; in
	/// the other branch it is released only after the reconnect task finishes, so the next check
	/// waits for that task.
	/// </summary>
	public void HeartbeatCheck()
	{
		_disposeSem?.Wait();
		if (_disposeSem is null)
		{
			// someone (who?) called Dispose;
			return;
		}
		if (State == ConnectionState.Connected)
		{
			// An encrypt request unanswered for 4000 ms or more leads to a login without
			// encryption.
			if (_encryptionTimer.IsRunning && _encryptionTimer.ElapsedMilliseconds >= EncryptWait)
			{
				Encrypted = false;
				SendLogin();
			}

			if (!_receivedHeartbeat)
			{
				Disconnected(this, null!);
			}

			// Cleared after the check, so the next call drops the session unless data arrives in
			// the meantime.
			_receivedHeartbeat = false;
			_disposeSem?.Release();
		}
		else
		{
			_ = TaskExceptionLogger.WithLoggingAndStop(Task.Run(async () =>
			{
				try
				{
					if (!_transportToken.IsCancellationRequested)
					{
						Reconnect();
					}
				}
				finally
				{
					_disposeSem?.Release();
				}
			}), _exiter).ConfigureAwait(false);
		}
	}

	private void DataReceived(object? sender, TcpDataReceivedEventArgs e)
	{
		// Data arriving before the login has been sent moves the state up to SentLogin.
		if (State < ConnectionState.SentLogin)
		{
			State = ConnectionState.SentLogin;
		}

		_dispatcher.Add(e.Data);

		if (State == ConnectionState.Connected)
		{
			_receivedHeartbeat = true;

			// _firstKey is true only for the first data after SendLogin, so that data forces an
			// immediate key; after that the hourly timer decides.
			SendNewKey(_firstKey);
			_firstKey = false;
		}

	}

	/// <summary>
	/// Runs only on encrypted endpoint connections. It makes EncryptionKeySize random bytes and
	/// hex-encodes them: BitConverter gives "0A-FF", and removing the dashes leaves "0AFF", two
	/// characters per byte, the form OnKeyChange reads back.
	/// </summary>
	private void SendNewKey(bool now)
	{
		if (Encrypted && !IntellicomConnection && !_fromIntellicomService)
		{
			if (now || _keyExchangeTimer.ElapsedMilliseconds >= _keyExchangePeriod.TotalMilliseconds)
			{
				var key = new byte[EncryptionEngine.EncryptionKeySize];
				RandomNumberGenerator.Create().GetBytes(key);

				XmlDocument key_msg = new();
				XmlElement key_data = key_msg.CreateElement("key");
				key_msg.AppendChild(key_data);
				key_data.InnerText = System.BitConverter.ToString(key).Replace("-", string.Empty);

				// Encrypted here, under the old key, as Send encrypts later on another thread.
				Send(_encryptionEngine!.Encrypt(key_msg.OuterXml)!, encrypt: false);
				// The new key is set only after the message has been encrypted, so the message
				// itself goes out under the key the peer still holds.
				_encryptionEngine!.OutgoingKey = key;
				_keyExchangeTimer.Restart();
			}
		}
	}

	/// <summary>
	/// Starts the 4000 ms wait that HeartbeatCheck checks. The request goes out without encryption,
	/// and the peer's answer reaches OnEncrypt, which logs in.
	/// </summary>
	private void SendEncrypt()
	{
		if (Encrypted && !IntellicomConnection && !_fromIntellicomService)
		{
			_encryptionTimer.Restart();
			XmlDocument encrypt_msg = new();
			XmlElement encrypt_data = encrypt_msg.CreateElement("encrypt");
			encrypt_msg.AppendChild(encrypt_data);
			encrypt_data.InnerText = "xml";
			Send(encrypt_msg, false);
		}
		else
		{
			SendLogin();
		}
	}

	/// <summary>
	/// Resetting the timer ends the encrypt fallback. Remote mode is cleared and _firstKey is armed
	/// for the next data. Send writes this login to the log with the password replaced by
	/// asterisks.
	/// </summary>
	private void SendLogin()
	{
		_encryptionTimer.Reset();
		_inRemote = false;
		_firstKey = true;

		XmlDocument login_msg = new();
		XmlElement login_data = login_msg.CreateElement("loginext");
		login_msg.AppendChild(login_data);
		// With IntellicomConnection set, the password goes inside a nested intellicom element, and
		// two requests, sia and cloudsupv, follow without encryption.
		if (IntellicomConnection)
		{
			XmlElement logintype_data = login_msg.CreateElement("intellicom");
			login_data.AppendChild(logintype_data);
			logintype_data.InnerText = Password!;
		}
		else
		{
			login_data.InnerText = Password!;
		}

		Send(login_msg);

		if (IntellicomConnection)
		{ // and ask for SIA as we login
			XmlDocument sia_msg = new();
			XmlElement sia_data = sia_msg.CreateElement("sia");
			sia_msg.AppendChild(sia_data);
			sia_data.InnerText = "true";
			Send(sia_msg, false);

			sia_msg = new();
			XmlElement subv_data = sia_msg.CreateElement("cloudsupv");
			sia_msg.AppendChild(subv_data);
			subv_data.InnerText = "true";
			Send(sia_msg, false);
		}
	}

	public void SendLogout()
	{
		XmlDocument logout_msg = new();
		XmlElement logout_data = logout_msg.CreateElement("logout");
		logout_data.InnerText = "hi";
		logout_msg.AppendChild(logout_data);

		Send(logout_msg);
	}

	/// <summary>
	/// Carries a fixed pname and pserial, the local date and time, and a second time element
	/// holding the UTC date and time.
	/// </summary>
	private void SendHeartbeat()
	{
		XmlDocument heartbeat_msg = new();
		XmlElement heartbeat_data = heartbeat_msg.CreateElement("heartbeat");
		heartbeat_msg.AppendChild(heartbeat_data);
		XmlElement pname = heartbeat_msg.CreateElement("pname");
		pname.InnerText = "RennoVexClient";
		heartbeat_data.AppendChild(pname);
		XmlElement pserial = heartbeat_msg.CreateElement("pserial");
		pserial.InnerText = "PNC10000000001";
		heartbeat_data.AppendChild(pserial);

		DateTime now = DateTime.Now;
		DateTime nowUtc = DateTime.UtcNow;
		string nowDate = now.ToString(DateFormat);
		string nowTime = now.ToString(MilitaryTimeFormat);
		string nowDateTime = nowUtc.ToString(DateTimeFormat);
		XmlElement date = heartbeat_msg.CreateElement("date");
		date.InnerText = nowDate;
		heartbeat_data.AppendChild(date);
		XmlElement time = heartbeat_msg.CreateElement("time");
		time.InnerText = nowTime;
		heartbeat_data.AppendChild(time);
		XmlElement dateTime = heartbeat_msg.CreateElement("time");
		dateTime.InnerText = nowDateTime;
		heartbeat_data.AppendChild(dateTime);

		Send(heartbeat_msg);
	}

	public void EraseDb() => DatabaseLoaderConfig.EraseDb(this);
	public bool HasDb() => DatabaseLoaderConfig.HasDb(this);

	public string? DbVersion() => DatabaseLoaderConfig.DbVersion(this);

	/// <summary>
	/// Polls every 100 ms until no other loader is active, then installs its own loader so the TFTP
	/// handlers reach it. The finally block clears the field even if Get throws or is cancelled.
	/// </summary>
	public async Task<PanelConfiguration?> LoadDb(string user, string password, bool withFile, CancellationToken token)
	{
		while (!token.IsCancellationRequested && _databaseLoader != null)
		{
			await Task.Delay(100);   // wait for whoever is doing it...
		}
		if (token.IsCancellationRequested)
		{
			return null;
		}

		var l = new DatabaseLoaderConfig(this, user, password, _needsAck);
		_databaseLoader = l;
		try
		{
			var p = await l.Get(withFile, token);
			return p;
		}
		finally
		{
			_databaseLoader = null;
		}
	}
	/// <summary>
	/// Same turn-taking as the overload above, but hands Get a base file and returns the raw bytes.
	/// </summary>
	public async Task<byte[]?> LoadDb(string user, string password, string baseFile, CancellationToken token)
	{
		while (!token.IsCancellationRequested && _databaseLoader != null)
		{
			await Task.Delay(100);   // wait for whoever is doing it...
		}
		if (token.IsCancellationRequested)
		{
			return null;
		}
		var l = new DatabaseLoaderConfig(this, user, password, _needsAck);
		_databaseLoader = l;
		try
		{
			var p = await l.Get(baseFile, token);
			return p;
		}
		finally
		{
			_databaseLoader = null;
		}
	}

	/// <summary>
	/// Same turn-taking, using a sensitivity loader.
	/// </summary>
	public async Task<DSDB?> LoadSensitivity(string user, string password, CancellationToken token)
	{
		while (!token.IsCancellationRequested && _databaseLoader != null)
		{
			await Task.Delay(100);   // wait for whoever is doing it...
		}
		if (token.IsCancellationRequested)
		{
			return null;
		}
		var l = new DatabaseLoaderSensitivity(this, user, password, _needsAck);
		_databaseLoader = l;

		try
		{
			return await l.Get(token);
		}
		finally
		{
			_databaseLoader = null;
		}
	}

	/// <summary>
	/// Same turn-taking around a Put of the configuration; the loader is built with the _needsAck
	/// field.
	/// </summary>
	public async Task SaveDb(string user, string password, PanelConfiguration pconfig, CancellationToken token, bool needsAck)
	{
		while (!token.IsCancellationRequested && _databaseLoader != null)
		{
			await Task.Delay(100);   // wait for whoever is doing it...
		}

		if (token.IsCancellationRequested)
		{
			return;
		}

		var l = new DatabaseLoaderConfig(this, user, password, _needsAck);
		_databaseLoader = l;

		try
		{
			await l.Put(pconfig, token);
		}
		finally
		{
			_databaseLoader = null;
		}
	}

	/// <summary>
	/// Writes to a file through a loader with empty credentials and does not take a turn through
	/// _databaseLoader.
	/// </summary>
	public void Save(PanelConfiguration panelConfig)
	{
		new DatabaseLoaderConfig(this, string.Empty, string.Empty, false).SaveToFile(panelConfig);
	}

	public bool RemoteOn() => RemoteOn(RemoteMode.Limited);
	/// <summary>
	/// Sets the flag before sending so Keypress works at once. The raw text, for example
	/// "&lt;remote start&gt;unlimited&lt;/remote start&gt;", goes through Send(string), which does
	/// not encrypt. Returns false without sending if remote mode is already on.
	/// </summary>
	public bool RemoteOn(RemoteMode mode)
	{
		if (!_inRemote)
		{
			_inRemote = true;
			string msg = $"<remote start>";
			if (mode == RemoteMode.Unlimited)
			{
				msg += "unlimited";
			}
			msg += "</remote start>";
			Send(msg);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns false without sending when remote mode is already off.
	/// </summary>
	public bool RemoteOff()
	{
		if (_inRemote)
		{
			_inRemote = false;
			Send($"<remote end></remote end>");
			return true;
		}

		return false;
	}

	/// <summary>
	/// Sends only in remote mode; the return value tells whether the key was sent.
	/// </summary>
	public bool Keypress(char c)
	{
		if (_inRemote)
		{
			XmlDocument msg = new();
			XmlElement keypress = msg.CreateElement("keypress");
			msg.AppendChild(keypress);
			string text = string.Empty;
			text += c;
			keypress.InnerText = text;
			Send(msg);
		}

		return _inRemote;
	}

	/// <summary>
	/// Maps each command to its element name and adds the transaction id; any other command sends
	/// nothing.
	/// </summary>
	public void Command(Command command, uint utid)
	{
		// construct message
		string msg;
		switch (command)
		{
			case Fenrevel.Panels.Common.Command.Reset:
				msg = "resetext";
				break;

			case Fenrevel.Panels.Common.Command.Silence:
				msg = "silenceext";
				break;

			case Fenrevel.Panels.Common.Command.Refresh:
				msg = "refreshext";
				break;

			case Fenrevel.Panels.Common.Command.Drill:
				msg = "drillext";
				break;

			default:
				return;
		}
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement(msg);
		doc.AppendChild(xe);

		XmlElement tid = doc.CreateElement("tid");
		tid.InnerText = utid.ToString(CultureInfo.InvariantCulture);
		xe.AppendChild(tid);

		// send msg
		Send(doc);
	}

	/// <summary>
	/// Disable uses the "enable" element with state "Disable" when offnormal and "Enable"
	/// otherwise. Ack carries no state element, because t stays null.
	/// </summary>
	public void PointCommand(PointCommand command, uint utid, bool offnormal, string uniqueId)
	{
		// construct message
		string msg;
		string? t = null;
		switch (command)
		{
			case Fenrevel.Panels.Common.PointCommand.Disable:
				msg = "enable";
				t = offnormal ? "Disable" : "Enable";
				break;

			case Fenrevel.Panels.Common.PointCommand.Activate:
				msg = "activate";
				t = offnormal ? "Activate" : "Deactivate";
				break;

			case Fenrevel.Panels.Common.PointCommand.PersistentActivate:
				msg = "persistent_activate";	// start as persistent by default
				t = offnormal ? "Activate" : "Deactivate";
				break;

			case Fenrevel.Panels.Common.PointCommand.Ack:
				msg = "ackext";
				break;

			default:
				return;
		}
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement(msg);
		doc.AppendChild(xe);

		XmlElement tid = doc.CreateElement("tid");
		tid.InnerText = utid.ToString(CultureInfo.InvariantCulture);
		xe.AppendChild(tid);
		XmlElement id = doc.CreateElement("id");
		id.InnerText = uniqueId;
		xe.AppendChild(id);

		if (t is not null)
		{
			XmlElement state = doc.CreateElement("state");
			state.InnerText = t;
			xe.AppendChild(state);
		}

		// send msg
		Send(doc);
	}

	/// <summary>
	/// An empty array sends nothing. Zone z sets bit (z - 1) % 8 of byte (z - 1) &gt;&gt; 3: zone
	/// 10 sets bit 1 of byte 1, making it 0x02. Zones outside 1..1500 are skipped, so an array
	/// holding only such zones still sends an all-zero mask.
	/// </summary>
	public void ManualControlZoneCommand(uint utid, bool offnormal, string uniqueId, int[] zones)
	{
		if (zones.Length == 0)
		{
			return;
		}

		byte[] mask = new byte[((MaxPanelZones - 1) / 8) + 1];
		foreach (var z in zones)
		{
			if (z > 0 && z <= MaxPanelZones)
			{
				mask[(z - 1) >> 3] |= (byte)(1 << ((z - 1) % 8));
			}
		}

		// construct message
		var t = offnormal ? "Activate" : "Deactivate";
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement("persistent_activate");
		doc.AppendChild(xe);

		XmlElement tid = doc.CreateElement("tid");
		tid.InnerText = utid.ToString(CultureInfo.InvariantCulture);
		xe.AppendChild(tid);
		XmlElement id = doc.CreateElement("id");
		id.InnerText = uniqueId;
		xe.AppendChild(id);

		XmlElement state = doc.CreateElement("state");
		state.InnerText = t;
		xe.AppendChild(state);
		XmlElement zone = doc.CreateElement("zone");
		zone.InnerText = Convert.ToBase64String(mask);
		xe.AppendChild(zone);

		// send msg
		Send(doc);
	}

	public void SendSmokeControlEnable(bool enable)
	{
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement("smk_ctrl_enable");
		doc.AppendChild(xe);
		xe.InnerText = enable ? "yes" : "no";

		Send(doc);
	}

	public void ZoneDisableCommand(bool disable, uint utid, int zonenum, bool inputs, bool outputs)
	{
		// construct message
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement("enablezone");
		doc.AppendChild(xe);

		XmlElement tid = doc.CreateElement("tid");
		tid.InnerText = utid.ToString(CultureInfo.InvariantCulture);
		xe.AppendChild(tid);
		XmlElement zone = doc.CreateElement("zone");
		zone.InnerText = zonenum.ToString(CultureInfo.InvariantCulture);
		xe.AppendChild(zone);
		XmlElement state = doc.CreateElement("state");
		state.InnerText = disable ? "Disable" : "Enable";
		xe.AppendChild(state);
		XmlElement input = doc.CreateElement("input");
		input.InnerText = inputs ? "Yes" : "No";
		xe.AppendChild(input);
		XmlElement output = doc.CreateElement("output");
		output.InnerText = outputs ? "Yes" : "No";
		xe.AppendChild(output);

		// send msg
		Send(doc);
	}

	public void RequestVersion(uint utid)
	{
		// construct message
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement("version");
		doc.AppendChild(xe);

		XmlElement tid = doc.CreateElement("tid");
		tid.InnerText = utid.ToString(CultureInfo.InvariantCulture);
		xe.AppendChild(tid);

		// send msg
		Send(doc);
	}

	public void RequestDBVersion(uint utid)
	{
		// construct message
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement("dbversion");
		doc.AppendChild(xe);

		XmlElement tid = doc.CreateElement("tid");
		tid.InnerText = utid.ToString(CultureInfo.InvariantCulture);
		xe.AppendChild(tid);

		// send msg
		Send(doc);
	}

	public void RequestNetBIOSName(uint utid, string host)
	{
		// construct message
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement("netbios_name");
		doc.AppendChild(xe);

		XmlElement tid = doc.CreateElement("tid");
		tid.InnerText = utid.ToString(CultureInfo.InvariantCulture);
		xe.AppendChild(tid);
		XmlElement id = doc.CreateElement("id");
		id.InnerText = host;
		xe.AppendChild(id);

		// send msg
		Send(doc);
	}

	public void RequestWalkTest(uint tid, uint flags, uint duration)
	{
		// construct message
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement("walktest");
		doc.AppendChild(xe);

		XmlElement xmlTid = doc.CreateElement("tid");
		xe.AppendChild(xmlTid);
		xmlTid.InnerText = tid.ToString(CultureInfo.InvariantCulture);
		XmlElement flag = doc.CreateElement("flags");
		xe.AppendChild(flag);
		flag.InnerText = flags.ToString(CultureInfo.InvariantCulture);
		XmlElement dur = doc.CreateElement("duration");
		xe.AppendChild(dur);
		dur.InnerText = duration.ToString(CultureInfo.InvariantCulture);

		// send msg
		Send(doc);
	}

	public void RequestCommission(uint tid, uint duration)
	{
		// construct message
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement("commission");
		doc.AppendChild(xe);

		XmlElement xmlTid = doc.CreateElement("tid");
		xe.AppendChild(xmlTid);
		xmlTid.InnerText = tid.ToString(CultureInfo.InvariantCulture);
		XmlElement dur = doc.CreateElement("duration");
		xe.AppendChild(dur);
		dur.InnerText = duration.ToString(CultureInfo.InvariantCulture);

		// send msg
		Send(doc);
	}
	/// <summary>
	/// Bit 0 of status is the cell line and bit 1 is net; status 2 gives cell Restore and net
	/// Trouble. Sent without encryption.
	/// </summary>
	public void SendIntelliComStatus(int status)
	{
		// construct message
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement("csstatus");
		doc.AppendChild(xe);

		XmlElement cell = doc.CreateElement("cell");
		cell.InnerText = (status & 1) != 0 ? "Trouble" : "Restore";
		xe.AppendChild(cell);

		XmlElement net = doc.CreateElement("net");
		net.InnerText = (status & 2) != 0 ? "Trouble" : "Restore";
		xe.AppendChild(net);

		// send msg
		Send(doc, encrypt: false);
	}

	/// <summary>
	/// Only bit 0 counts: status 1 or 3 gives Trouble. Sent without encryption.
	/// </summary>
	public void SendIntelliViewStatus(int status)
	{
		// construct message
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement("cloudstatus");
		doc.AppendChild(xe);

		xe.InnerText = (status & 1) != 0 ? "Trouble" : "Restore";

		// send msg
		Send(doc, encrypt: false);
	}
	/// <summary>
	/// Only bit 0 counts, as in SendIntelliViewStatus. Sent without encryption.
	/// </summary>
	public void SendRennoVexStatus(int status)
	{
		// construct message
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement("ivcloudstatus");
		doc.AppendChild(xe);

		xe.InnerText = (status & 1) != 0 ? "Trouble" : "Restore";

		// send msg
		Send(doc, encrypt: false);
	}


	/// <summary>
	/// Sent without encryption, like the status messages above.
	/// </summary>
	public void SendTXAck()
	{
		// construct message
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement("txack");
		doc.AppendChild(xe);

		xe.InnerText = "hi";

		// send msg
		Send(doc, encrypt: false);
	}

	public void SendCSAck()
	{
		// construct message
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement("csack");
		doc.AppendChild(xe);

		xe.InnerText = "hi";

		// send msg
		Send(doc, encrypt: false);
	}

	public void SendTFTPRead(string fileName, int first = 1)
	{
		SendTFTPRead(fileName, null, first);
	}

	/// <summary>
	/// With no proxy and the first block, the file name is the element's text. Otherwise child
	/// elements are used: SendTFTPRead("f", null, 5) gives
	/// &lt;tftpread&gt;&lt;filename&gt;f&lt;/filename&gt;&lt;block&gt;5&lt;/block&gt;&lt;/tftpread&gt;.
	/// </summary>
	public void SendTFTPRead(string fileName, string? proxyFor, int first)
	{
		// construct message
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement("tftpread");
		doc.AppendChild(xe);
		if (proxyFor is not null || first != 1)
		{
			XmlElement innerText = doc.CreateElement("filename");
			innerText.InnerText = fileName;
			xe.AppendChild(innerText);

			if (proxyFor is not null)
			{
				innerText = doc.CreateElement("proxyfor");
				innerText.InnerText = proxyFor;
				xe.AppendChild(innerText);
			}
			if (first != 1)
			{
				innerText = doc.CreateElement("block");
				innerText.InnerText = first.ToString();
				xe.AppendChild(innerText);
			}
		}
		else
		{
			xe.InnerText = fileName;
		}

		// send msg
		Send(doc);
	}

	public void SendTFTPWrite(string fileName)
	{
		SendTFTPWrite(fileName, null);
	}

	/// <summary>
	/// The plain text form is used unless a proxy is given, in which case filename and proxyfor
	/// child elements are used instead.
	/// </summary>
	public void SendTFTPWrite(string fileName, string? proxyFor)
	{
		// construct message
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement("tftpwrite");
		doc.AppendChild(xe);

		if (proxyFor is not null)
		{
			XmlElement innerText = doc.CreateElement("filename");
			innerText.InnerText = fileName;
			xe.AppendChild(innerText);

			innerText = doc.CreateElement("proxyfor");
			innerText.InnerText = proxyFor;
			xe.AppendChild(innerText);
		}
		else
		{
			xe.InnerText = fileName;
		}

		// send msg
		Send(doc);
	}

	public void SendTFTPDataAck(uint block)
	{
		// construct message
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement("tftpdataack");
		doc.AppendChild(xe);

		xe.InnerText = block.ToString();

		// send msg
		Send(doc);
	}

	/// <summary>
	/// newMethod chooses the element name; the block goes in as a number and the payload as Base64.
	/// </summary>
	public void SendTFTPData(uint block, byte[] data, bool newMethod)
	{
		// construct message
		XmlDocument doc = new();

		XmlElement xe = newMethod ? doc.CreateElement("tftpackeddata") : doc.CreateElement("tftpdata");
		doc.AppendChild(xe);

		XmlElement xmlBlock = doc.CreateElement("block");
		xe.AppendChild(xmlBlock);
		xmlBlock.InnerText = block.ToString(CultureInfo.InvariantCulture);
		XmlElement xmlData = doc.CreateElement("data");
		xe.AppendChild(xmlData);
		xmlData.InnerText = System.Convert.ToBase64String(data);

		// send msg
		Send(doc);
	}

	public void SendTFTPDone()
	{
		SendTFTPDone("unknown");
	}
	public void SendTFTPDone(string reason)
	{
		// construct message
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement("tftpdone");
		doc.AppendChild(xe);
		xe.InnerText = reason;

		// send msg
		Send(doc);
	}

	public void SendTFTPAbort()
	{
		SendTFTPAbort("unknown");
	}
	public void SendTFTPAbort(string reason)
	{
		// construct message
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement("tftpabort");
		doc.AppendChild(xe);
		xe.InnerText = reason;

		// send msg
		Send(doc);
	}

	public void RequestPanelStatus(uint utid)
	{
		// construct message
		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement("panelstatus");
		doc.AppendChild(xe);

		XmlElement tid = doc.CreateElement("tid");
		tid.InnerText = utid.ToString(CultureInfo.InvariantCulture);
		xe.AppendChild(tid);

		// send msg
		Send(doc);
	}

	public void SendSntpResponse(NtpHeader ntpResponse, ulong referenceTime)
	{
		// construct message

		var response64 = Convert.ToBase64String(ntpResponse.Generate(referenceTime));

		XmlDocument doc = new();
		XmlElement xe = doc.CreateElement("sntp");
		doc.AppendChild(xe);

		xe.InnerText = response64;

		// send msg
		Send(doc);
	}

	public void Send(XmlDocument d)
	{
		Send(d, encrypt: true);
	}

	/// <summary>
	/// Runs on a background task. Waiting on _stopSem and releasing it at once means a send is held
	/// up only while Stop runs. With no transport the message is dropped. Encryption replaces d
	/// with the engine's document before the lock is taken. The lock then covers both the write and
	/// the 500 ms delay, so writes never overlap.
	/// </summary>
	public void Send(XmlDocument d, bool encrypt)
	{
		// ideally we would know when all these (which i expect to be a race forever)
		// were done, but i don't intend waiting a few hours and the next potential thing to wait
		// for indefinitely is the entire class being disposed, wherein we're to receive a CTS
		// in that case, which would result in a race condition. hence, do it and forget it
		// ...or don't. i'm mailing this in.
		_ = TaskExceptionLogger.WithLoggingAndStop(Task.Run(async () =>
		{
			await _stopSem?.WaitAsync()!;
			_stopSem?.Release();

			if (_transport != null)
			{
				if (Encrypted && encrypt)
				{
					d = _encryptionEngine!.Encrypt(d.OuterXml)!;
				}

				if (d != null)
				{
					await _sendLock?.WaitAsync(_transportToken)!;
					// no response... don't trust Tcp!

					if (!_transportToken.IsCancellationRequested)
					{
						var logged = d;
						// Only the logged copy is masked; the real login is still sent.
						if (d.DocumentElement?.Name == "loginext")
						{
							logged = new XmlDocument();
							logged.AppendChild(logged.CreateElement("loginext")).InnerText = "********";
						}
						Logging.LogNetwork($"To {_transport?.RemoteName ?? "????unknown????"}", logged);
						_transport?.Send(Encoding.UTF8.GetBytes(d.OuterXml));
						await Task.Delay(InterCommandDelay, _transportToken);
					}

					_sendLock?.Release();
				}
			}

		}), _exiter);
	}

	/// <summary>
	/// Writes raw text with no encryption and no wait on _stopSem, holding the send lock for 50 ms.
	/// Remote start and end go out this way.
	/// </summary>
	public void Send(string text)
	{
		// ideally we would know when all these (which i expect to be a race forever)
		// were done, but i don't intend waiting a few hours and the next potential thing to wait
		// for indefinitely is the entire class being disposed, wherein we're to receive a CTS
		// in that case, which would result in a race condition. hence, do it and forget it
		// ...or don't. i'm mailing this in.
		_ = TaskExceptionLogger.WithLoggingAndStop(Task.Run(async () =>
		{
			await _sendLock?.WaitAsync(_transportToken)!;

			if (!_transportToken.IsCancellationRequested)
			{
				_transport?.Send(Encoding.UTF8.GetBytes(text));
				await Task.Delay(50, _transportToken);
			}

			_sendLock?.Release();
		}), _exiter);
	}

	/// <summary>
	/// On IntellicomConnection every message except an encrypted wrapper gets a txack; the
	/// decrypted inner message can get its own.
	/// </summary>
	void IConnection.Catchall(XmlElement msg)
	{
		if (IntellicomConnection && msg.Name != "encrypted")
		{
			SendTXAck();
		}
	}

	void IConnection.OnRefresh(XmlElement msg)
	{
	}

	void IConnection.OnLogin(XmlElement msg)
	{
	}

	void IConnection.OnLogout(XmlElement msg)
	{
	}

	/// <summary>
	/// The start flag is not used; the payload is parsed into RemoteData just as in OnRemoteData.
	/// </summary>
	void IConnection.OnRemote(XmlElement msg, bool start)
	{
		RemoteData rd = new();
		rd.Load(msg);
		_connectionInterface?.OnRemoteData(this, rd);
	}

	/// <summary>
	/// Getting a version reply marks the probe Valid.
	/// </summary>
	void IConnection.OnVersion(XmlElement msg)
	{
		var versionid = msg.InnerText("versionid");
		ProbeState = ProbeState.Valid;
		_connectionInterface?.OnVersion(this, versionid);
	}

	/// <summary>
	/// Attaches all four handlers. Reconnect later detaches Disconnected and ConnectionRefused from
	/// the old transport. A new debug parser tied to this transport replaces the previous one.
	/// </summary>
	private void FinishTransportSetup(ITransport transport)
	{
		transport.DataReceived += DataReceived;
		transport.Connected += Connected;
		transport.Disconnected += Disconnected;
		transport.ConnectionRefused += ConnectionRefused;

		// (NOTE: if we ever try to have multiple connections into the same panel,
		// be CAREFUL of this!)
		_debugParser = new DebugXmlParser(transport);
		DebugCommands = new DebugCommands(_debugParser);

		_monitor?.Add(this);
	}

	void IConnection.OnDBVersion(XmlElement msg)
	{
		string versionid = msg.InnerText("value");
		_connectionInterface?.OnDBVersion(this, versionid);
	}

	/// <summary>
	/// A missing or malformed tid throws out of this handler. The three counts share one try, so
	/// the first one that fails leaves itself and every later count at 0.
	/// </summary>
	void IConnection.OnPanelStatus(XmlElement msg)
	{
		uint tid = uint.Parse(msg.InnerText("tid"), CultureInfo.InvariantCulture);
		string panelname = msg.InnerText("pname");
		string serial = msg.InnerText("pserial");
		string versionid = msg.InnerText("versionid");
		uint databaseversion = 0;
		uint lasteventsequence = 0;
		uint rennovexstatus = 0;

		try
		{
			databaseversion = uint.Parse(msg.InnerText("databaseversion"), CultureInfo.InvariantCulture);
			lasteventsequence = uint.Parse(msg.InnerText("lasteventsequence"), CultureInfo.InvariantCulture);
			rennovexstatus = uint.Parse(msg.InnerText("rennovexstatus"), CultureInfo.InvariantCulture);
		}
		catch
		{
		}

		_connectionInterface?.OnPanelStatus(this, tid, panelname, serial, versionid, databaseversion, lasteventsequence, rennovexstatus);
	}
	void IConnection.OnIntellicomStatus(XmlElement msg)
	{
	}

	void IConnection.OnKeyPress(XmlElement msg)
	{
	}

	void IConnection.OnCSAck(XmlElement msg)
	{
	}

	void IConnection.Drill(XmlElement msg)
	{
	}

	void IConnection.Silence(XmlElement msg)
	{
	}

	void IConnection.Reset(XmlElement msg)
	{
	}

	void IConnection.Disable(XmlElement msg, bool byZone)
	{
	}

	void IConnection.Activate(XmlElement msg)
	{
	}

	void IConnection.Ack(XmlElement msg)
	{
	}

	/// <summary>
	/// A block that does not parse drops the message. The data is decoded separately for each
	/// receiver, so the interface and the loader each get their own array.
	/// </summary>
	void IConnection.OnTftpData(XmlElement msg)
	{
		if (uint.TryParse(msg.InnerText("block"), out uint block))
		{
			// all the awful below are just for making c# happy ffs
			_connectionInterface?.OnTftpData(this, block, Convert.FromBase64String(msg.InnerText("data")), false);
			_databaseLoader?.OnTftpData(this, block, Convert.FromBase64String(msg.InnerText("data")), false);
		}
	}

	/// <summary>
	/// Same as OnTftpData, but passes true to mark acknowledged data.
	/// </summary>
	void IConnection.OnTftpAckedData(XmlElement msg)
	{
		if (uint.TryParse(msg.InnerText("block"), out uint block))
		{
			// all the awful below are just for making c# happy ffs
			_connectionInterface?.OnTftpData(this, block, Convert.FromBase64String(msg.InnerText("data")), true);
			_databaseLoader?.OnTftpData(this, block, Convert.FromBase64String(msg.InnerText("data")), true);
		}
	}

	/// <summary>
	/// The whole inner text is the block number; text that is not a number is ignored.
	/// </summary>
	void IConnection.OnTftpDataAck(XmlElement msg)
	{
		if (uint.TryParse(msg.InnerText, out uint block))
		{
			// all the awful below are just for making c# happy ffs
			_connectionInterface?.OnTftpDataAck(this, block);
			_databaseLoader?.OnTftpDataAck(this, block);
		}
	}

	void IConnection.OnTftpAbort(XmlElement msg)
	{
		_connectionInterface?.OnTftpAbort(this, msg.InnerText);
		_databaseLoader?.OnTftpAbort(this, msg.InnerText);
	}

	void IConnection.OnTftpDone(XmlElement msg)
	{
		_connectionInterface?.OnTftpDone(this);
		_databaseLoader?.OnTftpDone(this);
	}

	/// <summary>
	/// Decoded separately for each receiver, as in OnTftpData.
	/// </summary>
	void IConnection.OnTftpHeader(XmlElement msg)
	{
		// all the awful below are just for making c# happy ffs
		_connectionInterface?.OnTftpHeader(this, System.Convert.FromBase64String(msg.InnerText!));
		_databaseLoader?.OnTftpHeader(this, System.Convert.FromBase64String(msg.InnerText!));
	}

	void IConnection.OnTftpRead(XmlElement msg)
	{
	}

	void IConnection.OnTftpWrite(XmlElement msg)
	{
	}

	void IConnection.OnRefreshEnd(XmlElement msg)
	{
		_connectionInterface?.OnRefreshEnd();
	}

	void IConnection.OnCsCid(XmlElement msg)
	{
		string cid = msg.InnerText;
		_connectionInterface?.OnCsCID(this, cid);
	}

	void IConnection.OnCsSia(XmlElement msg)
	{
		string sia = msg.InnerText;
		_connectionInterface?.OnCsSIA(this, sia);
	}

	void IConnection.OnCsBegin(XmlElement msg)
	{
		_connectionInterface?.OnCsTransportMessage(this, true);
	}

	void IConnection.OnCsEnd(XmlElement msg)
	{
		_connectionInterface?.OnCsTransportMessage(this, false);
	}

	/// <summary>
	/// Events are ignored until login; an element Event.Load cannot read is passed on as unknown
	/// XML.
	/// </summary>
	void IConnection.OnEvent(XmlElement msg)
	{
		if (LoggedIn)
		{
			Event? e = Event.Load(msg);
			if (e != null)
			{
				_connectionInterface?.OnEvent(this, e);
			}
			else
			{
				_connectionInterface?.OnUnknownXml(this, msg);
			}
		}
	}

	void IConnection.OnSmokeMask(XmlElement msg)
	{
		if (LoggedIn)
		{
			var id = msg.InnerText("id");
			var maskText = msg.InnerText("mask");

			if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(maskText))
			{
				List<int> zones = new();
				byte[] mask = Convert.FromBase64String(maskText);

				// 188 bytes covers 1500 zones. Bit n of byte b is zone 8b + n + 1: byte 1 holding
				// 0x05 gives zones 9 and 11, matching the layout ManualControlZoneCommand writes.
				// Text that is not valid Base64 throws from FromBase64String.
				if (mask.Length == 188)
				{
					for (int b = 0; b < mask.Length; ++b)
					{
						if (mask[b] != 0)
						{
							for (int n = 0; n < 8; ++n)
							{
								if ((mask[b] & (1 << n)) != 0)
								{
									zones.Add((8 * b) + n + 1);
								}
							}
						}
					}

					_connectionInterface?.OnSmokeMask(this, id, zones);
				}
				else
				{
					_connectionInterface?.OnUnknownXml(this, msg);
				}
			}
			else
			{
				_connectionInterface?.OnUnknownXml(this, msg);
			}
		}
	}

	void IConnection.OnRemoteData(XmlElement msg)
	{
		RemoteData rd = new();
		rd.Load(msg);
		_connectionInterface?.OnRemoteData(this, rd);
	}

	void IConnection.OnHeartbeat(XmlElement msg)
	{
		var pserial = msg.InnerText("pserial");
		// The first heartbeat fills in a missing serial number but never replaces a known one.
		if (string.IsNullOrEmpty(SerialNumber))
		{
			SerialNumber = pserial;
		}
		_connectionInterface?.OnHeartbeat(this, pserial);
	}

	/// <summary>
	/// Always overwrites the serial and panel name. On success the session becomes Connected only
	/// if it has not passed SentLogin, and the heartbeat flag is set so the next check does not
	/// drop it. On failure the state runs through InvalidLogin, a teardown, Delay and then
	/// RetryingConnection. Inaccessible is set after Delay, and Delay's rule keeps it during the
	/// teardown task's own Delay.
	/// </summary>
	void IConnection.OnInfo(XmlElement msg)
	{
		string s = msg.InnerText("msg");
		SerialNumber = msg.InnerText("pserial");
		_panelName = msg.InnerText("pname");
		_ = bool.TryParse(msg.InnerText("supervised"), out _);
		if (s == "Login Successful")
		{
			LoggedIn = true;
			if (_state <= ConnectionState.SentLogin)
			{
				State = ConnectionState.Connected;
				_receivedHeartbeat = true;
			}
			_connectionInterface?.OnLoginResponse(this, true);
			ProbeState = ProbeState.GotResponse;
		}
		else
		{
			_connectionInterface?.OnLoginResponse(this, false);
			State = ConnectionState.InvalidLogin;
			Disconnected(this, null!);
			State = ConnectionState.Delay;
			ProbeState = ProbeState.Inaccessible;
			State = ConnectionState.RetryingConnection;
		}
	}

	/// <summary>
	/// Both numbers default to 0. If tid fails to parse, error is skipped as well; if only error
	/// fails, tid is kept.
	/// </summary>
	void IConnection.OnCmdResponse(XmlElement msg)
	{
		uint tid = 0;
		uint error = 0;

		try
		{
			tid = uint.Parse(msg.InnerText("tid"), CultureInfo.InvariantCulture);
			error = uint.Parse(msg.InnerText("error"), CultureInfo.InvariantCulture);
		}
		catch
		{
		}

		string name = msg.InnerText("name");

		_connectionInterface?.OnCmdResponse(this, tid, error, name);
	}

	/// <summary>
	/// Ignored until a serial number is known. "partial" maps to Partial, "yes" to Full, and any
	/// other text to Unsilenced.
	/// </summary>
	void IConnection.OnSilenced(XmlElement msg)
	{
		if (!string.IsNullOrEmpty(SerialNumber))
		{
			string state = msg.InnerText;
			SilenceState ss = SilenceState.Unsilenced;
			if (state == "partial")
			{
				ss = SilenceState.Partial;
			}
			else if (state == "yes")
			{
				ss = SilenceState.Full;
			}

			_connectionInterface?.OnSilenceState(this, ss);
		}
	}

	void IConnection.OnResound24Hour(XmlElement msg)
	{
		_connectionInterface?.OnResound24Hour(this);
	}

	/// <summary>
	/// "yes" logs in and turns encryption on, creating an engine from the stored remote credentials
	/// if there is none. Any other text only reports a failed login; the state is left as it was.
	/// </summary>
	void IConnection.OnInfoIntellicom(XmlElement msg)
	{
		if (msg.InnerText == "yes")
		{
			LoggedIn = true;
			Encrypted = true;
			if (_state <= ConnectionState.SentLogin)
			{
				State = ConnectionState.Connected;
				_receivedHeartbeat = true;
			}
			_connectionInterface?.OnLoginResponse(this, true);
			ProbeState = ProbeState.GotResponse;
		}
		else
		{
			_connectionInterface?.OnLoginResponse(this, false);
		}
	}

	void IConnection.OnOverflow(XmlElement msg)
	{
		Logging.Error("Received Buffer Overflow from fire panel $" + SerialNumber);
		_connectionInterface?.OnOverflow(this);
	}

	/// <summary>
	/// Decrypts the data child. A null result, or an encrypted message while encryption is off,
	/// sets BadRemoteUser and is logged; a success clears it. The decrypted element goes back
	/// through the dispatcher so its own handler runs.
	/// </summary>
	void IConnection.OnEncrypted(XmlElement msg)
	{
		XmlElement? e = null;
		if (Encrypted)
		{
			e = _encryptionEngine!.Decrypt(msg["data"]!.InnerText);
			if (e == null)
			{
				BadRemoteUser = true;
				Logging.Error("Malformed Encrypted Message Received input buffer:" + msg.OuterXml);
			}
			else
			{
				BadRemoteUser = false;
			}
		}
		else
		{
			BadRemoteUser = true;
			Logging.Error("Encrypted message received when encryption not enabled:" + msg.OuterXml);
		}

		msg = e!;
		if (msg != null)
		{
			_dispatcher.Dispatch(msg);
		}
	}

	/// <summary>
	/// The peer's answer to the encrypt request; SendLogin also stops the 4000 ms fallback.
	/// </summary>
	void IConnection.OnEncrypt(XmlElement msg)
	{
		SendLogin();
	}

	void IConnection.OnKeyChange(XmlElement msg)
	{
		// Expects two hex characters per key byte and reads pairs at even offsets: "0AFF" becomes
		// {0x0A, 0xFF}. Any other length is ignored, and characters that are not hex throw from
		// Convert.ToByte.
		if (Encrypted && msg.InnerText.Length == EncryptionEngine.EncryptionKeySize * 2)
		{
			_encryptionEngine!.IncomingKey = Enumerable.Range(0, msg.InnerText.Length).Where(x => x % 2 == 0).Select(x => System.Convert.ToByte(msg.InnerText.Substring(x, 2), 16)).ToArray();
		}
	}

	/// <summary>
	/// Bad Base64 or a packet that fails to parse is dropped without notice.
	/// </summary>
	void IConnection.OnSntp(XmlElement msg)
	{
		try
		{
			byte[] packet = Convert.FromBase64String(msg.InnerText);
			NtpHeader header = new();

			if (header.Parse(packet))
			{
				_connectionInterface?.OnSntp(this, header);
			}
		}
		catch
		{
		}
	}

	/// <summary>
	/// If any field fails to parse, the message is dropped and the interface is not called.
	/// </summary>
	void IConnection.OnWalkTest(XmlElement msg)
	{
		uint tid;
		uint flags;
		uint duration;

		try
		{
			tid = uint.Parse(msg.InnerText("tid"), CultureInfo.InvariantCulture);
			flags = uint.Parse(msg.InnerText("flags"), CultureInfo.InvariantCulture);
			duration = uint.Parse(msg.InnerText("duration"), CultureInfo.InvariantCulture);
		}
		catch
		{
			return;
		}

		_connectionInterface.OnWalktest(this, tid, flags, duration);
	}

	/// <summary>
	/// Dropped if either field fails to parse.
	/// </summary>
	void IConnection.OnCommission(XmlElement msg)
	{
		uint tid;
		uint duration;

		try
		{
			tid = uint.Parse(msg.InnerText("tid"), CultureInfo.InvariantCulture);
			duration = uint.Parse(msg.InnerText("duration"), CultureInfo.InvariantCulture);
		}
		catch
		{
			return;
		}

		_connectionInterface.OnCommission(this, tid, duration);
	}

	/// <summary>
	/// The inner text is the number of seconds; text that does not parse drops the message.
	/// </summary>
	void IConnection.OnCommissionTimer(XmlElement msg)
	{
		uint seconds;

		try
		{
			seconds = uint.Parse(msg.InnerText, CultureInfo.InvariantCulture);
		}
		catch
		{
			return;
		}

		_connectionInterface.OnCommissionTimer(this, seconds);
	}

	void IConnection.Uninterpreted(XmlElement msg)
	{
		Logging.Error("Unknown message received input buffer:" + msg.OuterXml);
	}

	/// <summary>
	/// Queues the text into the debug parser tied to the current transport.
	/// </summary>
	void IConnection.OnDebugData(XmlElement msg)
	{
		_debugParser!.Enqueue(msg.InnerText);
	}

	/// <summary>
	/// Static, so it is initialized before any constructor takes it to create the shared monitor.
	/// </summary>
	private static readonly object _cmlock = new();
}
