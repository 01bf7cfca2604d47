/*
 * Checks one imported panel against its own configuration, then against each panel in the
 * collection, and finally revalidates its three fields. Problems are recorded by setting
 * PanelStatus to Error and writing messages into PanelDetails. The method returns true on every
 * path, so callers read the outcome from the panel's status and details.
 */
using System.Text;

using Fenrevel.Localization;

namespace Fenrevel.RennoVex.PanelImports.ViewModels;

internal static class ImportedPanelValidator
{
    public static bool Validate(ImportedPanelViewModel importedPanel, ICollection<ImportedPanelViewModel> panels)
    {
        importedPanel.ValidateLocalConfiguration();

        foreach (ImportedPanelViewModel panel in panels)
        {
            // Duplicates
            if (!importedPanel.IPAddress.Value.IsNullOrWhiteSpace() &&
                panel.IPAddress.Value == importedPanel.IPAddress.Value &&
                importedPanel.PanelStatus != PanelStatus.Error &&
                importedPanel.SerialNumber.Value != panel.SerialNumber.Value)
            {
                importedPanel.PanelDetails.Clear();
                StringBuilder serialNumberList = new StringBuilder();
                // The panel that entered this branch always qualifies, so the list is never empty
                // when trimmed below.
                foreach (ImportedPanelViewModel importedPanelItem in panels)
                {
                    if (importedPanelItem.IPAddress.Value == importedPanel.IPAddress.Value &&
                        importedPanelItem.SerialNumber.Value != importedPanel.SerialNumber.Value)
                    {
                        serialNumberList.Append($" {importedPanelItem.SerialNumber.Value},");
                    }
                }

                // Replaces the trailing comma with a period: serials A and B give " A, B," and
                // then " A, B.".
                string trail = serialNumberList.Remove(serialNumberList.Length - 1, 1).Append('.').ToString();

                string message = Resources.Duplicated_IP_Addresses_detected_for_panels_placeholder0_and_placeholder1.FormatCurrentCulture(importedPanel.SerialNumber.Value, trail);
                importedPanel.PanelDetails.Add(message);
                importedPanel.PanelStatus = PanelStatus.Error;
            }
            else if (!importedPanel.SerialNumber.Value.IsNullOrWhiteSpace() &&
                     panel.SerialNumber.Value == importedPanel.SerialNumber.Value)
            {
                // A shared serial counts as a duplicate only when the IP address or user code
                // differs.
                if (!(panel.IPAddress.Value == importedPanel.IPAddress.Value &&
                    panel.UserCode.Value == importedPanel.UserCode.Value))
                {
                    importedPanel.PanelDetails.Clear();
                    importedPanel.PanelDetails.Add(Resources.Duplicate_Serial_Number_placeholder0.FormatCurrentCulture(importedPanel.SerialNumber.Value));
                    importedPanel.PanelStatus = PanelStatus.Error;
                }
            }
        }

        if (!importedPanel.IPAddress.Validate() ||
            !importedPanel.UserCode.Validate() ||
            !importedPanel.SerialNumber.Validate())
        {
            // An invalid IP address or user code alone does not set Error here; both must fail. An
            // invalid serial number sets Error on its own.
            if (!importedPanel.IPAddress.Validate() && !importedPanel.UserCode.Validate())
            {
                importedPanel.PanelStatus = PanelStatus.Error;
            }

            if (!importedPanel.SerialNumber.Validate())
            {
                importedPanel.PanelStatus = PanelStatus.Error;
            }
        }

        return true;
    }
}
