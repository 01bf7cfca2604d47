/*
 * Sends the object configuration to the device when its database version does not match, and
 * otherwise succeeds without contacting it. An accepted change delays completion by eight seconds.
 */
using Fenrevel.RennoVex.Network.Client;
using System.Threading.Tasks;

namespace Fenrevel.RennoVex.ClientProtocol;

internal sealed class ConfigureDeviceStep : ConnectionConfigurationStep
{
    private readonly ObjectConfiguration _configuration;
    private readonly IConnectionState _state;

    public ConfigureDeviceStep(IClient client, ObjectConfiguration configuration, IConnectionState state) : base(client)
    {
        _state = state;
        _configuration = configuration;
    }

    public override async Task<bool> ExecuteAsync()
    {
        // Matching versions return true with no request. A null VersionInfo counts as different
        // unless Version is null too.
        if (_state.VersionInfo?.DBVersionInfo != _configuration.Version)
        {
            var result = await Client.ConfigureDeviceAsync(_configuration).ConfigureAwait(false);
            bool success = result.IsSuccess && result.Body == CommandResponse.Success;

            if (success)
            {
                //Wait for device to reboot
                await Task.Delay(8000);
            }

            return success;
        }

        return true;
    }
}
