using Fenrevel.Link.Core.ViewModels;
using Fenrevel.Link.Core.Xml;
using Fenrevel.RennoVex.Core.Diagnostics;
using Fenrevel.RennoVex.Panels;
using Fenrevel.RennoVex.Util;
using System.Collections.Generic;
using System.Linq;

namespace Fenrevel.Link.Core
{
    /// <summary>
    /// Represents a factory that creates <see cref="DeviceViewModel"/> objects from
    /// device configuration data.
    /// </summary>
    public class DeviceViewModelFactory
    {
        private readonly Dictionary<DeviceType, IDeviceViewModelCreator> _creators
            = new Dictionary<DeviceType, IDeviceViewModelCreator>();

        private readonly IDeviceViewModelCreator _defaultCreator;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceViewModelFactory"/>,
        /// using the specified <see cref="IDeviceViewModelCreator"/> as the default.
        /// </summary>
        /// <param name="defaultCreator">The default <see cref="IDeviceViewModelCreator"/>.</param>
        public DeviceViewModelFactory(IDeviceViewModelCreator defaultCreator)
        {
            _defaultCreator = defaultCreator;
        }

        /// <summary>
        /// Adds the specified <see cref="IDeviceViewModelCreator"/>, to be returned when a device
        /// model of (one of) the specified device types is processed by the factory.
        /// </summary>
        /// <param name="creator">The <see cref="IDeviceViewModelCreator"/>.</param>
        /// <param name="types">The <see cref="DeviceType"/>s.</param>
        /// <returns>The current <see cref="DeviceViewModelFactory"/>.</returns>
        public DeviceViewModelFactory Add(IDeviceViewModelCreator creator, params DeviceType[] types)
        {
            // A null array registers nothing; a later creator for the same type replaces the
            // earlier one.
            types?.AsEnumerable().ForEach(t => _creators.AddOrReplace(t, creator));
            return this;
        }

        /// <summary>
        /// Panel view models come from configuration data and are created directly, without going
        /// through the registered creators.
        /// </summary>
        public static DeviceViewModel Create(PanelConfigurationWrapper panel, DeviceViewModel parent, IDiagnostics diagnostics)
        {
            var model = new PanelViewModel(panel, parent);
            model.Commands.Add(new PanelDiagnosticsCommand(diagnostics, model));
            return model;
        }

        /// <summary>
        /// Creates a new <see cref="DeviceViewModel"/> using the specified device model,
        /// which may be null.
        /// </summary>
        /// <param name="model">The <see cref="Device"/> model.</param>
        /// <returns>A <see cref="DeviceViewModel"/>.</returns>
        public DeviceViewModel Create(Device model, DeviceViewModel parent, IDiagnostics diagnostics)
        {
            // Without a creator for the type, or if a creator returns null, the default is used; a
            // null model throws despite the summary.
            return _creators.GetValueOrDefault(model.Type)?.Create(model, parent, diagnostics)
                ?? _defaultCreator.Create(model, parent, diagnostics);
        }
    }
}
