/*
 * Loads a panel's configuration database and sensitivity data, and writes the configuration back,
 * using either the connection's encrypted channel or plain TFTP, and keeps a local copy on disk.
 * DatabaseLoaderConfig and DatabaseLoaderSensitivity choose a transport for each request from
 * ClientConnection.Encrypted. While the request runs they hold that transport in _loader, so TFTP
 * callbacks delivered to them through IDatabaseLoader are forwarded to it; a finally block then
 * clears and disposes it. The encrypted transport is driven entirely by those callbacks and polls
 * the flags they set, while the TFTP transport talks to the panel through its own TftpClient and
 * ignores them. Saved configurations go to one .fpcf file per serial number under ConfigPath, and
 * database versions live in a shared static dictionary mirrored to a hashed XML file; the closing
 * classes are plain data holders.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Fenrevel.Core.App;
using Fenrevel.Panels.Common.Tftp;
using Fenrevel.Panels.Configuration;
using Fenrevel.Panels.Configuration.PanelFlash;
using Fenrevel.RennoVex.Util;

namespace Fenrevel.Panels.Common
{
    /// <summary>
    /// Fetches and uploads the main panel configuration. Configurations with a Vm1000 struct, or
    /// from panels whose serial marks them as GTSA, get a second download stored in Blob; static
    /// helpers manage the saved file and the version store.
    /// </summary>
    internal class DatabaseLoaderConfig : IDatabaseLoader
    {
        /// <summary>
        /// Compared by IsGtsa against the leading characters of the serial number.
        /// </summary>
        private const string GtsaPrefix = "GTSA7";

        /// <summary>
        /// Base file names like this one are prefixed by the transports as "user_password.", so
        /// user "u" and password "p" request "u_p.Fenrevel_cfg".
        /// </summary>
        private const string FenrevelConfig = "Fenrevel_cfg";

        private const string Vm1000Config = "VM1000cfg";

        private const string Gtsa7Config = "Blob001_000";

        /// <summary>
        /// 69, unless the environment variable FenrevelPanelTftpPort names another port (a panel
        /// stand-in on this machine).
        /// </summary>
        public static int TftpPort =>
            int.TryParse(Environment.GetEnvironmentVariable("FenrevelPanelTftpPort"), out var port) ? port : 69;

        /// <summary>
        /// Used instead of TftpPort for non-encrypted transfers with GTSA panels, for both the
        /// configuration and its blob.
        /// </summary>
        public const int GtsaTftpPort = 10069;

        /// <summary>
        /// Maps serial number to database version text and is shared by all instances. Code reads
        /// and writes it only while holding a lock on the dictionary itself, and LoadDbVersions
        /// fills it from disk once per process.
        /// </summary>
        private static readonly Dictionary<string, string> _dbVersions = new Dictionary<string, string>();

        private readonly string _user;

        private readonly string _password;

        private readonly ClientConnection _connection;

        /// <summary>
        /// Set before the read is attempted, so a missing or unreadable versions file is never
        /// retried in this process.
        /// </summary>
        private static bool _loadedDbVersions;

        /// <summary>
        /// Passed only to encrypted transports; the TFTP transport takes no such setting.
        /// </summary>
        private readonly bool _needsAck;

        /// <summary>
        /// The transport of the request in progress, or null between requests; every
        /// IDatabaseLoader callback below forwards to it.
        /// </summary>
        private IDatabaseLoader _loader;

        public DatabaseLoaderConfig(
            ClientConnection connection,
            string user,
            string password,
            bool needsAck)
        {
            _connection = connection;
            _user = user;
            _password = password;
            _needsAck = needsAck;
            _needsAck = needsAck;
        }

        /// <summary>
        /// Returns the first configuration read either from the saved .fpcf file (when withFile is
        /// set and the file can be read) or from the panel. A configuration with a Vm1000 struct
        /// gets its Blob over plain TFTP from an address the panel reports; otherwise a GTSA
        /// panel's Blob comes from a second Gtsa7Config download. Any failed transfer returns null,
        /// as does a parse that yields no configuration.
        /// </summary>
        public async Task<PanelConfiguration> Get(bool withFile, CancellationToken token)
        {
            byte[] array = null;
            if (withFile)
            {
                array = LoadFromFile();
            }

            // Assigned only when downloading; the file branch below assigns it only when it
            // fetches a GTSA blob.
            IDatabaseLoaderTransport transport;
            if (array == null)
            {
                if (_connection.Encrypted)
                {
                    var databaseLoader = new DatabaseLoaderEncryptedTransport(
                        _connection,
                        FenrevelConfig,
                        _user,
                        _password,
                        _needsAck,
                        token);
                    transport = databaseLoader;
                    _loader = databaseLoader;
                }
                else
                {
                    // The connection password is passed as both user and password here, and the
                    // port is GtsaTftpPort for GTSA serials, otherwise TftpPort.
                    var databaseLoader = new DatabaseLoaderTftpTransport(
                        _connection,
                        FenrevelConfig,
                        _connection.Password,
                        _connection.Password,
                        IsGtsa() ? GtsaTftpPort : TftpPort,
                        token);
                    transport = databaseLoader;
                    _loader = databaseLoader;
                }

                // _loader is cleared before disposal, so callbacks that arrive after the request
                // find no loader and are dropped.
                try
                {
                    array = await transport.Get();
                }
                finally
                {
                    _loader = null;
                    transport.Dispose();
                }

                if (array == null)
                {
                    return null;
                }

                // A configuration file may hold several entries; only the first is used.
                using (MemoryStream stream = new MemoryStream(array))
                {
                    var configs = new PanelConfigurationFileReader().ReadFromStream(stream);
                    if (configs != null && configs.Count != 0)
                    {
                        var panelConfiguration = configs.First();
                        if (panelConfiguration != null)
                        {
                            // The Vm1000 blob always travels over plain TFTP, even when the
                            // connection is encrypted.
                            if (panelConfiguration.GetStruct<Vm1000>() != null)
                            {
                                var audioEndpoint = await GetAudioEndpoint(token);
                                // When no endpoint is found, the configuration is still saved and
                                // returned, just without a blob.
                                if (audioEndpoint != null)
                                {
                                    var tftpClient = new TftpClient(
                                        audioEndpoint.Address.ToString(),
                                        audioEndpoint.Port,
                                        _connection.Exiter);
                                    // For example, user "u" and password "p" request
                                    // "u_p.VM1000cfg".
                                    var inFileName = _user + "_" + _password + '.' + Vm1000Config;
                                    using (MemoryStream memoryStream = new MemoryStream())
                                    {
                                        if (await tftpClient.Receive(inFileName, token, memoryStream))
                                        {
                                            panelConfiguration.Blob = memoryStream.ToArray();
                                        }
                                        else
                                        {
                                            // A failed blob transfer discards the whole
                                            // configuration, not just the blob.
                                            return null;
                                        }
                                    }
                                }
                            }
                            else if (IsGtsa())
                            {
                                if (_connection.Encrypted)
                                {
                                    var gtsaTransport7 = new DatabaseLoaderEncryptedTransport(
                                        _connection,
                                        Gtsa7Config,
                                        _user,
                                        _password,
                                        _needsAck,
                                        token);
                                    transport = gtsaTransport7;
                                    _loader = gtsaTransport7;
                                }
                                else
                                {
                                    var gtsaTransport8 = new DatabaseLoaderTftpTransport(
                                        _connection,
                                        Gtsa7Config,
                                        _connection.Password,
                                        _connection.Password,
                                        GtsaTftpPort,
                                        token);
                                    transport = gtsaTransport8;
                                    _loader = gtsaTransport8;
                                }

                                try
                                {
                                    array = await transport.Get();
                                }
                                finally
                                {
                                    _loader = null;
                                    transport.Dispose();
                                }

                                if (array == null)
                                {
                                    return null;
                                }

                                // The downloaded bytes are stored unparsed.
                                panelConfiguration.Blob = array;
                            }

                            // Every successful download path ends here, overwriting the saved
                            // .fpcf and updating the recorded database version.
                            SaveToFile(panelConfiguration);
                            return panelConfiguration;
                        }
                    }
                }
            }
            else
            {
                // Saved bytes are parsed the same way as downloaded ones; the panel is contacted
                // only to fill a missing Blob.
                using (MemoryStream stream2 = new MemoryStream(array))
                {
                    var configuration = new PanelConfigurationFileReader().ReadFromStream(stream2);
                    if (configuration != null && configuration.Count != 0)
                    {
                        var panelConfiguration2 = configuration.First();
                        if (panelConfiguration2 != null)
                        {
                            // A Blob already present in the saved file means the panel is not
                            // contacted at all.
                            if (panelConfiguration2.GetStruct<Vm1000>() != null
                                && panelConfiguration2.Blob == null)
                            {
                                var audioEndpoint2 = await GetAudioEndpoint(token);
                                // With no endpoint, the saved configuration is returned unchanged
                                // and is not re-saved.
                                if (audioEndpoint2 != null)
                                {
                                    var tftpClient2 = new TftpClient(
                                        audioEndpoint2.Address.ToString(),
                                        audioEndpoint2.Port,
                                        _connection.Exiter);
                                    var inFileName2 = _user + "_" + _password + '.' + Vm1000Config;
                                    using (MemoryStream memoryStream2 = new MemoryStream())
                                    {
                                        if (await tftpClient2.Receive(inFileName2, token, memoryStream2))
                                        {
                                            panelConfiguration2.Blob = memoryStream2.ToArray();
                                        }
                                        else
                                        {
                                            return null;
                                        }
                                    }

                                    // Re-saved so the next load from file already carries the
                                    // blob.
                                    SaveToFile(panelConfiguration2);
                                }
                            }
                            else if (IsGtsa() && panelConfiguration2.Blob == null)
                            {
                                if (_connection.Encrypted)
                                {
                                    var gtsaTransport9 = new DatabaseLoaderEncryptedTransport(
                                        _connection,
                                        Gtsa7Config,
                                        _user,
                                        _password,
                                        _needsAck,
                                        token);
                                    transport = gtsaTransport9;
                                    _loader = gtsaTransport9;
                                }
                                else
                                {
                                    var gtsaTransport10 = new DatabaseLoaderTftpTransport(
                                        _connection,
                                        Gtsa7Config,
                                        _connection.Password,
                                        _connection.Password,
                                        GtsaTftpPort,
                                        token);
                                    transport = gtsaTransport10;
                                    _loader = gtsaTransport10;
                                }

                                try
                                {
                                    array = await transport.Get();
                                }
                                finally
                                {
                                    _loader = null;
                                    transport.Dispose();
                                }

                                if (array == null)
                                {
                                    return null;
                                }

                                panelConfiguration2.Blob = array;
                                SaveToFile(panelConfiguration2);
                            }

                            // Also returned when neither blob case applies, in which case nothing
                            // is saved.
                            return panelConfiguration2;
                        }
                    }
                }
            }

            // Reached when parsing yields no configurations or a null first entry.
            return null;
        }

        /// <summary>
        /// Downloads the named file and returns its raw bytes without parsing. Unlike the
        /// configuration download, plain TFTP here uses the caller's user and password and always
        /// TftpPort, even for GTSA serials.
        /// </summary>
        public async Task<byte[]> Get(string baseFile, CancellationToken token)
        {
            IDatabaseLoaderTransport transport;
            if (_connection.Encrypted)
            {
                var databaseLoader = new DatabaseLoaderEncryptedTransport(
                    _connection,
                    baseFile,
                    _user,
                    _password,
                    _needsAck,
                    token);
                transport = databaseLoader;
                _loader = databaseLoader;
            }
            else
            {
                var databaseLoader = new DatabaseLoaderTftpTransport(
                    _connection,
                    baseFile,
                    _user,
                    _password,
                    TftpPort,
                    token);
                transport = databaseLoader;
                _loader = databaseLoader;
            }

            byte[] result;
            try
            {
                // Returns null if the transfer fails or times out; an exception from the transfer
                // still disposes the transport.
                result = await transport.Get();
            }
            finally
            {
                _loader = null;
                transport.Dispose();
            }

            return result;
        }

        /// <summary>
        /// Serializes one configuration in the configuration-file format and uploads it as
        /// Fenrevel_cfg. Over the encrypted channel the upload is preceded by a login read (see
        /// DatabaseLoaderEncryptedTransport.Put).
        /// </summary>
        public async Task Put(PanelConfiguration config, CancellationToken token)
        {
            IDatabaseLoaderTransport transport;
            if (_connection.Encrypted)
            {
                var databaseLoader = new DatabaseLoaderEncryptedTransport(
                    _connection,
                    FenrevelConfig,
                    _user,
                    _password,
                    _needsAck,
                    token);
                transport = databaseLoader;
                _loader = databaseLoader;
            }
            else
            {
                var databaseLoader = new DatabaseLoaderTftpTransport(
                    _connection,
                    FenrevelConfig,
                    _user,
                    _password,
                    TftpPort,
                    token);
                transport = databaseLoader;
                _loader = databaseLoader;
            }

            try
            {
                // The using declaration disposes the stream at the end of the try block, before
                // the finally block clears the transport.
                using var memoryStream = new MemoryStream();
                var configs = new PanelConfigurationFile();
                configs.Add(config);
                new PanelConfigurationFileWriter().WriteToStream(memoryStream, configs);
                await transport.Put(memoryStream.ToArray(), null);
            }
            finally
            {
                _loader = null;
                transport.Dispose();
            }
        }

        /// <summary>
        /// Does nothing when ConfigPath is null. Otherwise it deletes any old .bin copy for this
        /// serial, writes the configuration as .fpcf and records its database version. A failure
        /// while writing or recording is logged and makes the application exit through Exiter.
        /// </summary>
        public void SaveToFile(PanelConfiguration config)
        {
            if (_connection.ConfigPath != null)
            {
                var text = SaveFileName(_connection, false);
                // Deleting the .bin copy leaves only the .fpcf format on disk; a failed delete is
                // ignored and the save continues.
                if (File.Exists(text))
                {
                    try
                    {
                        File.Delete(text);
                    }
                    catch
                    {
                        // ignored
                    }
                }

                text = SaveFileName(_connection, true);
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    var configs = new PanelConfigurationFile();
                    configs.Add(config);
                    try
                    {
                        new PanelConfigurationFileWriter().WriteToStream(memoryStream, configs);
                        File.WriteAllBytes(text, memoryStream.ToArray());
                        // The version is recorded only after the file write succeeds, so a failure
                        // here leaves the new .fpcf on disk but still ends the application.
                        var dbVersion = config.GetStruct<SystemOptions>().DatabaseVersion.ToString(
                            CultureInfo.InvariantCulture);
                        InsertDbVersion(_connection, dbVersion);
                    }
                    catch (Exception ex)
                    {
                        TaskExceptionLogger.Log(ex);
                        _connection.Exiter.Exit();
                    }
                }
            }
        }

        /// <summary>
        /// Checks only for the .fpcf copy; a leftover .bin file does not count.
        /// </summary>
        public static bool HasDb(ClientConnection connection)
        {
            return File.Exists(SaveFileName(connection, fpcf: true));
        }

        /// <summary>
        /// Deletes only the .fpcf copy; any failure, including a missing file, is ignored, and the
        /// recorded database version is left as it is.
        /// </summary>
        public static void EraseDb(ClientConnection connection)
        {
            var text = SaveFileName(connection, fpcf: true);
            try
            {
                File.Delete(text);
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Loads the version store on first use and returns an empty string for a serial with no
        /// recorded version.
        /// </summary>
        public static string DbVersion(ClientConnection connection)
        {
            lock (_dbVersions)
            {
                LoadDbVersions(connection);
                if (_dbVersions.TryGetValue(connection.SerialNumber, out var value))
                {
                    return value;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the saved .fpcf bytes. It returns null when ConfigPath is null or the read
        /// throws, for example because the file does not exist, so Get falls back to downloading.
        /// </summary>
        private byte[] LoadFromFile()
        {
            if (_connection.ConfigPath != null)
            {
                var fileName = SaveFileName(_connection, fpcf: true);
                try
                {
                    var array = File.ReadAllBytes(fileName);
                    if (array != null)
                    {
                        return array;
                    }
                }
                catch
                {
                    // ignored
                }
            }

            return null;
        }

        private async Task<IPEndPoint> GetAudioEndpoint(CancellationToken token)
        {
            var file = "foo.txt";
            var transport = new DatabaseLoaderTftpTransport(
                _connection,
                file,
                _user,
                _password,
                TftpPort,
                token);
            var array = await transport.Get();
            if (array != null)
            {
                var @string = Encoding.ASCII.GetString(array);
                var num = @string.IndexOf("VM1000 IP:", StringComparison.InvariantCulture);
                // Returns null when the marker is missing or no NUL follows it, so the text must
                // be NUL-terminated after the address.
                if (num != -1)
                {
                    num = @string.IndexOf(':', num) + 1;
                    var num2 = @string.IndexOf('\0', num);
                    if (num2 != -1)
                    {
                        return new IPEndPoint(IPAddress.Parse(@string.Substring(num, num2 - num).Trim()), TftpPort);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Serials longer than seven characters are compared by their first five; shorter ones are
        /// compared whole. So "GTSA7123" matches, "GTSA7" itself matches, but "GTSA71" and
        /// "GTSA712" do not.
        /// </summary>
        private bool IsGtsa()
        {
            var text = _connection.SerialNumber.ToString();
            text = ((text.Length > 7) ? text.Substring(0, 5) : text);
            return text.Equals(GtsaPrefix);
        }

        /// <summary>
        /// Builds the path of the saved database under ConfigPath, rewriting a leading "IPX" as
        /// "IPA". For example, serial "IPX0042" gives "IPA0042.fpcf", or "IPA0042.bin" when fpcf is
        /// false.
        /// </summary>
        private static string SaveFileName(ClientConnection connection, bool fpcf)
        {
            var text = connection.SerialNumber;
            if (text.StartsWith("IPX", StringComparison.InvariantCulture))
            {
                text = "IPA" + text.Substring(3);
            }

            return Path.Combine(connection.ConfigPath, text + (fpcf ? ".fpcf" : ".bin"));
        }

        /// <summary>
        /// Callers must hold the _dbVersions lock. Reads panelDbVersions.dat, reverses DataHash on
        /// it and adds one entry per child element, using the element name as serial and its text
        /// as version. Any failure is swallowed; a duplicate element name makes Add throw partway,
        /// leaving only the entries read so far.
        /// </summary>
        private static void LoadDbVersions(ClientConnection connection)
        {
            if (!_loadedDbVersions)
            {
                _loadedDbVersions = true;
                try
                {
                    using (MemoryStream memoryStream = new MemoryStream(
                               DataHash.Unhash(
                                   File.ReadAllBytes(Path.Combine(connection.ConfigPath!, "panelDbVersions.dat")))))
                    {
                        var xelement = XElement.Load(memoryStream);
                        foreach (var item in xelement.Elements())
                        {
                            _dbVersions.Add(item.Name.LocalName, item.Value);
                        }
                    }
                }
                catch
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// Updates the serial's entry in memory, then rewrites the whole file as a "root" element
        /// with one child per serial, passed through DataHash. Serial numbers become XML element
        /// names, so a serial that is not a valid XML name makes XElement throw. The file is then
        /// not rewritten, while the in-memory entry keeps the new value.
        /// </summary>
        private static void InsertDbVersion(ClientConnection connection, string dbVersion)
        {
            lock (_dbVersions)
            {
                LoadDbVersions(connection);
                _dbVersions.AddOrReplace(connection.SerialNumber, dbVersion);
                try
                {
                    var path = Path.Combine(connection.ConfigPath!, "panelDbVersions.dat");
                    var xelement = new XElement(
                        "root",
                        from kv in _dbVersions
                        select new XElement(kv.Key, kv.Value));
                    var xdocument = new XDocument(xelement);
                    var memoryStream = new MemoryStream();
                    xdocument.Save(memoryStream);
                    var bytes = DataHash.Hash(memoryStream.ToArray());
                    File.WriteAllBytes(path, bytes);
                }
                catch
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// Callbacks are forwarded to the transport of the active request and dropped when none is
        /// running.
        /// </summary>
        void IDatabaseLoader.OnTftpData(
            ClientConnection connection,
            uint block,
            byte[] data,
            bool needsAck)
        {
            _loader?.OnTftpData(connection, block, data, needsAck);
        }

        void IDatabaseLoader.OnTftpDataAck(ClientConnection connection, uint block)
        {
            _loader?.OnTftpDataAck(connection, block);
        }

        void IDatabaseLoader.OnTftpHeader(ClientConnection connection, byte[] data)
        {
            _loader?.OnTftpHeader(connection, data);
        }

        void IDatabaseLoader.OnTftpDone(ClientConnection connection)
        {
            _loader?.OnTftpDone(connection);
        }

        void IDatabaseLoader.OnTftpAbort(ClientConnection connection, string reason)
        {
            _loader?.OnTftpAbort(connection, reason);
        }
    }

    /// <summary>
    /// Moves one file over the connection's own channel. Requests go out through ClientConnection,
    /// and replies come back through the IDatabaseLoader callbacks, which fill the streams and set
    /// the flags that Get and Put poll. One instance handles one request at a time, because all
    /// progress lives in these fields.
    /// </summary>
    internal sealed class DatabaseLoaderEncryptedTransport : IDatabaseLoaderTransport, IDisposable, IDatabaseLoader
    {
        private readonly ClientConnection _connection;

        /// <summary>
        /// Restarted by every callback that carries traffic, so each timeout measures silence since
        /// the last message rather than total transfer time.
        /// </summary>
        private readonly Stopwatch _timer = new Stopwatch();

        /// <summary>
        /// Allowed silence before a wait gives up: 5 seconds.
        /// </summary>
        private readonly TimeSpan _responseWait = TimeSpan.FromSeconds(5.0);

        private readonly CancellationToken _token;

        private string _file;

        /// <summary>
        /// The block number the next OnTftpData must carry; Get resets it to 1.
        /// </summary>
        private int _currentReceiveBlock;

        /// <summary>
        /// Set by an abort or an out-of-order block, and polled by the wait loops.
        /// </summary>
        private bool _failed;

        private bool _dataDone;

        private bool _headerDone;

        /// <summary>
        /// Set by OnTftpDataAck and cleared by Put after each block it sends.
        /// </summary>
        private bool _acked;

        private MemoryStream _headerStream;

        private MemoryStream _dataStream;

        private bool _needsAck;

        public DatabaseLoaderEncryptedTransport(
            ClientConnection connection,
            string file,
            string user,
            string password,
            bool needsAck,
            CancellationToken token)
        {
            _connection = connection;
            // The same "user_password.file" naming as the TFTP transport, e.g. "u_p.Fenrevel_cfg".
            _file = user + "_" + password + "." + file;
            _token = token;
            _needsAck = needsAck;
        }

        public void Dispose()
        {
            _headerStream?.Dispose();
            _dataStream?.Dispose();
        }

        /// <summary>
        /// Runs in two phases. It first waits for a header of at least 14 bytes and, for login
        /// files, checks that the header starts with "Login Success". It then waits for OnTftpDone
        /// and returns the collected data. Timeouts, aborts, block-order errors and short headers
        /// return null, while cancellation during a wait normally surfaces as an
        /// OperationCanceledException from Task.Delay.
        /// </summary>
        public async Task<byte[]> Get()
        {
            _currentReceiveBlock = 1;
            _failed = false;
            _dataDone = false;
            _headerDone = false;
            // The streams are recreated so a second Get on the same instance, as Put performs,
            // starts empty.
            _headerStream?.Dispose();
            _dataStream?.Dispose();
            _headerStream = new MemoryStream();
            _dataStream = new MemoryStream();
            _connection.SendTFTPRead(_file, 1);
            _timer.Restart();
            while (!_headerDone && !_token.IsCancellationRequested)
            {
                await Task.Delay(10, _token);
                if (_timer.ElapsedMilliseconds > _responseWait.TotalMilliseconds)
                {
                    return null;
                }
            }

            var array = _headerStream.ToArray();
            // The length check comes first, so a header of exactly 13 bytes is rejected even if it
            // reads "Login Success".
            if (array.Length >= 14)
            {
                // Only files whose name contains "Fenrevel_login" need the success text; any other
                // file accepts any header of 14 or more bytes.
                if (_file.Contains("Fenrevel_login") && Encoding.ASCII.GetString(array, 0, 13) != "Login Success")
                {
                    return null;
                }
            }
            else
            {
                return null;
            }

            _headerStream.Dispose();
            _headerStream = null;
            // The data phase gets its own silence window, and each received block restarts it.
            _timer.Restart();
            while (!_dataDone && !_token.IsCancellationRequested)
            {
                await Task.Delay(10, _token);
                if (_failed || _timer.ElapsedMilliseconds > _responseWait.TotalMilliseconds)
                {
                    return null;
                }
            }

            if (_dataStream != null)
            {
                var result = _dataStream.ToArray();
                _dataStream.Dispose();
                _dataStream = null;
                return result;
            }

            return null;
        }

        /// <summary>
        /// First logs in by reading the login variant of the file name, for example
        /// "u_p.Fenrevel_cfg" becomes "u_p.Fenrevel_login". It then sends a write request, checks
        /// the reply header, and sends the data in 512-byte blocks numbered from 1, waiting for an
        /// ack after each block. Example: 1300 bytes go out as blocks 1, 2 and 3 of 512, 512 and
        /// 276 bytes. It returns false at the first failed check or timeout.
        /// </summary>
        public async Task<bool> Put(byte[] data, TftpClient.UpdateProgress onProgress)
        {
            var oldFile = _file;
            // Only names containing "Fenrevel_cfg" change; for any other file the login read
            // fetches the file itself.
            _file = _file.Replace("Fenrevel_cfg", "Fenrevel_login");
            var array = await Get();
            _file = oldFile;
            if (_failed || array == null)
            {
                return false;
            }

            // This array is the body returned by Get, so the login file's contents must start with
            // "Login Success" as well as its header.
            if (array.Length >= 14)
            {
                if (Encoding.ASCII.GetString(array, 0, 13) != "Login Success")
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            _headerDone = false;
            // Get disposed and nulled the header stream, so OnTftpHeader needs a fresh one to
            // record the reply to the write request.
            _headerStream = new MemoryStream();
            _connection.SendTFTPWrite(_file);
            _timer.Restart();
            _failed = false;
            while (!_headerDone && !_token.IsCancellationRequested)
            {
                await Task.Delay(10, _token);
                if (_failed || _timer.ElapsedMilliseconds > _responseWait.TotalMilliseconds)
                {
                    return false;
                }
            }

            array = _headerStream.ToArray();
            if (array.Length >= 14)
            {
                if (Encoding.ASCII.GetString(array, 0, 13) != "Login Success")
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            var block = 1u;
            _acked = false;
            _timer.Restart();
            // Empty data skips the loop and reports success without sending any block.
            for (var i = 0; i < data.Length; i += 512)
            {
                if (_failed || _timer.ElapsedMilliseconds > _responseWait.TotalMilliseconds)
                {
                    return false;
                }

                array = new byte[Math.Min(512, data.Length - i)];
                Buffer.BlockCopy(data, i, array, 0, array.Length);
                _connection.SendTFTPData(block++, array, _needsAck);
                while (!_acked)
                {
                    // Blocks this thread in 50 ms steps, and only _failed and the timer end the
                    // wait, since the token is not checked here; each ack restarts the timer.
                    Task.Delay(50).Wait();
                    if (_failed || _timer.ElapsedMilliseconds > _responseWait.TotalMilliseconds)
                    {
                        return false;
                    }
                }

                _acked = false;
            }

            return true;
        }

        /// <summary>
        /// A block with an unexpected number sets _failed but is still appended. Get sees the flag
        /// on its next poll and returns null, discarding the data. The ack depends on the needsAck
        /// argument of this call, not on the field.
        /// </summary>
        void IDatabaseLoader.OnTftpData(
            ClientConnection connection,
            uint block,
            byte[] data,
            bool needsAck)
        {
            _timer.Restart();
            // The post-increment means every block advances the expectation, so after a gap later
            // blocks also mismatch.
            if (_currentReceiveBlock++ != block)
            {
                _failed = true;
            }

            _dataStream.Write(data, 0, data.Length);
            if (needsAck)
            {
                _connection.SendTFTPDataAck(block);
            }
        }

        void IDatabaseLoader.OnTftpDataAck(ClientConnection connection, uint block)
        {
            _timer.Restart();
            _acked = true;
        }

        /// <summary>
        /// Get stops waiting at the first header, so a header split across several calls would be
        /// read only as far as had arrived.
        /// </summary>
        void IDatabaseLoader.OnTftpHeader(ClientConnection connection, byte[] data)
        {
            _timer.Restart();
            _headerStream.Write(data, 0, data.Length);
            _headerDone = true;
        }

        /// <summary>
        /// Does not restart the timer; it only ends the data wait loop.
        /// </summary>
        void IDatabaseLoader.OnTftpDone(ClientConnection connection)
        {
            _dataDone = true;
        }

        void IDatabaseLoader.OnTftpAbort(ClientConnection connection, string reason)
        {
            _failed = true;
        }
    }

    /// <summary>
    /// Downloads the "Fenrevel_ds_csv" file and parses it into a DSDB, selecting the transport from
    /// Encrypted. Non-encrypted reads use port 69 directly, so the FenrevelPanelTftpPort variable
    /// does not apply here.
    /// </summary>
    internal class DatabaseLoaderSensitivity : IDatabaseLoader
    {
        private readonly string _user;

        private readonly string _password;

        private readonly ClientConnection _connection;

        private bool _needsAck;

        private IDatabaseLoader _loader;

        public DatabaseLoaderSensitivity(
            ClientConnection connection,
            string user,
            string password,
            bool needsAck)
        {
            _connection = connection;
            _user = user;
            _password = password;
            _needsAck = needsAck;
        }

        public async Task<DSDB> Get(CancellationToken token)
        {
            IDatabaseLoaderTransport transport;
            if (_connection.Encrypted)
            {
                var databaseLoader = new DatabaseLoaderEncryptedTransport(
                    _connection,
                    "Fenrevel_ds_csv",
                    _user,
                    _password,
                    _needsAck,
                    token);
                transport = databaseLoader;
                _loader = databaseLoader;
            }
            else
            {
                var databaseLoader = new DatabaseLoaderTftpTransport(
                    _connection,
                    "Fenrevel_ds_csv",
                    _user,
                    _password,
                    69,
                    token);
                transport = databaseLoader;
                _loader = databaseLoader;
            }

            byte[] array;
            try
            {
                array = await transport.Get();
            }
            finally
            {
                _loader = null;
                transport.Dispose();
            }

            // A failed or timed-out transfer returns null before DSDB is constructed; Parse runs
            // before the result is returned.
            if (array == null)
            {
                return null;
            }

            DSDB dSDB = new DSDB(array);
            dSDB.Parse();
            return dSDB;
        }

        void IDatabaseLoader.OnTftpData(
            ClientConnection connection,
            uint block,
            byte[] data,
            bool needsAck)
        {
            _loader?.OnTftpData(connection, block, data, needsAck);
        }

        /// <summary>
        /// Acks are not forwarded; this loader only reads, and the encrypted read path does not
        /// wait on acks.
        /// </summary>
        void IDatabaseLoader.OnTftpDataAck(ClientConnection connection, uint block)
        {
        }

        void IDatabaseLoader.OnTftpHeader(ClientConnection connection, byte[] data)
        {
            _loader?.OnTftpHeader(connection, data);
        }

        void IDatabaseLoader.OnTftpDone(ClientConnection connection)
        {
            _loader?.OnTftpDone(connection);
        }

        void IDatabaseLoader.OnTftpAbort(ClientConnection connection, string reason)
        {
            _loader?.OnTftpAbort(connection, reason);
        }
    }
    /// <summary>
    /// Transfers a file with its own TftpClient to the connection's IP address, so it ignores every
    /// IDatabaseLoader callback, and disposal has nothing to release.
    /// </summary>
    internal class DatabaseLoaderTftpTransport : IDatabaseLoaderTransport, IDisposable, IDatabaseLoader
    {

        /// <summary>
        /// An IPX panel listening on this port keeps the configured TFTP port in Get.
        /// </summary>
        private const int PanelDefaultPort = 32000;

        private readonly IPEndPoint _endpoint;

        private readonly string _file;

        private readonly CancellationToken _token;

        private readonly IApplicationExit _exiter;

        private readonly ClientConnection _connection;

        private readonly int _port;

        public DatabaseLoaderTftpTransport(
            ClientConnection connection,
            string file,
            string user,
            string password,
            int port,
            CancellationToken token)
        {
            _connection = connection;
            _endpoint = connection.EndPoint;
            // Same "user_password.file" naming as the encrypted transport.
            _file = user + "_" + password + "." + file;
            _token = token;
            _exiter = connection.Exiter;
            _port = port;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// For serials starting with "IPX" whose endpoint port differs from 32000, the TFTP port is
        /// the endpoint port plus 1000. For example, endpoint port 32005 gives 33005, whatever port
        /// was configured. Otherwise the configured port is used. It returns null when the receive
        /// fails.
        /// </summary>
        public async Task<byte[]> Get()
        {
            var port = _port;
            if (_connection.SerialNumber.Length > 3 && _connection.SerialNumber.Substring(0, 3) == "IPX"
                && _connection.EndPoint.Port != PanelDefaultPort)
            {
                port = _connection.EndPoint.Port + 1000;
            }

            var tftpClient = new TftpClient(_endpoint.Address.ToString(), port, _exiter);
            using MemoryStream stream = new MemoryStream();
            if (await tftpClient.Receive(_file, _token, stream))
            {
                return stream.ToArray();
            }

            return null;
        }

        /// <summary>
        /// Uploads to the configured port, without the IPX port adjustment that Get applies, and
        /// reports progress through onProgress.
        /// </summary>
        public async Task<bool> Put(byte[] data, TftpClient.UpdateProgress onProgress)
        {
            var tftpClient = new TftpClient(_endpoint.Address.ToString(), _port, _exiter);
            return await tftpClient.Send(_file, _token, data, onProgress);
        }

        void IDatabaseLoader.OnTftpData(
            ClientConnection connection,
            uint block,
            byte[] data,
            bool needsAck)
        {
        }

        void IDatabaseLoader.OnTftpDataAck(ClientConnection connection, uint block)
        {
        }

        void IDatabaseLoader.OnTftpHeader(ClientConnection connection, byte[] data)
        {
        }

        void IDatabaseLoader.OnTftpDone(ClientConnection connection)
        {
        }

        void IDatabaseLoader.OnTftpAbort(ClientConnection connection, string reason)
        {
        }
    }
    /// <summary>
    /// Pairs a panel index with an IP address.
    /// </summary>
    public sealed class NetworkedPanelAddress
    {
        public int PanelIndex
        {
            get;
            set;
        }

        public IPAddress IpAddress
        {
            get;
            set;
        }

        public NetworkedPanelAddress()
        {
        }
    }

    /// <summary>
    /// Groups a named building's panel configurations with the network addresses of its panels.
    /// </summary>
    public sealed class BuildingData
    {
        public PanelConfiguration[] Panels
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Kept as a separate array from Panels; nothing in this class ties their lengths or order
        /// together.
        /// </summary>
        public NetworkedPanelAddress[] Addresses
        {
            get;
            set;
        }

        public BuildingData()
        {
        }

        public BuildingData(
            string name,
            NetworkedPanelAddress[] addresses,
            PanelConfiguration[] panels)
        {
            Name = name;
            Addresses = addresses;
            Panels = panels;
        }
    }

    /// <summary>
    /// Top-level holder for a set of buildings.
    /// </summary>
    public sealed class BuildingContainer
    {
        public BuildingData[] Buildings
        {
            get;
            set;
        }

        public BuildingContainer()
        {
        }
    }

    /// <summary>
    /// Pairs a DBMode value with the panel configuration it refers to.
    /// </summary>
    public sealed class DBStatus
    {
        public DBMode DbMode
        {
            get;
            set;
        }

        public PanelConfiguration Panel
        {
            get;
            set;
        }

        public DBStatus()
        {
        }
    }
}
