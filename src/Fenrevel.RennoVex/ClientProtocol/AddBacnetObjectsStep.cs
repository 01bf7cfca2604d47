/*
 * Pushes the BACnet part of an object configuration to the device as one multiple-information
 * request. On a DER_NONE reply it holds the step open for eight seconds before reporting success.
 */
using System.Threading.Tasks;
using Fenrevel.RennoVex.Network.Client;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.RennoVex.ClientProtocol;

internal sealed class AddBacnetObjectsStep : ConnectionConfigurationStep
{
    private readonly ObjectConfiguration _configuration;

    public AddBacnetObjectsStep(IClient client, ObjectConfiguration configuration) : base(client)
    {
        _configuration = configuration;
    }

    public override async Task<bool> ExecuteAsync()
    {
        var result = await Client.ConfigureDevicesAsync(_configuration.Uri, _configuration.Bacnet.ToMultipleInformation()).ConfigureAwait(false);
        // Both the transport result and the reply code must succeed. Any other code fails the
        // step, and ServerConfiguration then runs it again.
        bool success = result.IsSuccess && result.Body.Code == Fenrevel.RennoVex.Network.FenrevelProtocol.MultipleInformationResponseStruct.ObjectListErrorResponseEnum.DER_NONE;

        if (success)
        {
            //Wait for device to reboot
            await Task.Delay(8000);
        }

        return success;
    }
}
