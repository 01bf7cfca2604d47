/*
 * Adds panels to the device cache through the panel configuration dialog, capped by the license.
 * Execute works out a panel limit from the license server and the tracked connection count. It
 * compares that limit with the PanelViewModel entries already cached. It then either passes the
 * dialog's configurations to the cache's Update or shows a prompt that no more connections are
 * available.
 */
using Fenrevel.Link.Core.Xml;
using Fenrevel.Licensing;
using Fenrevel.Localization;
using Fenrevel.RennoVex.PanelImports.ViewModels;
using Fenrevel.SoftwareLicensing;
using Fenrevel.SoftwareLicensing.Registration;
using System;
using System.Linq;

namespace Fenrevel.Link.Core.ViewModels
{
    public sealed class ImportPanelsCommand : DeviceCommand
    {
        #region Fields

        private readonly IPanelConfigurationDialog _dialog;
        private readonly Fenrevel.RennoVex.Core.Licensing.ITrackedConnectionCount<IntelliViewLinkFeatures> _licensedConnection;
        private readonly LicenseServer _licenseServer;
        private readonly DeviceViewModelCache _devices;

        #endregion

        public ImportPanelsCommand(IPanelConfigurationDialog dialog, Fenrevel.RennoVex.Core.Licensing.ITrackedConnectionCount<IntelliViewLinkFeatures> licensedConnection, LicenseServer licenseServer, DeviceViewModelCache devices)
            : base(Resources.Add_Panels, DeviceCommandType.Import)
        {
            _dialog = dialog;
            _devices = devices;
            _licensedConnection = licensedConnection;
            _licenseServer = licenseServer;
        }

        #region Methods

        protected override void Execute()
        {
            // Without the IntelliView feature the limit stays at int.MaxValue, so the check below
            // passes for any realistic panel count.
            int countLimit = int.MaxValue;
            if (_licenseServer.License.HasFeature(IntelliViewLinkFeatures.IntelliView))
            {
                // A null tracked count becomes 0, and since 0 < 0 is false, no panels can then be
                // imported.
                countLimit = _licensedConnection.Count.GetValueOrDefault();
            }
            // Only PanelViewModel entries count toward the limit: with a limit of 5, three cached
            // panels open the dialog, while five show the prompt.
            if (_devices.Where(d => d is PanelViewModel).ToList().Count < countLimit)
            {
                _devices.Update(_dialog.GetConfigurations(countLimit, () => Wpf.Controls.Prompt.Show(Resources.Cannot_import_network_Importing_this_network_would_exceed_your_allowed_number_of_panels_Try_adding_the_panels_individually, Resources.IntelliView_Link)));
            }
            else
            {
                Wpf.Controls.Prompt.Show(Resources.Additional_connections_are_not_available_for_this_license_Please_verify_the_license_information_and_contact_customer_service_if_necessary, Resources.IntelliView_Link);
            }
        }

        #endregion
    }
}
