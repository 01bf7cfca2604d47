/*
 * Builds and links the server's parts for one product type: logging, a router keyed from the key
 * file, a version store, a saved device configuration, and a local route, which is opened before
 * it is given to the router. The router is opened last. Afterwards the class reads panel status
 * from the router's routing table and passes cloud, signal and configuration calls to the local
 * route. Start runs a background loop that, only for the cloud server product, sets the cloud
 * feature level from the license every minute until Stop cancels it.
 */
using Fenrevel.Core.App;
using Fenrevel.Licensing;
using Fenrevel.Panels.Common;
using Fenrevel.RennoVex.Logging;
using Fenrevel.RennoVex.Network;
using Fenrevel.RennoVex.Network.FenrevelProtocol;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.RennoVex.Util;
using System.Net.Sockets;

namespace Fenrevel.FenrevelServer;

public sealed class Server : IDisposable
{
    private readonly DeviceConfiguration _config;
    private readonly LocalServerRoute _localRoute;
    private readonly Router _router;
    private readonly DBVersionStore _versionStore;
    private readonly ProductTypeId _productType;
    private readonly ServerLogging _logging;
    private readonly IApplicationExit _exiter;
    /// <summary>
    /// Null until Start creates it, and set back to null by Stop, so each Start uses a new token
    /// source.
    /// </summary>
    private CancellationTokenSource? _cancellationTokenSource;

    public Server(IApplicationExit exiter, ProductTypeId productType, bool allowClients, uint cloudFeatureLevel, bool IpaSupport)
    {
        _exiter = exiter;

        //whether standalone or networked, store all server data at this path
        _productType = productType;
        string workingDirectory = ProductTypes.Get(ProductTypeId.CloudSetup).DataPath;

        ServerPaths paths = new(productType);

        _logging = new(productType, exiter);

        _router = new Router(paths.KeyFilePath, exiter);
        // The version store takes the router, so the router has to be built first.
        _versionStore = new(paths.PanelDBVersionPath, _router);

        //Don't fully prepare the configuration until everything else is ready...
        _config = new(
            _router,
            exiter,
            paths.SettingsPath,
            string.Empty,
            32001,
            saveFile: true
        );

        //The configuration supplies the link key to use for connecting to panels
        _router.Config = _config;

        // The lambda reads the public OnDescriptionLoaded property each time it fires, so a
        // handler set after construction still gets events, and with no handler set nothing is
        // called.
        _localRoute = new(productType, _versionStore, _config, _router, exiter, String.Empty, _logging, allowClients, cloudFeatureLevel, IpaSupport)
        {
            OnDescriptionLoaded = (address, description) => OnDescriptionLoaded?.Invoke(address, description)
        };

        _localRoute.Open();

        //Set the device's local route to the newly minted route
        _router.LocalRoute = _localRoute;

        // The port is copied from the finished configuration before the router is opened below.
        _router.Port = _config.Port;

        // Do not tie port forwarding to success in opening the UPNP tunnel.
        _router.Open(_productType != ProductTypeId.CloudConstanza);
    }

    public bool IsRunning => _router?.IsRunning ?? false;

    /// <summary>
    /// Returns the probe state of the first panel route whose endpoint address matches ipAddress,
    /// or Monitoring when no panel route matches.
    /// </summary>
    public ProbeState LookupProbeStatus(string ipAddress)
    {
        // The routing table stays locked for the whole loop, so the search runs on a stable view
        // of the table.
        lock (_router.RoutingTable)
        {
            foreach (Route value in _router.RoutingTable.Values)
            {
                if (value is PanelRoute route)
                {
                    if (route.PanelConnection.EndPoint.Address.ToString() == ipAddress)
                    {
                        return route.PanelConnection.ProbeState;
                    }
                }
            }
        }

        return ProbeState.Monitoring;
    }

    /// <summary>
    /// TFTP is aborted and the monitor loop is cancelled before the router and the local route are
    /// disposed, and logging is disposed last.
    /// </summary>
    public void Dispose()
    {
        _localRoute.AbortTftp();
        Stop();
        _router.Dispose();
        _localRoute.Dispose();
        _logging.Dispose();
    }

    public Action<string, string> OnDescriptionLoaded
    {
        get;
        set;
    }
    
    public int PanelCount => _localRoute?.PanelCount ?? 0;

    public bool CloudIsConfigured => _localRoute.CloudIsConfigured();
    public string CloudAddress => _localRoute.CloudAddress();

    public string CloudConfigurationTrouble => _localRoute.CloudConfigurationTrouble;
    public string CloudConnectionTrouble => _localRoute.CloudConnectionTrouble;
    public string CloudAlternateHostname => _localRoute.CloudAlternateHostname();

    /// <summary>
    /// The getter and setter both go to the local route, and Monitor sets this value on each pass.
    /// </summary>
    public uint CloudFeatureLevel
    {
        get => _localRoute.CloudFeatureLevel();
        set => _localRoute.CloudFeatureLevel(value);
    }

