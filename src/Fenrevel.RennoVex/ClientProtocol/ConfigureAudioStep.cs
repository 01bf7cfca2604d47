/*
 * Sends the whole object configuration to the device only when the stored database version differs
 * from the configured one, then waits eight seconds after an accepted change.
 */
using Fenrevel.RennoVex.Network.Client;
using System.Threading.Tasks;

namespace Fenrevel.RennoVex.ClientProtocol;

internal sealed class ConfigureAudioStep : ConnectionConfigurationStep
{
    private readonly IConnectionState _state;
    private readonly ObjectConfiguration _configuration;

    public ConfigureAudioStep(IClient client, ObjectConfiguration configuration, IConnectionState state) : base(client)
    {
        _configuration = configuration;
        _state = state;
    }

    public override async Task<bool> ExecuteAsync()
    {
        // VersionInfo is filled by ReadVersionStep. If it is still null, the comparison yields
        // null, so the configuration is sent unless Version is also null.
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
