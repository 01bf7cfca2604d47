/*
 * View model for one panel device, built from either a Panel or a PanelConfigurationWrapper. Both
 * paths lead into one protected constructor, which wraps the panel's values in property view
 * models. The same five properties drive Save, Validate and AsPanel. The IP address view model is
 * given GetIPAddresses as its source of known addresses.
 */
using Fenrevel.Link.Core.Xml;
using Fenrevel.Localization;
using Fenrevel.RennoVex.ClientProtocol;
using Fenrevel.RennoVex.Panels;
using Fenrevel.RennoVex.Wpf.ViewModels;
using Fenrevel.Wpf.Controls;
using Fenrevel.Wpf.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Fenrevel.Link.Core.ViewModels
{
    public class PanelViewModel : DeviceViewModel
    {
        public PanelViewModel(Panel panel, DeviceViewModel parent) : this(panel.Name, panel.SerialNumber, panel.IPAddress, panel.UserCode, panel.Port, parent) { }
        public PanelViewModel(PanelConfigurationWrapper panel, DeviceViewModel parent) : this(panel.Name, panel.SerialNumber, panel.IPAddress, panel.UserCode, panel.PortNumber, parent) { }

        /// <summary>
        /// Name is passed to the DeviceViewModel base; each of the other four values gets its own
        /// property view model.
        /// </summary>
        protected PanelViewModel(string name, string serialNumber, string ipAddress, string userCode, int portNumber, DeviceViewModel parent) : base(name, parent)
        {
            IPAddress = new IPAddressViewModel(ipAddress, GetIPAddresses);
            UserCode = new PanelUserCodeViewModel(userCode);
            SerialNumber = new PanelSerialNumberViewModel(serialNumber);
            PortNumber = new PortNumberViewModel(portNumber);
        }

        #region PanelViewModel

        /// <summary>
        /// Id and DisplayName both come from the serial number, so changing it changes how the
        /// panel is identified and shown.
        /// </summary>
        public override string Id => SerialNumber;

        public override string DataType => Resources.Panel;

        public override string DisplayName => ObjectAddress.ToNameAddressDisplay(Name, SerialNumber);

        public IPAddressViewModel IPAddress { get; }

        public PanelUserCodeViewModel UserCode { get; }

        public PanelSerialNumberViewModel SerialNumber { get; }

        public PortNumberViewModel PortNumber { get; }

        #endregion

        #region DeviceViewModel

        /// <summary>
        /// Save commits and Validate checks the same five properties; Validate runs base.Validate
        /// first, then hands each property whose own Validate fails to AddValidationErrors.
        /// </summary>
        public override void Save() => new IPropertyViewModel[] { Name, PortNumber, IPAddress, UserCode, SerialNumber }.ForEach(p => p.Commit());

        public override void Validate()
        {
            base.Validate();
            new IPropertyViewModelValidator[] { Name, PortNumber, IPAddress, UserCode, SerialNumber }.ForEach(p => AddValidationErrors(() => !p.Validate(), p));
        }

        /// <summary>
        /// Returns the Yes/No answer of a delete-confirmation prompt, cast to bool.
        /// </summary>
        public override bool Prompt() => (bool)Wpf.Controls.Prompt.Show(Resources.This_operation_will_delete_the_panel_from_IntelliView_Data_related_to_this_panel_will_also_be_deleted_Continue, Resources.IntelliView_Link, PromptButtons.YesNo());

        #endregion

        #region Methods

        /// <summary>
        /// Builds a Panel from each property's CurrentValue, turning the port into an
        /// invariant-culture string.
        /// </summary>
        public virtual Panel AsPanel() => new Panel(Name.CurrentValue, SerialNumber.CurrentValue, IPAddress.CurrentValue, UserCode.CurrentValue, PortNumber.CurrentValue.ToStringInvariant());

        private IEnumerable<string> GetIPAddresses()
        {
            // Counts the provider addresses that parse to the same IP as this panel's address. If
            // exactly one matches, it is removed from the list: for example, [A, B] with address A
            // gives [B]. If A appears twice, the full list is returned.
            if (PanelIPAddressesProvider.Instance.IPAddresses.Count(ip => ip.ToIPAddress().Equals(IPAddress.Value.ToIPAddress())) == 1)
            {
                return PanelIPAddressesProvider.Instance.IPAddresses.Except([IPAddress.Value]);
            }
            return PanelIPAddressesProvider.Instance.IPAddresses;
        }

        #endregion
    }
}
