/*
 * Extension methods that compare a panel configuration with expected connection settings. Each
 * returns a localized message describing the mismatch, or an empty string when the check passes,
 * so callers can treat an empty result as success.
 */
using Fenrevel.Localization;
using Fenrevel.Panels.Common;
using Fenrevel.Panels.Configuration;
using Fenrevel.Panels.Configuration.PanelFlash;

namespace Fenrevel.RennoVex.Panels
{
    public static class PanelConfigurationDetails
    {
        public static string GetUserCodeDetails(this PanelConfiguration panelConfiguration, string userCode)
        {
            var allowedUser = panelConfiguration.AllowedUsers.FirstOrDefault(uc => uc.UserCode == userCode);
            // The access flags must equal PcConnectSupervised exactly. A matching user who also
            // holds any other flag gets the message, as does a code with no matching user.
            if (allowedUser is not null && allowedUser.AccessFlags == UserProfileAccessFlags.PcConnectSupervised)
                return string.Empty;
            return Resources.The_User_Code_is_not_configured_for_a_PC_Connect_Supervised_Single_User;
        }

        public static string GetPortNumberDetails(this PanelConfiguration panelConfiguration, int portNumber)
        {
            var panelPortNumber = panelConfiguration.GetStruct<EthernetId>().PcConnectionPort;
            if (panelPortNumber == portNumber)
            {
                return string.Empty;
            }
            // Example: a panel port of 32000 and a requested 32001 fill the message's two
            // placeholders in that order.
            return Resources.The_panel_is_configured_to_communicate_signals_on_port_placeholder0_The_configuration_is_currently_configured_to_.FormatCurrentCulture(panelPortNumber, portNumber);
        }

        public static string GetSerialNumberDetails(this PanelConfiguration panelConfiguration, string serialNumber)
        {
            // The serial number is read from the NetBIOS name field. The == comparison is ordinal,
            // so it is case-sensitive.
            var panelSerialNumber = panelConfiguration.GetStruct<EthernetId>().Options.NetBiosName;
            if (panelSerialNumber == serialNumber)
            {
                return string.Empty;
            }
            return Resources.The_serial_number_configured_for_this_panel_does_not_match_the_serial_number_received_from_the_panel;
        }

        public static string GetPanelSettingDetails(this PanelConfiguration panelConfiguration)
        {
            // Any configuration with DHCP enabled gets the message, whatever its other flags are.
            if (panelConfiguration.GetStruct<EthernetId>().Options.Flags.HasFlag(EthernetConfigurationFlags.DhcpEnabled))
            {
                return Resources.The_panel_is_configured_for_the_LAN_setting_Use_DHCP_Please_set_the_panel_to_Use_Static_IP_and_Specify_DNS_Address_with_the_approriate_IP_address_configurations;
            }
            return string.Empty;
        }
    }
}
