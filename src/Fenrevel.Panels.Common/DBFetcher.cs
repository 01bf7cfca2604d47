/*
 * Downloads panel configuration databases over TFTP, or reads one from a file, and builds a
 * BuildingContainer of buildings and their panels from them. GetDBFromNetwork first fetches one
 * database to learn the network layout, then starts one thread per panel address. A semaphore
 * gates those threads, a shared counter tracks how many are still running, and a second counter
 * records failed downloads. Each thread fills its building's panel slot under a lock on that
 * BuildingData and reports progress through INetworkFeedback. One failed panel makes the whole
 * result null, after the names of the failed panels are reported.
 */
using System.Globalization;
using System.Net;
using System.Text;
using Fenrevel.Core.App;
using Fenrevel.Panels.Common.Tftp;
using Fenrevel.Panels.Configuration;
using Fenrevel.Panels.Configuration.PanelFlash;

namespace Fenrevel.Panels.Common;

public sealed class DBFetcher : IDisposable
{
    /// <summary>
    /// Upper bound on panel threads allowed past the semaphore at once; any further threads wait
    /// until a running one releases its slot.
    /// </summary>
    private const int MaxSimultaneousDownloads = 200;

    /// <summary>
    /// Name given to the single building built when a database has no network definition.
    /// </summary>
    public static readonly string NonNetworkedBuildingName = "Non-Networked Building";

    /// <summary>
    /// Held while panel threads are started and while a file is loaded, so those two paths do not
    /// interleave on one instance.
    /// </summary>
    private readonly object _lock = new();
    /// <summary>
    /// Created for each network fetch with zero free slots, so every panel thread blocks until the
    /// start-up loop has finished and the pool is released.
    /// </summary>
    private Semaphore? _pool;
    /// <summary>
    /// Number of panel threads still running: the starter increments it, each thread decrements it
    /// on exit, and GetDBFromNetwork polls it until it reaches zero.
    /// </summary>
    private int _threadCounter;
    /// <summary>
    /// Count of panel downloads that returned nothing; a non-zero value after all threads finish
    /// discards the whole result.
    /// </summary>
    private int _errorCounter;

    public void Dispose() => _pool?.Dispose();

    public async Task<BuildingContainer?> GetDBFromNetwork(IApplicationExit exiter, INetworkFeedback networkFeedback, string password, string address)
    {
        // With no address given, the first fetch goes to panel 1 of the feedback's network; for
        // example, network 7 gives PENETWORK007001.
        var networkAddress = string.IsNullOrEmpty(address) ? MakePanelNetworkAddress(networkFeedback.Network(), 1) : address;
        var rv = await GetNetworkedDBFromNetwork(exiter, password, networkAddress);
        networkFeedback.InitialFetch(rv != null);
        if (rv != null)
        {
            _pool = new Semaphore(0, MaxSimultaneousDownloads);
            _threadCounter = 0;
            _errorCounter = 0;
            lock (_lock)
            {
                var panelNumber = 0;
                foreach (var building in rv.Buildings)
                {
                    foreach (var t in building.Addresses)
                    {
                        // panelNumber follows the outer loop, so b is the current building; each
                        // lambda captures its own b and t.
                        var b = rv.Buildings[(int)panelNumber];
                        new Thread(() => FetchNetworkDB(exiter, b, networkFeedback, password, t)).Start();
                        ++_threadCounter;
                    }

                    ++panelNumber;
                }

                // Reported after every thread has been counted; none can have exited yet, because
                // the semaphore still has no free slots.
                networkFeedback.PanelCounter(_threadCounter);
            }

            await Task.Delay(500);
            // After a short pause all slots are released at once, so up to
            // MaxSimultaneousDownloads threads can proceed.
            _pool.Release(MaxSimultaneousDownloads);
            // Threads decrement the counter with Interlocked and it is read volatile here, so each
            // exit is seen; polling ends when the last thread finishes.
            while (Volatile.Read(ref _threadCounter) != 0)
            {
                await Task.Delay(500);
            }

            // A single failed panel is enough to report the missing names and return null instead
            // of a partial container.
            if (_errorCounter != 0)
            {
                networkFeedback.PanelConfigsInError(PanelsInErrorNames(rv.Buildings));
                rv = null;
            }
        }

        return rv;
    }

