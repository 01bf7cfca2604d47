/*
 * Passes messaging, service and title unchanged to ConfigurationViewModelBase, adding no members
 * or behaviour of its own.
 */
using Fenrevel.Link.Core;
using Fenrevel.Link.Core.ViewModels;

namespace Fenrevel.RennoVex.IntelliViewLink.ViewModels;

internal sealed class ConfigurationViewModel : ConfigurationViewModelBase
{
    public ConfigurationViewModel(IAppMessaging messaging, ServiceViewModel service, string title) : base(messaging, service, title)
    {
    }
}