    public System.Collections.Concurrent.ConcurrentDictionary<string, LocalSignal> LocalSignals => _localRoute.LocalSignals();

    private async Task Monitor(CancellationToken cancellationToken)
    {
        // Application has nothing to change at runtime
        if (_productType != ProductTypeId.CloudServer)
            return;

        while (!cancellationToken.IsCancellationRequested)
        {
            uint level = 0;
            // The license is read again on every pass, so a change in subscription or features
            // takes effect within one interval.
            SoftwareLicense license = new(LicensedProducts.PANEL_NET);

            // Level 1 needs an unexpired subscription without the technical support feature. An
            // expired license, or one that has that feature, gives level 0.
            if (!license.IsSubscriptionExpired && !license.HasFeature(RennoVexFeatures.PN_Technical_Support))
                level = 1;

            CloudFeatureLevel = level;

            // Task.WhenAny wraps the delay so that cancelling ends the wait without throwing, and
            // the loop condition then exits.
            await Task.WhenAny(Task.Delay(60000, cancellationToken));
        }
    }

    public void Start()
    {
        _cancellationTokenSource = new();
        // The loop runs on the thread pool, and its errors go to TaskExceptionLogger together with
        // the exiter.
        TaskExceptionLogger.WithLoggingAndStop(Task.Run(async () => await Monitor(_cancellationTokenSource.Token)), _exiter);
    }

    public void Stop()
    {
        // The null-conditional calls make Stop do nothing when Start was never called or when Stop
        // has already run.
        _cancellationTokenSource?.Cancel();
        _cancellationTokenSource?.Dispose();
        _cancellationTokenSource = null;
    }

    public void SetLinkName(string name)
    {
        _localRoute.SetLinkName(name);
    }

    public void SetConfiguration(ServerConfigurationStruct config)
    {
        //Send the configuration change to the server object
        //Server change in config requires panel-side status repaint
        _localRoute.SetConfiguration(config);

        // Constanza applies routes straight from the configuration. Other products start a router
        // refresh that is not awaited, so this method returns before the refresh ends.
        if (_productType == ProductTypeId.CloudConstanza)
        {
            _config.ApplyRoutes(true);
        }
        else
        {
            TaskExceptionLogger.WithLoggingAndStop(Task.Run(async () => await _router.Refresh(true)), _exiter);
        }
    }

    public void SendLocalSignal(SignalTypeId signalType, string signalName, bool offNormal)
    {
        // The overload without an id sends an empty signal id.
        SendLocalSignal(signalType, string.Empty, signalName, offNormal);
    }

    public void SendLocalSignal(SignalTypeId signalType, string signalId, string signalName, bool offNormal)
    {
        _localRoute.SendLocalSignal(signalType, signalId, signalName, offNormal);
    }

    /// <summary>
    /// Fills the caller's dictionary, keyed by the last URI segment, with each panel route's online
    /// flag. Dictionary.Add throws if a key is already there, for example when two routes end in
    /// the same segment.
    /// </summary>
    public void PanelStatus(Dictionary<string, bool> panelSet)
    {
        lock (_router.RoutingTable)
        {
            foreach (Route route in _router.RoutingTable.Values)
            {
                switch (route.Type)
                {
                    case ObjectTypeId.Afc50:
                    case ObjectTypeId.Afc100:
                    case ObjectTypeId.Afc1000:
                    case ObjectTypeId.Ipa60:
                    case ObjectTypeId.Ipa100:
                    case ObjectTypeId.Ipa4000:
                    case ObjectTypeId.Arc100:
                    case ObjectTypeId.Pfc4064:
                    case ObjectTypeId.Pfc6006:
                        // Skip first (empty string) slash if present and split
                        string[] v = route.Uri.Substring(1).Split('/');

                        // For the Uri "/site/panel7", Substring(1) gives "site/panel7", splitting
                        // gives ["site","panel7"], and the key is "panel7".
                        panelSet.Add(v.Last(), route.Online);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Uses the same last-segment keys as PanelStatus, but the value is whether the panel reports a
    /// bad serial number.
    /// </summary>
    public void SerialNumberStatus(Dictionary<string, bool> serialSet)
    {
        foreach (Route route in _router.RoutingTable.Values)
        {
            switch (route.Type)
            {
                case ObjectTypeId.Afc50:
                case ObjectTypeId.Afc100:
                case ObjectTypeId.Afc1000:
                case ObjectTypeId.Ipa60:
                case ObjectTypeId.Ipa100:
                case ObjectTypeId.Ipa4000:
                case ObjectTypeId.Arc100:
                case ObjectTypeId.Pfc4064:
                case ObjectTypeId.Pfc6006:
                    // Skip first (empty string) slash if present and split
                    string[] v = route.Uri.Substring(1).Split('/');

                    // The cast throws if a route of one of these types is not a PanelRoute.
                    PanelRoute panelRoute = (PanelRoute)route;

                    serialSet.Add(v.Last(), panelRoute.BadSerial);
                    break;
            }
        }
    }
}