    /// <summary>
    /// Runs on its own thread for each panel address. It waits for a semaphore slot, then skips the
    /// download if the building already holds a config for this panel. Otherwise it fetches the
    /// config and stores it in the slot whose address index matches the config's PanelId.
    /// </summary>
    private void FetchNetworkDB(IApplicationExit exiter, BuildingData d, INetworkFeedback networkFeedback, string password, NetworkedPanelAddress networkPanelAddress)
    {
        _pool!.WaitOne();
        var newNetworkPanelNeeded = true;
        lock (d)
        {
            for (var j = 0; j < d.Panels.Length; j++)
            {
                // A config that is already present, such as one from the initial fetch, is
                // reported and reused instead of being downloaded again.
                if (d.Panels[j] != null && d.Panels[j].GetStruct<PanelFlash.SystemOptions>().PanelId == networkPanelAddress.PanelIndex)
                {
                    networkFeedback.PanelConfig(d.Panels[j], d.Addresses[j].PanelIndex);
                    newNetworkPanelNeeded = false;
                    break;
                }
            }
        }

        if (newNetworkPanelNeeded && !networkFeedback.Canceled())
        {
            string panelAddress;
            // A missing or zero IP falls back to the generated network name for this panel number.
            if (networkPanelAddress.IpAddress == null || networkPanelAddress.IpAddress.ToUInt() == 0)
            {
                panelAddress = MakePanelNetworkAddress(networkFeedback.Network(), networkPanelAddress.PanelIndex);
            }
            else
            {
                panelAddress = networkPanelAddress.IpAddress.ToString();
            }

            networkFeedback.Loading(networkPanelAddress);
            var pc = GetSingleDBFromNetwork(exiter, password, panelAddress);
            networkFeedback.DBFetch(networkPanelAddress, pc != null);
            if (pc != null)
            {
                lock (d)
                {
                    for (var j = 0; j < d.Panels.Length; j++)
                    {
                        // The slot is chosen by the PanelId inside the downloaded config, not by
                        // the requested address; if no address matches, the config is dropped
                        // without counting an error.
                        if (pc.GetStruct<PanelFlash.SystemOptions>().PanelId == d.Addresses[j].PanelIndex)
                        {
                            d.Panels[j] = pc;
                            networkFeedback.PanelConfig(pc, d.Addresses[j].PanelIndex);
                            break;
                        }
                    }
                }
            }
            else
            {
                Interlocked.Increment(ref _errorCounter);
            }
        }

        // The slot is released and the counter decremented on every path, including skipped and
        // canceled panels, so the polling loop in GetDBFromNetwork can end.
        _pool.Release(1);
        Interlocked.Decrement(ref _threadCounter);
    }

    /// <summary>
    /// Loads with an empty address, so a non-networked result gets IP 0; any exception while
    /// opening or parsing the file gives null.
    /// </summary>
    public BuildingContainer? GetDBFromFileSystem(string name)
    {
        lock (_lock)
        {
            try
            {
                using var fs = new FileStream(name, FileMode.Open);
                return LoadBuildingDB(string.Empty, fs);
            }
            catch
            {
                // ignored
            }

            return null;
        }
    }

