/*
 * Holds a device's network configuration and keeps it in step between incoming protocol structs, a
 * hashed XML settings file and the live Router. The configuration covers local addressing, a list
 * of routing entries, cloud credentials, the panel database password and the database version. The
 * SetConfiguration overloads copy a struct into this object and set the dirty flags; ApplyRoutes
 * later consumes those flags under _lock to rename the router, rebuild its routing table through
 * ApplyCallback and reopen active routes. Read runs from the constructor and loads both the
 * settings file and a separate ".psv" file of passive routes. Write saves everything except
 * passive routes, which AddPassiveRoute and RemovePassiveRoute persist at once. The RoutingConfig
 * list itself is the lock object for the route list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;
using Fenrevel.Core.App;
using Fenrevel.Licensing;
using Fenrevel.RennoVex.Network.FenrevelProtocol;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.RennoVex.Util;
using Fenrevel.Core.Files;

namespace Fenrevel.RennoVex.Network
{
    public sealed class DeviceConfiguration
    {
        #region Members

        /// <summary>
        /// Path of the settings file; the passive-route file uses the same path with ".psv"
        /// appended.
        /// </summary>
        private readonly string _fileName;
        /// <summary>
        /// When false, Read, Write and SavePassiveRoutes touch no files, and Read only marks the IP
        /// and routes as changed.
        /// </summary>
        private readonly bool _saveFile;
        /// <summary>
        /// Passed to each PassiveRoute that ApplyRoutes creates.
        /// </summary>
        private readonly IApplicationExit _exiter;
        private Router _router;

        public List<RoutingConfiguration> RoutingConfig { get; } = new();

        public string CloudUserName { get; set; } = string.Empty;
        public string CloudPassword { get; set; } = string.Empty;
        public string PanelDatabasePassword { get; set; } = string.Empty;
        public string DBVersion { get; set; } = string.Empty;

        /// <summary>
        /// Passive routes keyed by URI, holding each route's object type; locked on itself and
        /// merged into the router's table by ApplyRoutes.
        /// </summary>
        private readonly Dictionary<string, ObjectTypeId> _passiveRoutes = new();
        /// <summary>
        /// Dirty flags are set by Read and SetConfiguration and cleared by ApplyRoutes: _ipChanged
        /// drives renaming the router, _routesChanged drives rebuilding its table, and
        /// _configurationChanged drives closing and reopening active routes.
        /// </summary>
        private bool _ipChanged;
        private bool _routesChanged;
        private bool _configurationChanged;

        /// <summary>
        /// Gates all route work in ApplyRoutes; it is set once a settings file has been parsed or a
        /// configuration has been received.
        /// </summary>
        private bool _isConfigured;

        /// <summary>
        /// Serialises ApplyRoutes calls; the other methods lock RoutingConfig or _passiveRoutes
        /// instead.
        /// </summary>
        private readonly object _lock = new();

        #endregion Members

        #region Construction

        public DeviceConfiguration(Router router, IApplicationExit exiter, string fileName, string uri, int port, bool saveFile = true)
        {
            _exiter = exiter;
            LocalConfig = new LocalConfiguration(port, uri);
            _fileName = fileName;
            SettingsPath = Path.GetDirectoryName(fileName);
            _router = router;
            _saveFile = saveFile;
            try
            {
                // A failure to create the directory is ignored; Read and Write swallow their own
                // file errors as well.
                Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            }
            catch
            {
            }
            // Loads stored settings during construction, so LocalConfig and SettingsPath must
            // already be assigned at this point.
            Read();
        }

        #endregion Construction

        public string SettingsPath { get; private set; }
        public bool PasswordChanged { get; set; }

        #region Callbacks

        public Action OnChange { get; set; }

        #endregion Callbacks

        #region Configuration

        public int Port => LocalConfig.Port;

        public LocalConfiguration LocalConfig { get; }

        #endregion Configuration

        /// <summary>
        /// Called by ApplyRoutes with a copy of the router's table and with RoutingConfig under its
        /// lock; it must be set before ApplyRoutes runs with routes pending.
        /// </summary>
        public Action<Dictionary<string, Route>, List<RoutingConfiguration>> ApplyCallback { get; set; }

        /// <summary>
        /// Returns the UTF-8 text of the stored encrypted password, or empty when nothing is stored
        /// or decryption fails.
        /// </summary>
        public string DecryptedPanelDatabasePassword
        {
            get
            {
                if (!string.IsNullOrEmpty(PanelDatabasePassword) && Cryptography.LocalMachine.Decrypt(PanelDatabasePassword, [], out var passwordBytes))
                {
                    return Encoding.UTF8.GetString(passwordBytes);
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Applies a server configuration only when something relevant differs: any routing entry
        /// of a server type, a different DBVersion, or a different panel password. Otherwise
        /// nothing changes and OnChange is not raised.
        /// </summary>
        public void SetConfiguration(ServerConfigurationStruct configuration)
        {
            var newConfig = false;
            // newConfig is OR'd over every entry, so a single server-type entry is enough to force
            // the update.
            for (var i = 0; i < configuration.RoutingListLength(); ++i)
            {
                newConfig |= ObjectTypes.Get((ObjectTypeId)(int)configuration.RoutingList(i).Type).IsServer();
            }
            // Compares the decrypted stored password with the incoming plain text; the decrypted
            // check below decides PasswordChanged.
            if (newConfig || DBVersion != configuration.DBVersion || DecryptedPanelDatabasePassword != configuration.PanelDatabasePassword)
            {
                _configurationChanged = true;
                _isConfigured = true;
                DBVersion = configuration.DBVersion;
                // The |= keeps an earlier pending IP change pending even if this update reports
                // none.
                _ipChanged |= LocalConfig.Update(configuration.Addressing);

                // Cloud credentials are encrypted again on every applied update, whether or not
                // they changed.
                CloudUserName = Cryptography.LocalMachine.Encrypt(configuration.CloudUserName, string.Empty);
                CloudPassword = Cryptography.LocalMachine.Encrypt(configuration.CloudPassword, string.Empty);

                if (DecryptedPanelDatabasePassword != configuration.PanelDatabasePassword)
                {
                    // An empty incoming password is stored as empty rather than encrypted, and
                    // DecryptedPanelDatabasePassword then yields empty for it.
                    if (string.IsNullOrEmpty(configuration.PanelDatabasePassword))
                    {
                        PanelDatabasePassword = string.Empty;
                    }
                    else
                    {
                        PanelDatabasePassword = Cryptography.LocalMachine.Encrypt(configuration.PanelDatabasePassword, string.Empty);
                    }
                    // Nothing in this class clears the flag again; Write persists it as 1 or 0.
                    PasswordChanged = true;
                }

                lock (RoutingConfig)
                {
                    _routesChanged = true;
                    // Entries are replaced wholesale; Clear takes no lock itself, so it runs
                    // inside this one.
                    Clear();
                    for (var i = 0; i < configuration.RoutingListLength(); ++i)
                    {
                        var routingEntry = new RoutingConfiguration(configuration.RoutingList(i));
                        RoutingConfig.Add(routingEntry);
                    }
                }
                // Raised after the list lock has been released.
                OnChange?.Invoke();
            }
        }

        /// <summary>
        /// Unlike the server overload, applies unconditionally, empties the routing list without
        /// adding entries, and does not raise OnChange.
        /// </summary>
        public void SetConfiguration(AudioServerConfigurationStruct configuration)
        {
            _configurationChanged = true;
            _isConfigured = true;
            DBVersion = configuration.DBVersion;
            _ipChanged |= LocalConfig.Update(configuration.Addressing);

            _routesChanged = true;
            Clear();
        }

        /// <summary>
        /// Fills an outgoing struct; each secret is copied only when decryption succeeds, otherwise
        /// that struct field is left as it was.
        /// </summary>
        public void GetConfiguration(ServerConfigurationStruct configuration)
        {
            configuration.DBVersion = DBVersion;
            LocalConfig.Get(configuration.Addressing);
            if (Cryptography.LocalMachine.Decrypt(CloudUserName, [], out var cloudUserNameBytes))
            {
                configuration.CloudUserName = Encoding.UTF8.GetString(cloudUserNameBytes);
            }
            if (Cryptography.LocalMachine.Decrypt(CloudPassword, [], out var cloudUserPasswordBytes))
            {
                configuration.CloudPassword = Encoding.UTF8.GetString(cloudUserPasswordBytes);
            }
            if (Cryptography.LocalMachine.Decrypt(PanelDatabasePassword, [], out var panelDatabasePasswordBytes))
            {
                configuration.PanelDatabasePassword = Encoding.UTF8.GetString(panelDatabasePasswordBytes);
            }

            lock (RoutingConfig)
            {
                // The list is sized first and then filled by index in RoutingConfig order.
                configuration.RoutingListCreate(RoutingConfig.Count, configuration.Buffer);
                var i = 0;
                foreach (var route in RoutingConfig)
                {
                    route.Get(configuration.RoutingList(i++));
                }
            }
        }

        public void GetConfiguration(AudioServerConfigurationStruct configuration)
        {
            configuration.DBVersion = DBVersion;
            LocalConfig.Get(configuration.Addressing);
        }

        /// <summary>
        /// Names only the first entry that has no URI prefix; any later entries without one are
        /// left unchanged.
        /// </summary>
        public void SetLocalURI(string name)
        {
            lock (RoutingConfig)
            {
                foreach (var config in RoutingConfig)
                {
                    if (string.IsNullOrEmpty(config.UriPrefix))
                    {
                        config.UriPrefix = name;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the endpoint of the first entry without a URI prefix, which is the same entry
        /// SetLocalURI names, or null when every entry has a prefix.
        /// </summary>
        public IPEndPoint GetEndpointOfNull
        {
            get
            {
                lock (RoutingConfig)
                {
                    foreach (var config in RoutingConfig)
                    {
                        if (string.IsNullOrEmpty(config.UriPrefix))
                        {
                            return config.EndPoint;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Pushes pending changes into the router. always forces both the name/URI step and the
        /// table rebuild, but the reopen step runs only when _configurationChanged is set. No route
        /// work happens until _isConfigured is true.
        /// </summary>
        public void ApplyRoutes(bool always)
        {
            lock (_lock)
            {
                if (always || _ipChanged)
                {
                    _ipChanged = false;
                    _router.Name = LocalConfig.DeviceName;
                    _router.Uri = LocalConfig.UriPrefix;
                }

                if (_isConfigured)
                {
                    Dictionary<string, Route> routingTable;
                    if (always || _routesChanged)
                    {
                        _routesChanged = false;
                        // The table is copied under the router's lock so ApplyCallback can edit
                        // the copy without holding that lock.
                        lock (_router.RoutingTable)
                        {
                            routingTable = new (_router.RoutingTable);
                        }
                        lock (RoutingConfig)
                        {
                            ApplyCallback(routingTable, RoutingConfig);
                        }
                        var newRoutes = new List<Route>();
                        // A passive route already in the table is taken out of the copy given to
                        // ResetConfiguration; one that is missing is created as a new PassiveRoute
                        // and added first. Example: with passives "/a" and "/b" and "/a" in the
                        // table, "/a" is removed from the copy and "/b" is created.
                        lock (_passiveRoutes)
                        {
                            foreach (var route in _passiveRoutes)
                            {
                                if (routingTable.ContainsKey(route.Key))
                                {
                                    routingTable.Remove(route.Key);
                                }
                                else
                                {
                                    Route p = new PassiveRoute(route.Value, string.Empty, _router, _exiter, route.Key);
                                    newRoutes.Add(p);
                                }
                            }
                        }

                        // Router.Add is called after the _passiveRoutes lock has been released.
                        foreach (var route in newRoutes)
                        {
                            _router.Add(route);
                        }
                        _router.ResetConfiguration(routingTable);
                    }

                    if (_configurationChanged)
                    {
                        _configurationChanged = false;
                        // Active routes are collected under the table lock and reopened only after
                        // it is released.
                        var oldRoutes = new List<Route>();
                        lock (_router.RoutingTable)
                        {
                            foreach (var route in _router.RoutingTable)
                            {
                                if (route.Value.IsActive)
                                {
                                    oldRoutes.Add(route.Value);
                                }
                            }
                        }
                        foreach (var route in oldRoutes)
                        {
                            // Close & Reopen all active routes
                            route.Close();
                            route.Open();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads passive routes, then the hashed XML file. Children of the root named DBVersion,
        /// local, cloudConfig and panel fill those settings; every other element is read as a
        /// routing entry, and entries of a server type are dropped.
        /// </summary>
        public void Read()
        {
            if (_saveFile)
            {
                LoadPassiveRoutes();
                // Any exception, such as a missing file, ends loading; entries read before it
                // remain in place.
                try
                {
                    var buffer = File.ReadAllBytes(_fileName);
                    buffer = DataHash.Unhash(buffer);
                    // A null from Unhash loads nothing and leaves _isConfigured false.
                    if (buffer != null)
                    {
                        var doc = new XmlDocument();
                        var ms = new MemoryStream(buffer);
                        doc.Load(ms);

                        lock (RoutingConfig)
                        {
                            // Only the document's first child is walked; non-element nodes such as
                            // comments are skipped.
                            foreach (var node in doc.ChildNodes[0])
                            {
                                if (node.GetType() == typeof(XmlElement))
                                {
                                    var elem = node as XmlElement;
                                    if (elem.Name == "DBVersion")
                                    {
                                        DBVersion = elem.InnerText;
                                    }
                                    else if (elem.Name == "local")
                                    {
                                        LocalConfig.Update(elem);
                                    }
                                    else if (elem.Name == "cloudConfig")
                                    {
                                        // Stored exactly as read, which are the same encrypted
                                        // strings that Write saved.
                                        CloudUserName = elem.GetAttribute("userName");
                                        CloudPassword = elem.GetAttribute("password");

                                    }
                                    else if (elem.Name == "panel")
                                    {
                                        PanelDatabasePassword = elem.GetAttribute("databasePassword");
                                        if (int.TryParse(elem.GetAttribute("passwordChanged"), out var pc))
                                        {
                                            // The |= means a stored 0 never clears a true already
                                            // held in memory.
                                            PasswordChanged |= pc != 0;
                                        }
                                    }
                                    else
                                    {
                                        // The local port serves as the default; Update overwrites
                                        // it when the element has a Port child.
                                        var routingConfig = new RoutingConfiguration(Port);
                                        routingConfig.Update(elem);
                                        if (!ObjectTypes.Get(routingConfig.Type).IsServer())
                                        {
                                            RoutingConfig.Add(routingConfig);
                                        }
                                    }
                                }
                            }
                        }
                        _isConfigured = true;
                    }
                }
                catch
                {
                }
            }
            // Set even when nothing loaded, so the first ApplyRoutes always sets the router's name
            // and URI; the route rebuild still needs _isConfigured.
            _ipChanged = true;
            _routesChanged = true;
        }

        /// <summary>
        /// Builds a "data" root containing the local, DBVersion, cloudConfig, panel and routing
        /// elements, passes the XML bytes through DataHash.Hash and writes them. Errors are
        /// ignored, and passive routes are not included.
        /// </summary>
        public void Write()
        {
            if (_saveFile)
            {
                try
                {
                    var doc = new XmlDocument();
                    var data = doc.CreateElement("data");
                    doc.AppendChild(data);

                    var eLocal = LocalConfig.Get(doc);
                    data.AppendChild(eLocal);

                    var eDBVersion = doc.CreateElement("DBVersion");
                    eDBVersion.InnerText = DBVersion;
                    data.AppendChild(eDBVersion);

                    var eCloudConfig = doc.CreateElement("cloudConfig");
                    eCloudConfig.SetAttribute("userName", CloudUserName);
                    eCloudConfig.SetAttribute("password", CloudPassword);
                    data.AppendChild(eCloudConfig);

                    var ePanel = doc.CreateElement("panel");
                    ePanel.SetAttribute("databasePassword", PanelDatabasePassword);
                    ePanel.SetAttribute("passwordChanged", (PasswordChanged ? 1 : 0).ToString(CultureInfo.InvariantCulture));
                    data.AppendChild(ePanel);

                    lock (RoutingConfig)
                    {
                        foreach (var rc in RoutingConfig)
                        {
                            var eRc = rc.Get(doc);
                            data.AppendChild(eRc);
                        }
                    }
                    var ms = new MemoryStream();
                    doc.Save(ms);
                    var hash = DataHash.Hash(ms.ToArray());
                    File.WriteAllBytes(_fileName, hash);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Takes no lock of its own.
        /// </summary>
        public void Clear()
        {
            RoutingConfig.Clear();
        }

        /// <summary>
        /// A duplicate URI is ignored and nothing is written, so the first type recorded for a URI
        /// is kept. Each new entry rewrites the whole ".psv" file.
        /// </summary>
        public void AddPassiveRoute(Route route)
        {
            lock (_passiveRoutes)
            {
                if (!_passiveRoutes.ContainsKey(route.Uri))
                {
                    _passiveRoutes[route.Uri] = route.Type;
                    SavePassiveRoutes();
                }
            }
        }

        /// <summary>
        /// An unknown prefix causes no write.
        /// </summary>
        public void RemovePassiveRoute(string uriPrefix)
        {
            lock (_passiveRoutes)
            {
                if (_passiveRoutes.ContainsKey(uriPrefix))
                {
                    _ = _passiveRoutes.Remove(uriPrefix);
                    SavePassiveRoutes();
                }
            }
        }

        #region Passive routes

        /// <summary>
        /// Writes each entry as "uri type|" with the type as an invariant integer, for example "/x
        /// 5|/y 7|". Callers already hold the _passiveRoutes lock, and taking it again here is
        /// allowed because Monitor locks are re-entrant.
        /// </summary>
        private void SavePassiveRoutes()
        {
            if (_saveFile)
            {
                var buffer = new StringBuilder();
                lock (_passiveRoutes)
                {
                    foreach (var route in _passiveRoutes)
                    {
                        buffer.Append(route.Key);
                        buffer.Append(' ');
                        buffer.Append(((int)route.Value).ToString(CultureInfo.InvariantCulture));
                        buffer.Append('|');
                    }
                }
                try
                {
                    var bytes = DataHash.HashString(buffer.ToString());
                    File.WriteAllBytes(_fileName + ".psv", bytes);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Splits on '|', and the trailing empty piece has no space, so it is skipped. The type is
        /// the last space-separated token and the URI is everything before the last space. For
        /// example, "/a b 3" gives type 3 and URI route[..^2] = "/a b". A parse error stops loading
        /// but keeps entries read so far.
        /// </summary>
        private void LoadPassiveRoutes()
        {
            try
            {
                var bytes = File.ReadAllBytes(_fileName + ".psv");
                if (bytes != null)
                {
                    var passiveRouteString = DataHash.UnhashString(bytes);
                    if (passiveRouteString != null)
                    {
                        var routes = passiveRouteString.Split('|');
                        foreach (var route in routes)
                        {
                            var parts = route.Split(' ');
                            if (parts.Length >= 2)
                            {
                                var type = int.Parse(parts[^1], CultureInfo.InvariantCulture);
                                var uri = route[..^(parts[^1].Length + 1)];
                                lock (_passiveRoutes)
                                {
                                    _passiveRoutes[uri] = (ObjectTypeId)type;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        #endregion Passive routes
    }
}
