/*
 * Runs the setup for one server connection as a queue of steps built once in the constructor. The
 * steps read the version, then configure audio or the device, then, when BACnet is present, push
 * the BACnet objects and set each notification-class subscription. The instance is also the
 * connection state those steps share. ConfigureAsync removes a step only when it succeeds, so a
 * later call resumes where an earlier one stopped.
 */
using Fenrevel.RennoVex.Network.Client;
using Fenrevel.RennoVex.StaticTypes;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Fenrevel.RennoVex.ClientProtocol;

internal sealed class ServerConfiguration : IConnectionState
{
    private bool _isConfiguring;
    private readonly object _lock = new();
    private readonly Queue<ConnectionConfigurationStep> _steps = new Queue<ConnectionConfigurationStep>();

    public ServerConfiguration(IClient client, ObjectConfiguration configuration)
    {
        Configuration = configuration;

        _steps.Enqueue(new ReadVersionStep(client, Configuration.Uri, this));

        if (configuration.AudioClient != null
            && configuration.Audio != null)
        {
            _steps.Enqueue(new ConfigureAudioStep(client, Configuration, this));
        }
        else
        {
            _steps.Enqueue(new ConfigureDeviceStep(client, Configuration, this));
        }

        if (Configuration.Bacnet != null)
        {
            _steps.Enqueue(new AddBacnetObjectsStep(client, Configuration));

            Configuration.Bacnet.Devices.SelectMany(d => d.Objects)
                .Where(o => o.Type == ObjectTypeId.BacnetNotificationClass)
                .ForEach(o => _steps.Enqueue(new AddBacnetNotificationClassSubscriptionStep(client, o.Uri, o.IsSubscribed)));
        }
    }

    public bool IsConnected { get; set; }
    public ObjectConfiguration Configuration { get; }
    VersionInfo IConnectionState.VersionInfo { get; set; }

    public async Task ConfigureAsync(CancellationToken token)
    {
        lock (_lock)
        {
            // Only one run happens at a time and none while disconnected; any other call returns
            // at once.
            if (_isConfiguring || !IsConnected)
            {
                return;
            }

            _isConfiguring = true;
        }

        try
        {
            while (!token.IsCancellationRequested && _steps.Count > 0)
            {
                // A failing step stays at the head and is run again on the next pass.
                if (await _steps.Peek().ExecuteAsync().ConfigureAwait(false))
                {
                    _steps.Dequeue();
                }

                // This is checked after every step, so clearing IsConnected stops the run without
                // removing the current step.
                lock (_lock)
                {
                    if (!IsConnected)
                    {
                        break;
                    }
                }
            }
        }
        finally
        {
            lock (_lock)
            {
                _isConfiguring = false;
            }
        }
    }
}