    public static async Task<Common.DBStatus> GetDBStatusFromNetwork(IApplicationExit exiter, string password, string address)
    {
        var name = MakeConfigFilename(password);
        var (ipAddr, port) = ParseAddressAndPort(address);
        try
        {
            var client = new TftpClient(ipAddr, port, exiter);
            var stream = new MemoryStream();
            if (await client.Receive(name, CancellationToken.None, stream))
            {
                // Twelve bytes is the length of the "Login Failed" reply checked next; a shorter
                // download is reported as Invalid.
                var svr = new byte[12];
                if (stream.Read(svr, 0, 12) != 12)
                {
                    return new Common.DBStatus
                    {
                        DbMode = DBMode.Invalid
                    };
                }

                if (Encoding.UTF8.GetString(svr) == "Login Failed")
                {
                    return new Common.DBStatus
                    {
                        DbMode = DBMode.Inaccessible
                    };
                }

                // Rewound so the reader sees the whole file, including the 12 bytes already read.
                stream.Position = 0;
                var config_pc = LoadPanelDB(stream);
                return new Common.DBStatus
                {
                    DbMode = config_pc == null ? DBMode.Nonexistant : DBMode.Valid,
                    Panel = config_pc
                };
            }
        }
        catch
        {
            // ignored
        }

        // Reached when the transfer reports failure or anything throws.
        return new Common.DBStatus
        {
            DbMode = DBMode.Nonexistant
        };
    }

    /// <summary>
    /// Synchronous wrapper for callers on plain threads; it blocks on Result until the async
    /// download completes.
    /// </summary>
    public static PanelConfiguration? GetSingleDBFromNetwork(IApplicationExit exiter, string password, string address)
    {
        var rv = GetSingleDBFromNetworkAsync(exiter, password, address);
        Task.WhenAll(rv.WithLoggingAndStop(exiter));
        return rv.Result;
    }

    public static async Task<PanelConfiguration?> GetSingleDBFromNetworkAsync(IApplicationExit exiter, string password, string address) =>
        await GetDBFromNetwork(exiter, password, address, (_, ms) => LoadPanelDB(ms));

    private static async Task<BuildingContainer?> GetNetworkedDBFromNetwork(IApplicationExit exiter, string password, string address) => await GetDBFromNetwork(exiter, password, address, LoadBuildingDB);

    /// <summary>
    /// TFTP download shared by the single-panel and building loaders; loadDb turns the received
    /// bytes into the result type.
    /// </summary>
    private static async Task<T?> GetDBFromNetwork<T>(IApplicationExit exiter, string password, string address, Func<string, MemoryStream, T?> loadDb)
    {
        var fileName = MakeConfigFilename(password);
        try
        {
            var (ipAddr, port) = ParseAddressAndPort(address);
            var client = new TftpClient(ipAddr, port, exiter);
            var stream = new MemoryStream();
            if (await client.Receive(fileName, CancellationToken.None, stream))
            {
                return loadDb(address, stream);
            }

            // If the first port fails, the same file is tried once more on port 10069 before
            // giving up.
            client.Port = 10069;
            if (await client.Receive(fileName, CancellationToken.None, stream))
            {
                return loadDb(address, stream);
            }
        }
        catch
        {
        }

        // default is null for both result types used here.
        return default;
    }

