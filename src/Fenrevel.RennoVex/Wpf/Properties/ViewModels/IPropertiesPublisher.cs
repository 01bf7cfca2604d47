/*
 * Carries the PublishProperties event for a properties host, plus OnPropertiesPublished, which
 * takes the host that was published.
 */
using System;

namespace Fenrevel.RennoVex.Wpf.Properties.ViewModels
{
    public interface IPropertiesPublisher
    {
        event EventHandler<IPropertiesHost> PublishProperties;

        void OnPropertiesPublished(IPropertiesHost properties);
    }
}
