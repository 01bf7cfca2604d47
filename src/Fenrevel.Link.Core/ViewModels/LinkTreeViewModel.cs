/*
 * A tree node that wraps one DeviceViewModel and holds an observable list of child nodes, so
 * devices can be bound as a tree.
 */
using System.Collections.ObjectModel;

namespace Fenrevel.Link.Core.ViewModels
{
    public sealed class LinkTreeViewModel
    {
        #region Properties

        public ObservableCollection<LinkTreeViewModel> Devices { get; } = [];

        public DeviceViewModel Device { get; }

        #endregion

        #region Constructor

        public LinkTreeViewModel(DeviceViewModel device)
        {
            Device = device;
        }

        #endregion
    }
}
