/*
 * Reads the device's version information and stores it in the shared connection state, where the
 * configure steps compare it with the configured version.
 */
using Fenrevel.RennoVex.Network.Client;
using System.Threading.Tasks;

namespace Fenrevel.RennoVex.ClientProtocol;

internal sealed class ReadVersionStep : ConnectionConfigurationStep
{
    private readonly ObjectUri _uri;
    private readonly IConnectionState _state;

    public ReadVersionStep(IClient client, ObjectUri uri, IConnectionState state) : base(client)
    {
        _state = state;
        _uri = uri;
    }

    public override async Task<bool> ExecuteAsync()
    {
        var result = await Client.GetVersionAsync(_uri).ConfigureAwait(false);

        if (result.IsSuccess)
        {
            // On failure the state is left untouched, and the false result keeps this step queued.
            _state.VersionInfo = result.Body;
        }

        return result.IsSuccess;
    }
}
