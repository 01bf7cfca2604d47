/*
 * Base for one unit of connection setup: it holds the client and runs asynchronously, returning
 * true when done.
 */
using System.Threading.Tasks;

namespace Fenrevel.RennoVex.ClientProtocol;

internal abstract class ConnectionConfigurationStep
{
    protected ConnectionConfigurationStep(IClient client)
    {
        Client = client;
    }

    protected IClient Client { get; }
    public abstract Task<bool> ExecuteAsync();
}