    private static BuildingContainer? LoadBuildingDB(string address, Stream db)
    {
        var pcf = new PanelConfigurationFileReader().ReadFromStream(db);
        var config = pcf?.FirstOrDefault();
        if (config == null)
        {
            return null;
        }

        // A NetworkDefinition in the first config means the file describes a networked system.
        var networking = config.GetStruct<NetworkDefinition>();
        if (networking != null)
        {
            // Panel numbers are 1-based: the panel at position 0 of the definition is number 1,
            // and BuildingAssignment 1 means the first building. Buildings are filtered only after
            // their index is taken, so assignments refer to the full list. Addresses and Panels
            // use the same filter, so position j in both is the same panel. A panel whose config
            // is absent from the file leaves a null slot for the network threads to fill.
            return new BuildingContainer
            {
                Buildings = networking.Buildings
                    .Select((buildingDef, buildingIndex) => new
                    {
                        buildingDef,
                        buildingData = new BuildingData(buildingDef.BuildingName,
                            networking.Panels
                                .Select((panelDef, panelIndex) => new
                                {
                                    panelDef,
                                    networkAddress = new NetworkedPanelAddress { PanelIndex = panelIndex + 1, IpAddress = panelDef.LocalIPCopy }
                                })
                                .Where(x => x.panelDef.IsInUse() && x.panelDef.BuildingAssignment == buildingIndex + 1)
                                .Select(x => x.networkAddress)
                                .ToArray(),
                            networking.Panels
                                .Select((panelDef, panelIndex) => new
                                {
                                    panelDef,
                                    panelConfig = pcf!.FirstOrDefault(z => z.GetStruct<PanelFlash.SystemOptions>().PanelId == (panelIndex + 1))
                                })
                                .Where(x => x.panelDef.IsInUse() && x.panelDef.BuildingAssignment == buildingIndex + 1)
                                .Select(x => x.panelConfig)
                                .ToArray())
                    })
                    .Where(d => d.buildingDef.IsInUse())
                    .Select(b => b.buildingData)
                    .ToArray()
            };
        }

        // Without a network definition the file is one panel at index 0; an address that is not an
        // IP literal, such as the empty one from file loads, becomes IP 0.
        if (!IPAddress.TryParse(address, out var address1))
        {
            address1 = new IPAddress(0);
        }

        return new BuildingContainer
        {
            Buildings = new[]
            {
                new BuildingData
                {
                    Name = NonNetworkedBuildingName,
                    Addresses = [new NetworkedPanelAddress { PanelIndex = 0, IpAddress = address1 }],
                    Panels = [config]
                }
            }
        };
    }

    /// <summary>
    /// Password abc gives abc_abc.Fenrevel_cfg.
    /// </summary>
    private static string MakeConfigFilename(string password) => $"{password}_{password}.Fenrevel_cfg";

    /// <summary>
    /// The D3 format pads each number to three digits, so network 5 and panel 12 give
    /// PENETWORK005012.
    /// </summary>
    private static string MakePanelNetworkAddress(int networkNumber, int panelNumber) => string.Create(CultureInfo.InvariantCulture, $"PENETWORK{networkNumber,3:D3}{panelNumber,3:D3}");

    private static (string, int) ParseAddressAndPort(string address)
    {
        var vals = address.Split(':');
        var port = DatabaseLoaderConfig.TftpPort;
        if (vals.Length == 2)
        {
            address = vals[0];
            int.TryParse(vals[1], out port);
        }

        return (address, port);
    }

    /// <summary>
    /// Returns the first config in the stream, or null when the reader finds none.
    /// </summary>
    private static PanelConfiguration? LoadPanelDB(Stream db)
    {
        var pcf = new PanelConfigurationFileReader().ReadFromStream(db);
        if (pcf == null)
        {
            return null;
        }

        return pcf.FirstOrDefault();
    }

    /// <summary>
    /// Collects the network names of in-use panels whose config is still missing. The network
    /// definition comes from the building's first panel config, so a building whose first slot is
    /// empty adds no names.
    /// </summary>
    private static List<string> PanelsInErrorNames(BuildingData[] buildings)
    {
        var names = new List<string>();

        foreach (var building in buildings)
        {
            var config = building.Panels[0];
            if (config != null)
            {
                var structures = config.Structures.ToList();
                NetworkDefinition? networkDefinition = null;
                foreach (var structure in structures)
                {
                    if (structure is NetworkDefinition d)
                    {
                        networkDefinition = d;
                    }
                }

                if (networkDefinition != null)
                {
                    for (var i = 0; i < building.Panels.Length; i++)
                    {
                        // The building holds its own panels; their 1-based network numbers index the
                        // network definition.
                        var panel = networkDefinition.Panels[building.Addresses[i].PanelIndex - 1];
                        // Flags must equal NetworkPanelInUse exactly; a panel with any other flag
                        // combination is not listed.
                        if (building.Panels[i] == null && panel.Flags == NetworkPanelFlags.NetworkPanelInUse)
                        {
                            names.Add(panel.PanelName);
                        }
                    }
                }
            }
        }

        return names;
    }
}
