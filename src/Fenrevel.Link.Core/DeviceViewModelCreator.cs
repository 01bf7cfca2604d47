using Fenrevel.Link.Core.Xml;
using Fenrevel.RennoVex.Core.Diagnostics;

namespace Fenrevel.Link.Core
{
    /// <summary>
    /// Represents a default factory that creates <see cref="DeviceViewModel"/> objects from
    /// device configuration data.
    /// </summary>
    public class DeviceViewModelCreator : IDeviceViewModelCreator
    {
        /// <summary>
        /// The base creator builds a plain DeviceViewModel that carries only the name; subclasses
        /// override it for specific kinds.
        /// </summary>
        public virtual DeviceViewModel Create(Device model, DeviceViewModel parent, IDiagnostics diagnostics) => new DeviceViewModel(model.Name, parent);
    }
}
