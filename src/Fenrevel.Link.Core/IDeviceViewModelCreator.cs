using Fenrevel.Link.Core.ViewModels;
using Fenrevel.Link.Core.Xml;
using Fenrevel.RennoVex.Core.Diagnostics;
using Fenrevel.Wpf;

namespace Fenrevel.Link.Core
{
    /// <summary>
    /// IDeviceViewModelCreator interface
    /// </summary>
    public interface IDeviceViewModelCreator
    {
        /// <summary>
        /// Creates the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <param name="parent">The parent.</param>
        DeviceViewModel Create(Device model, DeviceViewModel parent, IDiagnostics diagnostics);
    }
}
