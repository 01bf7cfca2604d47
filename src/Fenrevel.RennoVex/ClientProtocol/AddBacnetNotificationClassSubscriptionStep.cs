/*
 * Sends an add-notify or remove-notify command for one notification-class object as a queued setup
 * step. It reports success only when the device answers with the success response.
 */
using Fenrevel.RennoVex.Network.Client;
using System.Threading.Tasks;

namespace Fenrevel.RennoVex.ClientProtocol;

internal sealed class AddBacnetNotificationClassSubscriptionStep : ConnectionConfigurationStep
{
    private readonly ObjectUri _uri;
    private readonly bool _isSubscribed;

    public AddBacnetNotificationClassSubscriptionStep(IClient client, ObjectUri uri, bool isSubscribed) : base(client)
    {
        _uri = uri;
        _isSubscribed = isSubscribed;
    }

    public override async Task<bool> ExecuteAsync()
    {
        // isSubscribed picks the command: true sends AddNotify and false sends RemoveNotify.
        var result = await Client.SendCommandAsync(_uri, _isSubscribed ? ObjectCommandId.AddNotify : ObjectCommandId.RemoveNotify).ConfigureAwait(false);

        return result.IsSuccess && result.Body == CommandResponse.Success;
    }
}
