/*
 * Maps each SignalTypeId to a SignalType that carries localized display text from Resources. Some
 * entries also carry a second text for the restored or normal state, and the rest are built with
 * WithSameNormalName. The whole table is built once by the static initializer of Types. Get looks
 * up one id and falls back to the Unknown entry when the id isn't a key. All hands out every entry
 * as a new list. Numbered families such as PCConnect01–PCConnect250 get their text by formatting
 * one resource with the entry's number, so PCConnect07 is built from User_placeholder0_Disconnect
 * formatted with 7.
 */
using Fenrevel.Localization;

namespace Fenrevel.RennoVex.StaticTypes;

/// <summary>
/// Several ids share the same resource text, so display text can't be mapped back to one id.
/// BatteryLow and PLinkLowBattery both use Low_Battery, and LoginFailed and PanelLoginFailed both
/// use Login_Failed and Login_Restored. Look entries up by SignalTypeId only. The same holds for
/// the other pairs that reuse a resource, such as OutputActivation and FsaeRelayActivation.
/// </summary>
public static class SignalTypes
{
    /// <summary>
    /// Builds a new List from the dictionary's values on every read, so each access costs time and
    /// memory in proportion to the table size. A caller that casts the result back to List and
    /// changes it changes only that copy, never the table. The order is whatever the dictionary
    /// enumerates, and Dictionary doesn't promise any order. Sort the result yourself if the order
    /// matters.
    /// </summary>
    public static IReadOnlyCollection<SignalType> All => Types.Values.ToList();
    /// <summary>
    /// The fallback argument Types[SignalTypeId.Unknown] is evaluated on every call, before the
    /// lookup, even when the key is present. So the Unknown entry must stay in the table, or every
    /// Get call throws KeyNotFoundException, including calls for ids that exist. For example,
    /// Get(SignalTypeId.FireAlarm) returns the FireAlarm entry. An id value cast from an integer
    /// that has no row returns the Unknown entry and doesn't throw.
    /// </summary>
    public static SignalType Get(SignalTypeId type) => Types.GetValueOrDefault(type, Types[SignalTypeId.Unknown]);
    
    /// <summary>
    /// The collection initializer calls Add for each row. A repeated SignalTypeId therefore throws
    /// ArgumentException while the class is being initialized, and then any access to SignalTypes
    /// fails with TypeInitializationException. When adding a row, make sure its key is new. Each
    /// text, including the FormatCurrentCulture results, is computed once when this initializer
    /// runs and is stored as it was then. The property has no setter, but code with internal access
    /// can still add or remove entries, and Get and All see those changes.
    /// </summary>
    internal static Dictionary<SignalTypeId, SignalType> Types { get; } = new()
    {
        {SignalTypeId.Unknown, SignalType.WithSameNormalName(SignalTypeId.Unknown, Resources.Unknown_OffNormal)},
        {SignalTypeId.GeneralAlarm, new SignalType(SignalTypeId.GeneralAlarm, Resources.Alarm)},
        {SignalTypeId.FireAlarm, new SignalType(SignalTypeId.FireAlarm, Resources.Fire_Alarm)},
        {SignalTypeId.CoAlarm, new SignalType(SignalTypeId.CoAlarm, Resources.CO_Alarm)},
        {
            SignalTypeId.FireDrill,
            new SignalType(SignalTypeId.FireDrill, Resources.Fire_Drill_Activated, Resources.Fire_Drill_Restored)
        },
        {SignalTypeId.Supervisory, new SignalType(SignalTypeId.Supervisory, Resources.Supervisory)},
        {SignalTypeId.WaterFlow, new SignalType(SignalTypeId.WaterFlow, Resources.Water_Flow)},
        {SignalTypeId.CoSupervisory, new SignalType(SignalTypeId.CoSupervisory, Resources.CO_Supervisory)},
        {SignalTypeId.MedAlert, new SignalType(SignalTypeId.MedAlert, Resources.Medical_Alert)},
        {SignalTypeId.TornadoAlert, new SignalType(SignalTypeId.TornadoAlert, Resources.Tornado_Alert)},
        {SignalTypeId.ProcessAlert, new SignalType(SignalTypeId.ProcessAlert, Resources.Process_Alert)},
        {SignalTypeId.SecurityAlert, new SignalType(SignalTypeId.SecurityAlert, Resources.Security_Alert)},
        {SignalTypeId.BacnetAlert, new SignalType(SignalTypeId.BacnetAlert, Resources.BACnet_Alert)},
        {
            SignalTypeId.InputActivation,
            new SignalType(SignalTypeId.InputActivation, Resources.Input_Activated, Resources.Input_Deactivated)
        },
        {
            SignalTypeId.OutputActivation,
            new SignalType(SignalTypeId.OutputActivation, Resources.Output_Activated, Resources.Output_Deactivated)
        },
        {
            SignalTypeId.FsaeRelayActivation,
            new SignalType(SignalTypeId.FsaeRelayActivation, Resources.Output_Activated, Resources.Output_Deactivated)
        },
        {SignalTypeId.Trouble, new SignalType(SignalTypeId.Trouble, Resources.Trouble)},
        {SignalTypeId.Disabled, new SignalType(SignalTypeId.Disabled, Resources.Disabled, Resources.Enabled)},
        {SignalTypeId.EcsAlarm, new SignalType(SignalTypeId.EcsAlarm, Resources.ECS_Alarm)},
        {SignalTypeId.EcsTrouble, new SignalType(SignalTypeId.EcsTrouble, Resources.ECS_Trouble)},
        {SignalTypeId.PreRelease, new SignalType(SignalTypeId.PreRelease, Resources.Prerelease)},
        {SignalTypeId.Release, new SignalType(SignalTypeId.Release, Resources.Release)},
        {
            SignalTypeId.SystemUnknown,
            new SignalType(SignalTypeId.SystemUnknown, Resources.System_Trouble_Unknown_OffNormal,
                Resources.System_Trouble_Unknown_Restored)
        },
        {SignalTypeId.Missing, new SignalType(SignalTypeId.Missing, Resources.Missing)},
        {
            SignalTypeId.ServerClientMisconfigured,
            new SignalType(SignalTypeId.ServerClientMisconfigured, Resources.Server_Misconfigured,
                Resources.Server_Configuration_Repaired)
        },
        {
            SignalTypeId.ServerClientPasswordMismatch,
            new SignalType(SignalTypeId.ServerClientPasswordMismatch, Resources.Server_Password_Mismatch,
                Resources.Server_Password_Mismatch_Repaired)
        },
        {
            SignalTypeId.ManualSyncRequired,
            new SignalType(SignalTypeId.ManualSyncRequired, Resources.Manual_Sync_Required,
                Resources.Manual_Sync_Resolved)
        },
        {
            SignalTypeId.ManualExportRequired,
            new SignalType(SignalTypeId.ManualExportRequired, Resources.Manual_Export_Required,
                Resources.Manual_Export_Resolved)
        },
        {
            SignalTypeId.InvalidLicense,
            new SignalType(SignalTypeId.InvalidLicense, Resources.Invalid_License, Resources.License_Restored)
        },
        {
            SignalTypeId.StaleLicense,
            new SignalType(SignalTypeId.StaleLicense, Resources.Unvalidated_License, Resources.License_Validated)
        },
        {SignalTypeId.NoConfiguration, SignalType.WithSameNormalName(SignalTypeId.NoConfiguration, Resources.No_Panels_Configured)},
        {
            SignalTypeId.UnrecognizedNetworkNode,
            new SignalType(SignalTypeId.UnrecognizedNetworkNode, Resources.Unrecognized_Device,
                Resources.Device_Recognized)
        },
        {
            SignalTypeId.LoginFailed,
            new SignalType(SignalTypeId.LoginFailed, Resources.Login_Failed, Resources.Login_Restored)
        },
        {SignalTypeId.InvalidPanel, new SignalType(SignalTypeId.InvalidPanel, Resources.Invalid_Panel)},
        {SignalTypeId.SerialNumberMismatch, new SignalType(SignalTypeId.SerialNumberMismatch, Resources.Serial_Number_Mismatch)}, 
        {SignalTypeId.Resound24Hour, SignalType.WithSameNormalName(SignalTypeId.Resound24Hour, Resources._24_Hour_Resound)},
        {SignalTypeId.UnableToConnect, new SignalType(SignalTypeId.UnableToConnect, Resources.Unable_To_Connect)},

        {SignalTypeId.AcLow, new SignalType(SignalTypeId.AcLow, Resources.Low_AC)},
        {
            SignalTypeId.AcSupervisionTrouble, new SignalType(SignalTypeId.AcSupervisionTrouble,
                Resources.AC_Supervision_Trouble, Resources.AC_Supervision_Restored)
        },
        {SignalTypeId.BatteryLow, new SignalType(SignalTypeId.BatteryLow, Resources.Low_Battery)},
        {
            SignalTypeId.BatterySupervisionTrouble,
            new SignalType(SignalTypeId.BatterySupervisionTrouble, Resources.Battery_Supervision_Trouble,
                Resources.Battery_Supervision_Restored)
        },
        {SignalTypeId.Fan1Trouble, new SignalType(SignalTypeId.Fan1Trouble, Resources.Fan_1_Trouble)},
        {SignalTypeId.Fan2Trouble, new SignalType(SignalTypeId.Fan2Trouble, Resources.Fan_2_Trouble)},
        {SignalTypeId.Fan3Trouble, new SignalType(SignalTypeId.Fan3Trouble, Resources.Fan_3_Trouble)},
        {
            SignalTypeId.MonitorCardSupervisionTrouble, new SignalType(SignalTypeId.MonitorCardSupervisionTrouble,
                Resources.Monitor_Card_Communication_Trouble, Resources.Monitor_Card_Communication_Restored)
        },
        {
            SignalTypeId.MotherboardCommunicationTrouble, new SignalType(
                SignalTypeId.MotherboardCommunicationTrouble, Resources.Motherboard_Communication_Trouble,
                Resources.Motherboard_Communication_Restored)
        },
        {
            SignalTypeId.LoopbackIPAddress, new SignalType(SignalTypeId.LoopbackIPAddress,
                Resources.Loopback_IP_Address_Used, Resources.Loopback_IP_Address_Removed)
        },
        {
            SignalTypeId.InvalidProtocol, new SignalType(SignalTypeId.InvalidProtocol,
                Resources.Invalid_Protocol_Version, Resources.Invalid_Protocol_Version_Removed)
        },
        {
            SignalTypeId.NoObjectsDiscovered, new SignalType(SignalTypeId.NoObjectsDiscovered,
                Resources.No_Objects_Discovered, Resources.No_Objects_Discovered_Removed)
        },
        {
            SignalTypeId.MissingTftp,
            new SignalType(SignalTypeId.MissingTftp, Resources.TFTP_Missing)
        },
        {
            SignalTypeId.IntelliViewConnectionTrouble, new SignalType(SignalTypeId.IntelliViewConnectionTrouble,
                Resources.IntelliView_Connection_Trouble)
        },
        {
            SignalTypeId.IntelliViewConfigurationTrouble, new SignalType(SignalTypeId.IntelliViewConfigurationTrouble,
                Resources.IntelliView_Configuration_Trouble)
        },
        {
            SignalTypeId.MicrophoneTrouble,
            new SignalType(SignalTypeId.MicrophoneTrouble, Resources.Microphone_Trouble)
        },
        {
            SignalTypeId.DeviceNotOperational,
            new SignalType(SignalTypeId.DeviceNotOperational, Resources.Device_Not_Operational)
        },
        {
            SignalTypeId.AudioClientMisconfigured,
            SignalType.WithSameNormalName(SignalTypeId.AudioClientMisconfigured,
                Resources.Audio_client_misconfigured)
        },
        {
            SignalTypeId.PanelCountExceeded,
            SignalType.WithSameNormalName(SignalTypeId.PanelCountExceeded, Resources.Panel_Count_Exceeded)
        },
        {
            SignalTypeId.AudioCountExceeded,
            SignalType.WithSameNormalName(SignalTypeId.AudioCountExceeded, Resources.Audio_Count_Exceeded)
        },
        {
            SignalTypeId.ExpiredLicense,
            SignalType.WithSameNormalName(SignalTypeId.ExpiredLicense, Resources.Expired_License)
        },
        {
            SignalTypeId.AudioPortInUse,
            SignalType.WithSameNormalName(SignalTypeId.AudioPortInUse, Resources.Audio_Port_In_Use)
        },
        {
            SignalTypeId.ClientPortInUse,
            SignalType.WithSameNormalName(SignalTypeId.ClientPortInUse, Resources.Client_Port_In_Use)
        },
        {
            SignalTypeId.CurrentStatus,
            SignalType.WithSameNormalName(SignalTypeId.CurrentStatus, Resources.Current_Status)
        },
        {
            SignalTypeId.AudioConfigurationInvalid,
            SignalType.WithSameNormalName(SignalTypeId.AudioConfigurationInvalid,
                Resources.Audio_configuration_invalid)
        },
        {
            SignalTypeId.BacnetConfigurationInvalid,
            SignalType.WithSameNormalName(SignalTypeId.BacnetConfigurationInvalid,
                Resources.BACnet_configuration_invalid)
        },
        {
            SignalTypeId.RemoteUserOrPasswordInvalid,
            SignalType.WithSameNormalName(SignalTypeId.RemoteUserOrPasswordInvalid, Resources.Remote_User_Or_Password_Invalid)
        },
        {
            SignalTypeId.IntelliComSerialOrUserInvalid, 
            SignalType.WithSameNormalName(SignalTypeId.IntelliComSerialOrUserInvalid, Resources.IntelliCom_Serial_Number_or_Username_Invalid)
        },
        {
            SignalTypeId.CloudConfigurationInvalid,
            SignalType.WithSameNormalName(SignalTypeId.CloudConfigurationInvalid, Resources.Cloud_Configuration_Invalid)
        },
        {SignalTypeId.Reset, SignalType.WithSameNormalName(SignalTypeId.Reset, Resources.Reset)},
        {SignalTypeId.Silence, new SignalType(SignalTypeId.Silence, Resources.Silenced)},
        {SignalTypeId.Info, SignalType.WithSameNormalName(SignalTypeId.Info, Resources.Information)},
        {SignalTypeId.UserCommand, SignalType.WithSameNormalName(SignalTypeId.UserCommand, Resources.User_Command)},
        {SignalTypeId.UserEntry, SignalType.WithSameNormalName(SignalTypeId.UserEntry, Resources.User_Entry)},
        {SignalTypeId.EcsReset, SignalType.WithSameNormalName(SignalTypeId.EcsReset, Resources.ECS_Reset)},
        {
            SignalTypeId.IntelliComPanelsAdded,
            SignalType.WithSameNormalName(SignalTypeId.IntelliComPanelsAdded, Resources.IntelliCom_Panels_Added)
        },
        {
            SignalTypeId.IntelliComPanelsRemoved,
            SignalType.WithSameNormalName(SignalTypeId.IntelliComPanelsRemoved, Resources.IntelliCom_Panels_Removed)
        },
        {SignalTypeId.PanelUnknown, new SignalType(SignalTypeId.PanelUnknown, Resources.Panel_Trouble)},
        {SignalTypeId.PanelSystemLowAC, new SignalType(SignalTypeId.PanelSystemLowAC, Resources.Low_AC_Trouble)},
        {
            SignalTypeId.PanelWalkTestStart, new SignalType(SignalTypeId.PanelWalkTestStart,
                Resources.Walk_Test_Activated,
                Resources.Walk_Test_Restored)
        },
        {
            SignalTypeId.PanelWalkTestEnd,
            SignalType.WithSameNormalName(SignalTypeId.PanelWalkTestEnd, Resources.Walk_Test_Restored)
        },
        {
            SignalTypeId.PanelDownloadFailed,
            SignalType.WithSameNormalName(SignalTypeId.PanelDownloadFailed, Resources.Download_Failed)
        },
        {
            SignalTypeId.PanelDownloadPassed,
            SignalType.WithSameNormalName(SignalTypeId.PanelDownloadPassed, Resources.Download_Passed)
        },
        {
            SignalTypeId.PanelLocalConfigEditFailed, SignalType.WithSameNormalName(
                SignalTypeId.PanelLocalConfigEditFailed,
                Resources.Local_Configuration_Failed)
        },
        {
            SignalTypeId.PanelLocalConfigEditPassed, SignalType.WithSameNormalName(
                SignalTypeId.PanelLocalConfigEditPassed,
                Resources.Local_Configuration_Passed)
        },
        {
            SignalTypeId.PanelAddrProgBegin, new SignalType(SignalTypeId.PanelAddrProgBegin, Resources.Test_Start,
                Resources.Test_End)
        },
        {
            SignalTypeId.PanelAddrProgEnd,
            SignalType.WithSameNormalName(SignalTypeId.PanelAddrProgEnd, Resources.Test_End)
        },
        {
            SignalTypeId.PanelSystemTimeChanged,
            SignalType.WithSameNormalName(SignalTypeId.PanelSystemTimeChanged, Resources.System_Time_Changed)
        },
        {
            SignalTypeId.PanelSystemDateChanged,
            SignalType.WithSameNormalName(SignalTypeId.PanelSystemDateChanged, Resources.System_Date_Changed)
        },
        {
            SignalTypeId.PanelDactReportFail, new SignalType(SignalTypeId.PanelDactReportFail,
                Resources.DACT_Report_Fail,
                Resources.Trouble_Restored)
        },
        {
            SignalTypeId.PanelManualTest,
            new SignalType(SignalTypeId.PanelManualTest, Resources.Manual_Test, Resources.Trouble_Restored)
        },
        {
            SignalTypeId.PanelPeriodicTestNormal,
            SignalType.WithSameNormalName(SignalTypeId.PanelPeriodicTestNormal,
                Resources.Periodic_Test_System_Normal)
        },
        {
            SignalTypeId.PanelPeriodicTestOffnormal,
            SignalType.WithSameNormalName(SignalTypeId.PanelPeriodicTestOffnormal,
                Resources.Periodic_Test_OffNormal_Conditions_Exist)
        },
        {
            SignalTypeId.PanelSystemPowerUp,
            SignalType.WithSameNormalName(SignalTypeId.PanelSystemPowerUp, Resources.System_Power_Up)
        },
        {
            SignalTypeId.PanelLoginFailed,
            new SignalType(SignalTypeId.PanelLoginFailed, Resources.Login_Failed, Resources.Login_Restored)
        },
        {
            SignalTypeId.PanelLoginSuccessful,
            SignalType.WithSameNormalName(SignalTypeId.PanelLoginSuccessful, Resources.Login_Successful)
        },
        {
            SignalTypeId.PanelHvacReset,
            SignalType.WithSameNormalName(SignalTypeId.PanelHvacReset, Resources.HVAC_Reset)
        },
        {
            SignalTypeId.PanelSmokeControlTestStart,
            SignalType.WithSameNormalName(SignalTypeId.PanelSmokeControlTestStart, Resources.Smoke_Control_Test_Start)
        },
        {
            SignalTypeId.PanelSmokeControlTestPass,
            SignalType.WithSameNormalName(SignalTypeId.PanelSmokeControlTestPass, Resources.Smoke_Control_Test_Pass)
        },
        {
            SignalTypeId.PanelSmokeControlManCtrlOn,
            SignalType.WithSameNormalName(SignalTypeId.PanelSmokeControlManCtrlOn,
                Resources.Smoke_Control_Manual_Control_On)
        },
        {
            SignalTypeId.PanelSmokeControlManCtrlOff,
            SignalType.WithSameNormalName(SignalTypeId.PanelSmokeControlManCtrlOff,
                Resources.Smoke_Control_Manual_Control_Off)
        },
        {
            SignalTypeId.PanelSmokeControlManCtrlAuto,
            SignalType.WithSameNormalName(SignalTypeId.PanelSmokeControlManCtrlAuto,
                Resources.Smoke_Control_Manual_Control_Auto)
        },
        {
            SignalTypeId.PanelDriftAlert,
            SignalType.WithSameNormalName(SignalTypeId.PanelDriftAlert, Resources.Panel_Drift_Alert)
        },
        {
            SignalTypeId.PanelPCConnectionLost,
            SignalType.WithSameNormalName(SignalTypeId.PanelPCConnectionLost, Resources.PC_Supervision_Trouble)
        },
        {
            SignalTypeId.PanelNetworkPanel, new SignalType(SignalTypeId.PanelNetworkPanel,
                Resources.Network_Panel_Trouble)
        },
        {
            SignalTypeId.PanelNetworkRevision, new SignalType(SignalTypeId.PanelNetworkRevision,
                Resources.Network_Panel_Revision_Trouble)
        },
        {
            SignalTypeId.PanelIntelliComNotConfigured, new SignalType(SignalTypeId.PanelIntelliComNotConfigured,
                Resources.IntelliCom_Not_Configured)
        },
        {
            SignalTypeId.PanelFsaeManualControlOn,
            new SignalType(SignalTypeId.PanelFsaeManualControlOn, Resources.FSAE_Manual_Control_On)
        },
        {
            SignalTypeId.PanelFsaeManualControlOff,
            new SignalType(SignalTypeId.PanelFsaeManualControlOff, Resources.FSAE_Manual_Control_Off)
        },
        {
            SignalTypeId.PanelFsaeManualControlAuto,
            new SignalType(SignalTypeId.PanelFsaeManualControlAuto, Resources.FSAE_Manual_Control_Auto)
        },
        {
            SignalTypeId.PanelIntelliComVersionIncompatible, new SignalType(
                SignalTypeId.PanelIntelliComVersionIncompatible, Resources.IntelliCom_Version_Trouble)
        },
        {
            SignalTypeId.PanelIntelliComSia,
            new SignalType(SignalTypeId.PanelIntelliComSia, Resources.IntelliCom_Reporting_SIA_Trouble)
        },
        {
            SignalTypeId.PanelEcsControlGranted,
            new SignalType(SignalTypeId.PanelEcsControlGranted, Resources.ECS_Control_Granted)
        },
        {
            SignalTypeId.PanelEcsControlRelinquished,
            new SignalType(SignalTypeId.PanelEcsControlRelinquished, Resources.ECS_Control_Relinquished)
        },
        {
            SignalTypeId.PCConnect01,
            new SignalType(SignalTypeId.PCConnect01,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(1))
        },
        {
            SignalTypeId.PCConnect02,
            new SignalType(SignalTypeId.PCConnect02,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(2))
        },
        {
            SignalTypeId.PCConnect03,
            new SignalType(SignalTypeId.PCConnect03,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(3))
        },
        {
            SignalTypeId.PCConnect04,
            new SignalType(SignalTypeId.PCConnect04,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(4))
        },
        {
            SignalTypeId.PCConnect05,
            new SignalType(SignalTypeId.PCConnect05,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(5))
        },
        {
            SignalTypeId.PCConnect06,
            new SignalType(SignalTypeId.PCConnect06,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(6))
        },
        {
            SignalTypeId.PCConnect07,
            new SignalType(SignalTypeId.PCConnect07,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(7))
        },
        {
            SignalTypeId.PCConnect08,
            new SignalType(SignalTypeId.PCConnect08,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(8))
        },
        {
            SignalTypeId.PCConnect09,
            new SignalType(SignalTypeId.PCConnect09,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(9))
        },
        {
            SignalTypeId.PCConnect10,
            new SignalType(SignalTypeId.PCConnect10,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(10))
        },
        {
            SignalTypeId.PCConnect11,
            new SignalType(SignalTypeId.PCConnect11,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(11))
        },
        {
            SignalTypeId.PCConnect12,
            new SignalType(SignalTypeId.PCConnect12,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(12))
        },
        {
            SignalTypeId.PCConnect13,
            new SignalType(SignalTypeId.PCConnect13,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(13))
        },
        {
            SignalTypeId.PCConnect14,
            new SignalType(SignalTypeId.PCConnect14,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(14))
        },
        {
            SignalTypeId.PCConnect15,
            new SignalType(SignalTypeId.PCConnect15,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(15))
        },
        {
            SignalTypeId.PCConnect16,
            new SignalType(SignalTypeId.PCConnect16,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(16))
        },
        {
            SignalTypeId.PCConnect17,
            new SignalType(SignalTypeId.PCConnect17,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(17))
        },
        {
            SignalTypeId.PCConnect18,
            new SignalType(SignalTypeId.PCConnect18,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(18))
        },
        {
            SignalTypeId.PCConnect19,
            new SignalType(SignalTypeId.PCConnect19,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(19))
        },
        {
            SignalTypeId.PCConnect20,
            new SignalType(SignalTypeId.PCConnect20,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(20))
        },
        {
            SignalTypeId.PCConnect21,
            new SignalType(SignalTypeId.PCConnect21,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(21))
        },
        {
            SignalTypeId.PCConnect22,
            new SignalType(SignalTypeId.PCConnect22,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(22))
        },
        {
            SignalTypeId.PCConnect23,
            new SignalType(SignalTypeId.PCConnect23,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(23))
        },
        {
            SignalTypeId.PCConnect24,
            new SignalType(SignalTypeId.PCConnect24,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(24))
        },
        {
            SignalTypeId.PCConnect25,
            new SignalType(SignalTypeId.PCConnect25,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(25))
        },
        {
            SignalTypeId.PCConnect26,
            new SignalType(SignalTypeId.PCConnect26,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(26))
        },
        {
            SignalTypeId.PCConnect27,
            new SignalType(SignalTypeId.PCConnect27,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(27))
        },
        {
            SignalTypeId.PCConnect28,
            new SignalType(SignalTypeId.PCConnect28,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(28))
        },
        {
            SignalTypeId.PCConnect29,
            new SignalType(SignalTypeId.PCConnect29,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(29))
        },
        {
            SignalTypeId.PCConnect30,
            new SignalType(SignalTypeId.PCConnect30,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(30))
        },
        {
            SignalTypeId.PCConnect31,
            new SignalType(SignalTypeId.PCConnect31,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(31))
        },
        {
            SignalTypeId.PCConnect32,
            new SignalType(SignalTypeId.PCConnect32,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(32))
        },
        {
            SignalTypeId.PCConnect33,
            new SignalType(SignalTypeId.PCConnect33,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(33))
        },
        {
            SignalTypeId.PCConnect34,
            new SignalType(SignalTypeId.PCConnect34,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(34))
        },
        {
            SignalTypeId.PCConnect35,
            new SignalType(SignalTypeId.PCConnect35,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(35))
        },
        {
            SignalTypeId.PCConnect36,
            new SignalType(SignalTypeId.PCConnect36,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(36))
        },
        {
            SignalTypeId.PCConnect37,
            new SignalType(SignalTypeId.PCConnect37,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(37))
        },
        {
            SignalTypeId.PCConnect38,
            new SignalType(SignalTypeId.PCConnect38,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(38))
        },
        {
            SignalTypeId.PCConnect39,
            new SignalType(SignalTypeId.PCConnect39,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(39))
        },
        {
            SignalTypeId.PCConnect40,
            new SignalType(SignalTypeId.PCConnect40,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(40))
        },
        {
            SignalTypeId.PCConnect41,
            new SignalType(SignalTypeId.PCConnect41,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(41))
        },
        {
            SignalTypeId.PCConnect42,
            new SignalType(SignalTypeId.PCConnect42,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(42))
        },
        {
            SignalTypeId.PCConnect43,
            new SignalType(SignalTypeId.PCConnect43,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(43))
        },
        {
            SignalTypeId.PCConnect44,
            new SignalType(SignalTypeId.PCConnect44,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(44))
        },
        {
            SignalTypeId.PCConnect45,
            new SignalType(SignalTypeId.PCConnect45,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(45))
        },
        {
            SignalTypeId.PCConnect46,
            new SignalType(SignalTypeId.PCConnect46,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(46))
        },
        {
            SignalTypeId.PCConnect47,
            new SignalType(SignalTypeId.PCConnect47,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(47))
        },
        {
            SignalTypeId.PCConnect48,
            new SignalType(SignalTypeId.PCConnect48,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(48))
        },
        {
            SignalTypeId.PCConnect49,
            new SignalType(SignalTypeId.PCConnect49,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(49))
        },
        {
            SignalTypeId.PCConnect50,
            new SignalType(SignalTypeId.PCConnect50,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(50))
        },
        {
            SignalTypeId.PCConnect51,
            new SignalType(SignalTypeId.PCConnect51,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(51))
        },
        {
            SignalTypeId.PCConnect52,
            new SignalType(SignalTypeId.PCConnect52,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(52))
        },
        {
            SignalTypeId.PCConnect53,
            new SignalType(SignalTypeId.PCConnect53,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(53))
        },
        {
            SignalTypeId.PCConnect54,
            new SignalType(SignalTypeId.PCConnect54,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(54))
        },
        {
            SignalTypeId.PCConnect55,
            new SignalType(SignalTypeId.PCConnect55,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(55))
        },
        {
            SignalTypeId.PCConnect56,
            new SignalType(SignalTypeId.PCConnect56,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(56))
        },
        {
            SignalTypeId.PCConnect57,
            new SignalType(SignalTypeId.PCConnect57,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(57))
        },
        {
            SignalTypeId.PCConnect58,
            new SignalType(SignalTypeId.PCConnect58,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(58))
        },
        {
            SignalTypeId.PCConnect59,
            new SignalType(SignalTypeId.PCConnect59,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(59))
        },
        {
            SignalTypeId.PCConnect60,
            new SignalType(SignalTypeId.PCConnect60,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(60))
        },
        {
            SignalTypeId.PCConnect61,
            new SignalType(SignalTypeId.PCConnect61,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(61))
        },
        {
            SignalTypeId.PCConnect62,
            new SignalType(SignalTypeId.PCConnect62,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(62))
        },
        {
            SignalTypeId.PCConnect63,
            new SignalType(SignalTypeId.PCConnect63,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(63))
        },
        {
            SignalTypeId.PCConnect64,
            new SignalType(SignalTypeId.PCConnect64,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(64))
        },
        {
            SignalTypeId.PCConnect65,
            new SignalType(SignalTypeId.PCConnect65,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(65))
        },
        {
            SignalTypeId.PCConnect66,
            new SignalType(SignalTypeId.PCConnect66,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(66))
        },
        {
            SignalTypeId.PCConnect67,
            new SignalType(SignalTypeId.PCConnect67,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(67))
        },
        {
            SignalTypeId.PCConnect68,
            new SignalType(SignalTypeId.PCConnect68,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(68))
        },
        {
            SignalTypeId.PCConnect69,
            new SignalType(SignalTypeId.PCConnect69,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(69))
        },
        {
            SignalTypeId.PCConnect70,
            new SignalType(SignalTypeId.PCConnect70,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(70))
        },
        {
            SignalTypeId.PCConnect71,
            new SignalType(SignalTypeId.PCConnect71,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(71))
        },
        {
            SignalTypeId.PCConnect72,
            new SignalType(SignalTypeId.PCConnect72,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(72))
        },
        {
            SignalTypeId.PCConnect73,
            new SignalType(SignalTypeId.PCConnect73,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(73))
        },
        {
            SignalTypeId.PCConnect74,
            new SignalType(SignalTypeId.PCConnect74,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(74))
        },
        {
            SignalTypeId.PCConnect75,
            new SignalType(SignalTypeId.PCConnect75,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(75))
        },
        {
            SignalTypeId.PCConnect76,
            new SignalType(SignalTypeId.PCConnect76,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(76))
        },
        {
            SignalTypeId.PCConnect77,
            new SignalType(SignalTypeId.PCConnect77,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(77))
        },
        {
            SignalTypeId.PCConnect78,
            new SignalType(SignalTypeId.PCConnect78,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(78))
        },
        {
            SignalTypeId.PCConnect79,
            new SignalType(SignalTypeId.PCConnect79,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(79))
        },
        {
            SignalTypeId.PCConnect80,
            new SignalType(SignalTypeId.PCConnect80,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(80))
        },
        {
            SignalTypeId.PCConnect81,
            new SignalType(SignalTypeId.PCConnect81,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(81))
        },
        {
            SignalTypeId.PCConnect82,
            new SignalType(SignalTypeId.PCConnect82,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(82))
        },
        {
            SignalTypeId.PCConnect83,
            new SignalType(SignalTypeId.PCConnect83,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(83))
        },
        {
            SignalTypeId.PCConnect84,
            new SignalType(SignalTypeId.PCConnect84,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(84))
        },
        {
            SignalTypeId.PCConnect85,
            new SignalType(SignalTypeId.PCConnect85,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(85))
        },
        {
            SignalTypeId.PCConnect86,
            new SignalType(SignalTypeId.PCConnect86,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(86))
        },
        {
            SignalTypeId.PCConnect87,
            new SignalType(SignalTypeId.PCConnect87,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(87))
        },
        {
            SignalTypeId.PCConnect88,
            new SignalType(SignalTypeId.PCConnect88,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(88))
        },
        {
            SignalTypeId.PCConnect89,
            new SignalType(SignalTypeId.PCConnect89,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(89))
        },
        {
            SignalTypeId.PCConnect90,
            new SignalType(SignalTypeId.PCConnect90,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(90))
        },
        {
            SignalTypeId.PCConnect91,
            new SignalType(SignalTypeId.PCConnect91,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(91))
        },
        {
            SignalTypeId.PCConnect92,
            new SignalType(SignalTypeId.PCConnect92,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(92))
        },
        {
            SignalTypeId.PCConnect93,
            new SignalType(SignalTypeId.PCConnect93,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(93))
        },
        {
            SignalTypeId.PCConnect94,
            new SignalType(SignalTypeId.PCConnect94,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(94))
        },
        {
            SignalTypeId.PCConnect95,
            new SignalType(SignalTypeId.PCConnect95,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(95))
        },
        {
            SignalTypeId.PCConnect96,
            new SignalType(SignalTypeId.PCConnect96,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(96))
        },
        {
            SignalTypeId.PCConnect97,
            new SignalType(SignalTypeId.PCConnect97,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(97))
        },
        {
            SignalTypeId.PCConnect98,
            new SignalType(SignalTypeId.PCConnect98,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(98))
        },
        {
            SignalTypeId.PCConnect99,
            new SignalType(SignalTypeId.PCConnect99,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(99))
        },
        {
            SignalTypeId.PCConnect100,
            new SignalType(SignalTypeId.PCConnect100,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(100))
        },
        {
            SignalTypeId.PCConnect101,
            new SignalType(SignalTypeId.PCConnect101,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(101))
        },
        {
            SignalTypeId.PCConnect102,
            new SignalType(SignalTypeId.PCConnect102,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(102))
        },
        {
            SignalTypeId.PCConnect103,
            new SignalType(SignalTypeId.PCConnect103,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(103))
        },
        {
            SignalTypeId.PCConnect104,
            new SignalType(SignalTypeId.PCConnect104,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(104))
        },
        {
            SignalTypeId.PCConnect105,
            new SignalType(SignalTypeId.PCConnect105,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(105))
        },
        {
            SignalTypeId.PCConnect106,
            new SignalType(SignalTypeId.PCConnect106,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(106))
        },
        {
            SignalTypeId.PCConnect107,
            new SignalType(SignalTypeId.PCConnect107,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(107))
        },
        {
            SignalTypeId.PCConnect108,
            new SignalType(SignalTypeId.PCConnect108,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(108))
        },
        {
            SignalTypeId.PCConnect109,
            new SignalType(SignalTypeId.PCConnect109,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(109))
        },
        {
            SignalTypeId.PCConnect110,
            new SignalType(SignalTypeId.PCConnect110,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(110))
        },
        {
            SignalTypeId.PCConnect111,
            new SignalType(SignalTypeId.PCConnect111,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(111))
        },
        {
            SignalTypeId.PCConnect112,
            new SignalType(SignalTypeId.PCConnect112,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(112))
        },
        {
            SignalTypeId.PCConnect113,
            new SignalType(SignalTypeId.PCConnect113,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(113))
        },
        {
            SignalTypeId.PCConnect114,
            new SignalType(SignalTypeId.PCConnect114,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(114))
        },
        {
            SignalTypeId.PCConnect115,
            new SignalType(SignalTypeId.PCConnect115,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(115))
        },
        {
            SignalTypeId.PCConnect116,
            new SignalType(SignalTypeId.PCConnect116,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(116))
        },
        {
            SignalTypeId.PCConnect117,
            new SignalType(SignalTypeId.PCConnect117,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(117))
        },
        {
            SignalTypeId.PCConnect118,
            new SignalType(SignalTypeId.PCConnect118,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(118))
        },
        {
            SignalTypeId.PCConnect119,
            new SignalType(SignalTypeId.PCConnect119,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(119))
        },
        {
            SignalTypeId.PCConnect120,
            new SignalType(SignalTypeId.PCConnect120,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(120))
        },
        {
            SignalTypeId.PCConnect121,
            new SignalType(SignalTypeId.PCConnect121,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(121))
        },
        {
            SignalTypeId.PCConnect122,
            new SignalType(SignalTypeId.PCConnect122,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(122))
        },
        {
            SignalTypeId.PCConnect123,
            new SignalType(SignalTypeId.PCConnect123,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(123))
        },
        {
            SignalTypeId.PCConnect124,
            new SignalType(SignalTypeId.PCConnect124,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(124))
        },
        {
            SignalTypeId.PCConnect125,
            new SignalType(SignalTypeId.PCConnect125,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(125))
        },
        {
            SignalTypeId.PCConnect126,
            new SignalType(SignalTypeId.PCConnect126,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(126))
        },
        {
            SignalTypeId.PCConnect127,
            new SignalType(SignalTypeId.PCConnect127,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(127))
        },
        {
            SignalTypeId.PCConnect128,
            new SignalType(SignalTypeId.PCConnect128,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(128))
        },
        {
            SignalTypeId.PCConnect129,
            new SignalType(SignalTypeId.PCConnect129,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(129))
        },
        {
            SignalTypeId.PCConnect130,
            new SignalType(SignalTypeId.PCConnect130,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(130))
        },
        {
            SignalTypeId.PCConnect131,
            new SignalType(SignalTypeId.PCConnect131,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(131))
        },
        {
            SignalTypeId.PCConnect132,
            new SignalType(SignalTypeId.PCConnect132,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(132))
        },
        {
            SignalTypeId.PCConnect133,
            new SignalType(SignalTypeId.PCConnect133,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(133))
        },
        {
            SignalTypeId.PCConnect134,
            new SignalType(SignalTypeId.PCConnect134,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(134))
        },
        {
            SignalTypeId.PCConnect135,
            new SignalType(SignalTypeId.PCConnect135,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(135))
        },
        {
            SignalTypeId.PCConnect136,
            new SignalType(SignalTypeId.PCConnect136,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(136))
        },
        {
            SignalTypeId.PCConnect137,
            new SignalType(SignalTypeId.PCConnect137,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(137))
        },
        {
            SignalTypeId.PCConnect138,
            new SignalType(SignalTypeId.PCConnect138,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(138))
        },
        {
            SignalTypeId.PCConnect139,
            new SignalType(SignalTypeId.PCConnect139,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(139))
        },
        {
            SignalTypeId.PCConnect140,
            new SignalType(SignalTypeId.PCConnect140,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(140))
        },
        {
            SignalTypeId.PCConnect141,
            new SignalType(SignalTypeId.PCConnect141,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(141))
        },
        {
            SignalTypeId.PCConnect142,
            new SignalType(SignalTypeId.PCConnect142,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(142))
        },
        {
            SignalTypeId.PCConnect143,
            new SignalType(SignalTypeId.PCConnect143,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(143))
        },
        {
            SignalTypeId.PCConnect144,
            new SignalType(SignalTypeId.PCConnect144,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(144))
        },
        {
            SignalTypeId.PCConnect145,
            new SignalType(SignalTypeId.PCConnect145,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(145))
        },
        {
            SignalTypeId.PCConnect146,
            new SignalType(SignalTypeId.PCConnect146,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(146))
        },
        {
            SignalTypeId.PCConnect147,
            new SignalType(SignalTypeId.PCConnect147,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(147))
        },
        {
            SignalTypeId.PCConnect148,
            new SignalType(SignalTypeId.PCConnect148,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(148))
        },
        {
            SignalTypeId.PCConnect149,
            new SignalType(SignalTypeId.PCConnect149,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(149))
        },
        {
            SignalTypeId.PCConnect150,
            new SignalType(SignalTypeId.PCConnect150,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(150))
        },
        {
            SignalTypeId.PCConnect151,
            new SignalType(SignalTypeId.PCConnect151,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(151))
        },
        {
            SignalTypeId.PCConnect152,
            new SignalType(SignalTypeId.PCConnect152,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(152))
        },
        {
            SignalTypeId.PCConnect153,
            new SignalType(SignalTypeId.PCConnect153,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(153))
        },
        {
            SignalTypeId.PCConnect154,
            new SignalType(SignalTypeId.PCConnect154,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(154))
        },
        {
            SignalTypeId.PCConnect155,
            new SignalType(SignalTypeId.PCConnect155,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(155))
        },
        {
            SignalTypeId.PCConnect156,
            new SignalType(SignalTypeId.PCConnect156,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(156))
        },
        {
            SignalTypeId.PCConnect157,
            new SignalType(SignalTypeId.PCConnect157,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(157))
        },
        {
            SignalTypeId.PCConnect158,
            new SignalType(SignalTypeId.PCConnect158,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(158))
        },
        {
            SignalTypeId.PCConnect159,
            new SignalType(SignalTypeId.PCConnect159,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(159))
        },
        {
            SignalTypeId.PCConnect160,
            new SignalType(SignalTypeId.PCConnect160,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(160))
        },
        {
            SignalTypeId.PCConnect161,
            new SignalType(SignalTypeId.PCConnect161,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(161))
        },
        {
            SignalTypeId.PCConnect162,
            new SignalType(SignalTypeId.PCConnect162,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(162))
        },
        {
            SignalTypeId.PCConnect163,
            new SignalType(SignalTypeId.PCConnect163,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(163))
        },
        {
            SignalTypeId.PCConnect164,
            new SignalType(SignalTypeId.PCConnect164,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(164))
        },
        {
            SignalTypeId.PCConnect165,
            new SignalType(SignalTypeId.PCConnect165,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(165))
        },
        {
            SignalTypeId.PCConnect166,
            new SignalType(SignalTypeId.PCConnect166,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(166))
        },
        {
            SignalTypeId.PCConnect167,
            new SignalType(SignalTypeId.PCConnect167,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(167))
        },
        {
            SignalTypeId.PCConnect168,
            new SignalType(SignalTypeId.PCConnect168,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(168))
        },
        {
            SignalTypeId.PCConnect169,
            new SignalType(SignalTypeId.PCConnect169,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(169))
        },
        {
            SignalTypeId.PCConnect170,
            new SignalType(SignalTypeId.PCConnect170,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(170))
        },
        {
            SignalTypeId.PCConnect171,
            new SignalType(SignalTypeId.PCConnect171,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(171))
        },
        {
            SignalTypeId.PCConnect172,
            new SignalType(SignalTypeId.PCConnect172,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(172))
        },
        {
            SignalTypeId.PCConnect173,
            new SignalType(SignalTypeId.PCConnect173,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(173))
        },
        {
            SignalTypeId.PCConnect174,
            new SignalType(SignalTypeId.PCConnect174,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(174))
        },
        {
            SignalTypeId.PCConnect175,
            new SignalType(SignalTypeId.PCConnect175,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(175))
        },
        {
            SignalTypeId.PCConnect176,
            new SignalType(SignalTypeId.PCConnect176,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(176))
        },
        {
            SignalTypeId.PCConnect177,
            new SignalType(SignalTypeId.PCConnect177,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(177))
        },
        {
            SignalTypeId.PCConnect178,
            new SignalType(SignalTypeId.PCConnect178,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(178))
        },
        {
            SignalTypeId.PCConnect179,
            new SignalType(SignalTypeId.PCConnect179,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(179))
        },
        {
            SignalTypeId.PCConnect180,
            new SignalType(SignalTypeId.PCConnect180,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(180))
        },
        {
            SignalTypeId.PCConnect181,
            new SignalType(SignalTypeId.PCConnect181,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(181))
        },
        {
            SignalTypeId.PCConnect182,
            new SignalType(SignalTypeId.PCConnect182,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(182))
        },
        {
            SignalTypeId.PCConnect183,
            new SignalType(SignalTypeId.PCConnect183,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(183))
        },
        {
            SignalTypeId.PCConnect184,
            new SignalType(SignalTypeId.PCConnect184,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(184))
        },
        {
            SignalTypeId.PCConnect185,
            new SignalType(SignalTypeId.PCConnect185,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(185))
        },
        {
            SignalTypeId.PCConnect186,
            new SignalType(SignalTypeId.PCConnect186,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(186))
        },
        {
            SignalTypeId.PCConnect187,
            new SignalType(SignalTypeId.PCConnect187,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(187))
        },
        {
            SignalTypeId.PCConnect188,
            new SignalType(SignalTypeId.PCConnect188,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(188))
        },
        {
            SignalTypeId.PCConnect189,
            new SignalType(SignalTypeId.PCConnect189,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(189))
        },
        {
            SignalTypeId.PCConnect190,
            new SignalType(SignalTypeId.PCConnect190,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(190))
        },
        {
            SignalTypeId.PCConnect191,
            new SignalType(SignalTypeId.PCConnect191,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(191))
        },
        {
            SignalTypeId.PCConnect192,
            new SignalType(SignalTypeId.PCConnect192,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(192))
        },
        {
            SignalTypeId.PCConnect193,
            new SignalType(SignalTypeId.PCConnect193,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(193))
        },
        {
            SignalTypeId.PCConnect194,
            new SignalType(SignalTypeId.PCConnect194,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(194))
        },
        {
            SignalTypeId.PCConnect195,
            new SignalType(SignalTypeId.PCConnect195,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(195))
        },
        {
            SignalTypeId.PCConnect196,
            new SignalType(SignalTypeId.PCConnect196,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(196))
        },
        {
            SignalTypeId.PCConnect197,
            new SignalType(SignalTypeId.PCConnect197,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(197))
        },
        {
            SignalTypeId.PCConnect198,
            new SignalType(SignalTypeId.PCConnect198,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(198))
        },
        {
            SignalTypeId.PCConnect199,
            new SignalType(SignalTypeId.PCConnect199,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(199))
        },
        {
            SignalTypeId.PCConnect200,
            new SignalType(SignalTypeId.PCConnect200,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(200))
        },
        {
            SignalTypeId.PCConnect201,
            new SignalType(SignalTypeId.PCConnect201,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(201))
        },
        {
            SignalTypeId.PCConnect202,
            new SignalType(SignalTypeId.PCConnect202,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(202))
        },
        {
            SignalTypeId.PCConnect203,
            new SignalType(SignalTypeId.PCConnect203,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(203))
        },
        {
            SignalTypeId.PCConnect204,
            new SignalType(SignalTypeId.PCConnect204,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(204))
        },
        {
            SignalTypeId.PCConnect205,
            new SignalType(SignalTypeId.PCConnect205,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(205))
        },
        {
            SignalTypeId.PCConnect206,
            new SignalType(SignalTypeId.PCConnect206,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(206))
        },
        {
            SignalTypeId.PCConnect207,
            new SignalType(SignalTypeId.PCConnect207,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(207))
        },
        {
            SignalTypeId.PCConnect208,
            new SignalType(SignalTypeId.PCConnect208,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(208))
        },
        {
            SignalTypeId.PCConnect209,
            new SignalType(SignalTypeId.PCConnect209,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(209))
        },
        {
            SignalTypeId.PCConnect210,
            new SignalType(SignalTypeId.PCConnect210,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(210))
        },
        {
            SignalTypeId.PCConnect211,
            new SignalType(SignalTypeId.PCConnect211,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(211))
        },
        {
            SignalTypeId.PCConnect212,
            new SignalType(SignalTypeId.PCConnect212,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(212))
        },
        {
            SignalTypeId.PCConnect213,
            new SignalType(SignalTypeId.PCConnect213,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(213))
        },
        {
            SignalTypeId.PCConnect214,
            new SignalType(SignalTypeId.PCConnect214,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(214))
        },
        {
            SignalTypeId.PCConnect215,
            new SignalType(SignalTypeId.PCConnect215,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(215))
        },
        {
            SignalTypeId.PCConnect216,
            new SignalType(SignalTypeId.PCConnect216,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(216))
        },
        {
            SignalTypeId.PCConnect217,
            new SignalType(SignalTypeId.PCConnect217,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(217))
        },
        {
            SignalTypeId.PCConnect218,
            new SignalType(SignalTypeId.PCConnect218,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(218))
        },
        {
            SignalTypeId.PCConnect219,
            new SignalType(SignalTypeId.PCConnect219,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(219))
        },
        {
            SignalTypeId.PCConnect220,
            new SignalType(SignalTypeId.PCConnect220,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(220))
        },
        {
            SignalTypeId.PCConnect221,
            new SignalType(SignalTypeId.PCConnect221,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(221))
        },
        {
            SignalTypeId.PCConnect222,
            new SignalType(SignalTypeId.PCConnect222,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(222))
        },
        {
            SignalTypeId.PCConnect223,
            new SignalType(SignalTypeId.PCConnect223,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(223))
        },
        {
            SignalTypeId.PCConnect224,
            new SignalType(SignalTypeId.PCConnect224,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(224))
        },
        {
            SignalTypeId.PCConnect225,
            new SignalType(SignalTypeId.PCConnect225,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(225))
        },
        {
            SignalTypeId.PCConnect226,
            new SignalType(SignalTypeId.PCConnect226,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(226))
        },
        {
            SignalTypeId.PCConnect227,
            new SignalType(SignalTypeId.PCConnect227,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(227))
        },
        {
            SignalTypeId.PCConnect228,
            new SignalType(SignalTypeId.PCConnect228,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(228))
        },
        {
            SignalTypeId.PCConnect229,
            new SignalType(SignalTypeId.PCConnect229,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(229))
        },
        {
            SignalTypeId.PCConnect230,
            new SignalType(SignalTypeId.PCConnect230,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(230))
        },
        {
            SignalTypeId.PCConnect231,
            new SignalType(SignalTypeId.PCConnect231,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(231))
        },
        {
            SignalTypeId.PCConnect232,
            new SignalType(SignalTypeId.PCConnect232,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(232))
        },
        {
            SignalTypeId.PCConnect233,
            new SignalType(SignalTypeId.PCConnect233,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(233))
        },
        {
            SignalTypeId.PCConnect234,
            new SignalType(SignalTypeId.PCConnect234,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(234))
        },
        {
            SignalTypeId.PCConnect235,
            new SignalType(SignalTypeId.PCConnect235,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(235))
        },
        {
            SignalTypeId.PCConnect236,
            new SignalType(SignalTypeId.PCConnect236,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(236))
        },
        {
            SignalTypeId.PCConnect237,
            new SignalType(SignalTypeId.PCConnect237,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(237))
        },
        {
            SignalTypeId.PCConnect238,
            new SignalType(SignalTypeId.PCConnect238,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(238))
        },
        {
            SignalTypeId.PCConnect239,
            new SignalType(SignalTypeId.PCConnect239,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(239))
        },
        {
            SignalTypeId.PCConnect240,
            new SignalType(SignalTypeId.PCConnect240,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(240))
        },
        {
            SignalTypeId.PCConnect241,
            new SignalType(SignalTypeId.PCConnect241,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(241))
        },
        {
            SignalTypeId.PCConnect242,
            new SignalType(SignalTypeId.PCConnect242,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(242))
        },
        {
            SignalTypeId.PCConnect243,
            new SignalType(SignalTypeId.PCConnect243,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(243))
        },
        {
            SignalTypeId.PCConnect244,
            new SignalType(SignalTypeId.PCConnect244,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(244))
        },
        {
            SignalTypeId.PCConnect245,
            new SignalType(SignalTypeId.PCConnect245,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(245))
        },
        {
            SignalTypeId.PCConnect246,
            new SignalType(SignalTypeId.PCConnect246,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(246))
        },
        {
            SignalTypeId.PCConnect247,
            new SignalType(SignalTypeId.PCConnect247,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(247))
        },
        {
            SignalTypeId.PCConnect248,
            new SignalType(SignalTypeId.PCConnect248,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(248))
        },
        {
            SignalTypeId.PCConnect249,
            new SignalType(SignalTypeId.PCConnect249,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(249))
        },
        {
            SignalTypeId.PCConnect250,
            new SignalType(SignalTypeId.PCConnect250,
                Resources.User_placeholder0_Disconnect.FormatCurrentCulture(250))
        },
        {SignalTypeId.PLinkUnknown, new SignalType(SignalTypeId.PLinkUnknown, Resources.PLink_Trouble)},
        {SignalTypeId.PLinkLowBattery, new SignalType(SignalTypeId.PLinkLowBattery, Resources.Low_Battery)},
        {SignalTypeId.PLinkLowAc, new SignalType(SignalTypeId.PLinkLowAc, Resources.Low_AC)},
        {SignalTypeId.PLinkEarth, new SignalType(SignalTypeId.PLinkEarth, Resources.Earth_Fault)},
        {
            SignalTypeId.PLinkBatteryCharger,
            new SignalType(SignalTypeId.PLinkBatteryCharger, Resources.Battery_Charger_Trouble)
        },
        {SignalTypeId.PLinkGeneric, new SignalType(SignalTypeId.PLinkGeneric, Resources.Trouble)},
        {
            SignalTypeId.PLinkPrimaryAccount,
            new SignalType(SignalTypeId.PLinkPrimaryAccount, Resources.Primary_Account_Trouble)
        },
        {
            SignalTypeId.PLinkSecondaryAccount,
            new SignalType(SignalTypeId.PLinkSecondaryAccount, Resources.Secondary_Account_Trouble)
        },
        {
            SignalTypeId.PLinkDactLine1Mon,
            new SignalType(SignalTypeId.PLinkDactLine1Mon, Resources.Line_1_Monitoring_Trouble)
        },
        {
            SignalTypeId.PLinkDactLine2Mon,
            new SignalType(SignalTypeId.PLinkDactLine2Mon, Resources.Line_2_Monitoring_Trouble)
        },
        {
            SignalTypeId.PLinkDialerEthernetLost,
            new SignalType(SignalTypeId.PLinkDialerEthernetLost, Resources.Ethernet_Trouble)
        },
        {
            SignalTypeId.PLinkDactLine1Comm,
            new SignalType(SignalTypeId.PLinkDactLine1Comm, Resources.Line_1_Communication_Trouble)
        },
        {
            SignalTypeId.PLinkDactLine2Comm,
            new SignalType(SignalTypeId.PLinkDactLine2Comm, Resources.Line_2_Communication_Trouble)
        },
        {
            SignalTypeId.PLinkSpg1000PrinterOffLine,
            new SignalType(SignalTypeId.PLinkSpg1000PrinterOffLine, Resources.SPG1000_Printer_Oflline,
                Resources.SPG1000_Printer_Online)
        },
        {
            SignalTypeId.PLinkSpg1000Rs232,
            new SignalType(SignalTypeId.PLinkSpg1000Rs232, Resources.SPG1000_RS232_Trouble)
        },
        {
            SignalTypeId.PLinkSpg1000PrinterOutOfPaper,
            new SignalType(SignalTypeId.PLinkSpg1000PrinterOutOfPaper, Resources.SPG1000_Out_of_Paper_Trouble)
        },
        {
            SignalTypeId.PLinkSpgToPcSupervisionLost,
            new SignalType(SignalTypeId.PLinkSpgToPcSupervisionLost, Resources.SPG1000_PC_Supervision_Trouble)
        },
        {
            SignalTypeId.PLinkMc1000Client1,
            new SignalType(SignalTypeId.PLinkMc1000Client1, Resources.MC1000_Client_1_Trouble)
        },
        {
            SignalTypeId.PLinkMc1000Client2,
            new SignalType(SignalTypeId.PLinkMc1000Client2, Resources.MC1000_Client_2_Trouble)
        },
        {
            SignalTypeId.PLinkIntelliComCellularTrouble,
            new SignalType(SignalTypeId.PLinkIntelliComCellularTrouble,
                Resources.IntelliCom_Cellular_Trouble)
        },
        {
            SignalTypeId.PLinkIntelliComEthernetTrouble,
            new SignalType(SignalTypeId.PLinkIntelliComEthernetTrouble, Resources.IntelliCom_Ethernet_Trouble)
        },
        {
            SignalTypeId.PLinkIntelliViewTrouble,
            new SignalType(SignalTypeId.PLinkIntelliViewTrouble, Resources.IntelliView_Trouble)
        },
        {
            SignalTypeId.PLinkRennoVexTrouble,
            new SignalType(SignalTypeId.PLinkRennoVexTrouble, Resources.RennoVex_Trouble)
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount1,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount1,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(1))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount2,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount2,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(2))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount3,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount3,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(3))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount4,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount4,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(4))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount5,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount5,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(5))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount6,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount6,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(6))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount7,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount7,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(7))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount8,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount8,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(8))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount9,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount9,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(9))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount10,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount10,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(10))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount11,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount11,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(11))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount12,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount12,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(12))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount13,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount13,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(13))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount14,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount14,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(14))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount15,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount15,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(15))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount16,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount16,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(16))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount17,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount17,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(17))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount18,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount18,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(18))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount19,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount19,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(19))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount20,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount20,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(20))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount21,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount21,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(21))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount22,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount22,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(22))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount23,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount23,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(23))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount24,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount24,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(24))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount25,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount25,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(25))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount26,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount26,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(26))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount27,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount27,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(27))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount28,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount28,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(28))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount29,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount29,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(29))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount30,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount30,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(30))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount31,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount31,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(31))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount32,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount32,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(32))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount33,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount33,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(33))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount34,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount34,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(34))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount35,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount35,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(35))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount36,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount36,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(36))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount37,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount37,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(37))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount38,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount38,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(38))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount39,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount39,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(39))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount40,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount40,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(40))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount41,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount41,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(41))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount42,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount42,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(42))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount43,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount43,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(43))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount44,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount44,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(44))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount45,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount45,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(45))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount46,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount46,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(46))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount47,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount47,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(47))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount48,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount48,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(48))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount49,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount49,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(49))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount50,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount50,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(50))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount51,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount51,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(51))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount52,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount52,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(52))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount53,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount53,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(53))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount54,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount54,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(54))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount55,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount55,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(55))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount56,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount56,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(56))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount57,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount57,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(57))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount58,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount58,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(58))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount59,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount59,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(59))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount60,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount60,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(60))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount61,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount61,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(61))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount62,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount62,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(62))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount63,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount63,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(63))
        },
        {
            SignalTypeId.PLinkIPPrimaryAccount64,
            new SignalType(SignalTypeId.PLinkIPPrimaryAccount64,
                Resources.IP_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(64))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount1,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount1,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(1))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount2,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount2,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(2))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount3,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount3,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(3))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount4,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount4,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(4))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount5,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount5,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(5))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount6,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount6,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(6))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount7,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount7,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(7))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount8,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount8,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(8))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount9,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount9,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(9))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount10,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount10,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(10))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount11,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount11,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(11))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount12,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount12,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(12))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount13,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount13,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(13))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount14,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount14,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(14))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount15,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount15,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(15))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount16,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount16,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(16))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount17,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount17,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(17))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount18,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount18,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(18))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount19,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount19,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(19))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount20,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount20,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(20))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount21,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount21,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(21))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount22,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount22,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(22))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount23,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount23,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(23))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount24,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount24,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(24))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount25,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount25,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(25))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount26,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount26,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(26))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount27,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount27,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(27))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount28,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount28,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(28))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount29,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount29,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(29))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount30,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount30,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(30))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount31,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount31,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(31))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount32,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount32,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(32))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount33,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount33,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(33))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount34,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount34,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(34))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount35,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount35,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(35))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount36,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount36,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(36))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount37,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount37,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(37))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount38,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount38,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(38))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount39,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount39,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(39))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount40,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount40,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(40))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount41,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount41,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(41))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount42,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount42,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(42))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount43,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount43,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(43))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount44,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount44,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(44))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount45,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount45,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(45))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount46,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount46,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(46))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount47,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount47,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(47))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount48,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount48,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(48))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount49,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount49,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(49))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount50,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount50,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(50))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount51,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount51,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(51))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount52,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount52,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(52))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount53,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount53,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(53))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount54,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount54,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(54))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount55,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount55,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(55))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount56,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount56,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(56))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount57,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount57,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(57))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount58,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount58,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(58))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount59,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount59,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(59))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount60,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount60,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(60))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount61,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount61,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(61))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount62,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount62,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(62))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount63,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount63,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(63))
        },
        {
            SignalTypeId.PLinkIPSecondaryAccount64,
            new SignalType(SignalTypeId.PLinkIPSecondaryAccount64,
                Resources.IP_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(64))
        },
        {
            SignalTypeId.PLinkDactPrimaryAccount1,
            new SignalType(SignalTypeId.PLinkDactPrimaryAccount1,
                Resources.DACT_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(1))
        },
        {
            SignalTypeId.PLinkDactPrimaryAccount2,
            new SignalType(SignalTypeId.PLinkDactPrimaryAccount2,
                Resources.DACT_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(2))
        },
        {
            SignalTypeId.PLinkDactPrimaryAccount3,
            new SignalType(SignalTypeId.PLinkDactPrimaryAccount3,
                Resources.DACT_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(3))
        },
        {
            SignalTypeId.PLinkDactPrimaryAccount4,
            new SignalType(SignalTypeId.PLinkDactPrimaryAccount4,
                Resources.DACT_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(4))
        },
        {
            SignalTypeId.PLinkDactPrimaryAccount5,
            new SignalType(SignalTypeId.PLinkDactPrimaryAccount5,
                Resources.DACT_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(5))
        },
        {
            SignalTypeId.PLinkDactPrimaryAccount6,
            new SignalType(SignalTypeId.PLinkDactPrimaryAccount6,
                Resources.DACT_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(6))
        },
        {
            SignalTypeId.PLinkDactPrimaryAccount7,
            new SignalType(SignalTypeId.PLinkDactPrimaryAccount7,
                Resources.DACT_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(7))
        },
        {
            SignalTypeId.PLinkDactPrimaryAccount8,
            new SignalType(SignalTypeId.PLinkDactPrimaryAccount8,
                Resources.DACT_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(8))
        },
        {
            SignalTypeId.PLinkDactPrimaryAccount9,
            new SignalType(SignalTypeId.PLinkDactPrimaryAccount9,
                Resources.DACT_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(9))
        },
        {
            SignalTypeId.PLinkDactPrimaryAccount10,
            new SignalType(SignalTypeId.PLinkDactPrimaryAccount10,
                Resources.DACT_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(10))
        },
        {
            SignalTypeId.PLinkDactPrimaryAccount11,
            new SignalType(SignalTypeId.PLinkDactPrimaryAccount11,
                Resources.DACT_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(11))
        },
        {
            SignalTypeId.PLinkDactPrimaryAccount12,
            new SignalType(SignalTypeId.PLinkDactPrimaryAccount12,
                Resources.DACT_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(12))
        },
        {
            SignalTypeId.PLinkDactPrimaryAccount13,
            new SignalType(SignalTypeId.PLinkDactPrimaryAccount13,
                Resources.DACT_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(13))
        },
        {
            SignalTypeId.PLinkDactPrimaryAccount14,
            new SignalType(SignalTypeId.PLinkDactPrimaryAccount14,
                Resources.DACT_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(14))
        },
        {
            SignalTypeId.PLinkDactPrimaryAccount15,
            new SignalType(SignalTypeId.PLinkDactPrimaryAccount15,
                Resources.DACT_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(15))
        },
        {
            SignalTypeId.PLinkDactPrimaryAccount16,
            new SignalType(SignalTypeId.PLinkDactPrimaryAccount16,
                Resources.DACT_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(16))
        },
        {
            SignalTypeId.PLinkDactPrimaryAccount17,
            new SignalType(SignalTypeId.PLinkDactPrimaryAccount17,
                Resources.DACT_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(17))
        },
        {
            SignalTypeId.PLinkDactPrimaryAccount18,
            new SignalType(SignalTypeId.PLinkDactPrimaryAccount18,
                Resources.DACT_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(18))
        },
        {
            SignalTypeId.PLinkDactPrimaryAccount19,
            new SignalType(SignalTypeId.PLinkDactPrimaryAccount19,
                Resources.DACT_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(19))
        },
        {
            SignalTypeId.PLinkDactPrimaryAccount20,
            new SignalType(SignalTypeId.PLinkDactPrimaryAccount20,
                Resources.DACT_Primary_Account_placeholder0_Trouble.FormatCurrentCulture(20))
        },
        {
            SignalTypeId.PLinkDactSecondaryAccount1,
            new SignalType(SignalTypeId.PLinkDactSecondaryAccount1,
                Resources.DACT_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(1))
        },
        {
            SignalTypeId.PLinkDactSecondaryAccount2,
            new SignalType(SignalTypeId.PLinkDactSecondaryAccount2,
                Resources.DACT_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(2))
        },
        {
            SignalTypeId.PLinkDactSecondaryAccount3,
            new SignalType(SignalTypeId.PLinkDactSecondaryAccount3,
                Resources.DACT_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(3))
        },
        {
            SignalTypeId.PLinkDactSecondaryAccount4,
            new SignalType(SignalTypeId.PLinkDactSecondaryAccount4,
                Resources.DACT_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(4))
        },
        {
            SignalTypeId.PLinkDactSecondaryAccount5,
            new SignalType(SignalTypeId.PLinkDactSecondaryAccount5,
                Resources.DACT_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(5))
        },
        {
            SignalTypeId.PLinkDactSecondaryAccount6,
            new SignalType(SignalTypeId.PLinkDactSecondaryAccount6,
                Resources.DACT_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(6))
        },
        {
            SignalTypeId.PLinkDactSecondaryAccount7,
            new SignalType(SignalTypeId.PLinkDactSecondaryAccount7,
                Resources.DACT_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(7))
        },
        {
            SignalTypeId.PLinkDactSecondaryAccount8,
            new SignalType(SignalTypeId.PLinkDactSecondaryAccount8,
                Resources.DACT_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(8))
        },
        {
            SignalTypeId.PLinkDactSecondaryAccount9,
            new SignalType(SignalTypeId.PLinkDactSecondaryAccount9,
                Resources.DACT_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(9))
        },
        {
            SignalTypeId.PLinkDactSecondaryAccount10,
            new SignalType(SignalTypeId.PLinkDactSecondaryAccount10,
                Resources.DACT_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(10))
        },
        {
            SignalTypeId.PLinkDactSecondaryAccount11,
            new SignalType(SignalTypeId.PLinkDactSecondaryAccount11,
                Resources.DACT_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(11))
        },
        {
            SignalTypeId.PLinkDactSecondaryAccount12,
            new SignalType(SignalTypeId.PLinkDactSecondaryAccount12,
                Resources.DACT_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(12))
        },
        {
            SignalTypeId.PLinkDactSecondaryAccount13,
            new SignalType(SignalTypeId.PLinkDactSecondaryAccount13,
                Resources.DACT_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(13))
        },
        {
            SignalTypeId.PLinkDactSecondaryAccount14,
            new SignalType(SignalTypeId.PLinkDactSecondaryAccount14,
                Resources.DACT_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(14))
        },
        {
            SignalTypeId.PLinkDactSecondaryAccount15,
            new SignalType(SignalTypeId.PLinkDactSecondaryAccount15,
                Resources.DACT_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(15))
        },
        {
            SignalTypeId.PLinkDactSecondaryAccount16,
            new SignalType(SignalTypeId.PLinkDactSecondaryAccount16,
                Resources.DACT_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(16))
        },
        {
            SignalTypeId.PLinkDactSecondaryAccount17,
            new SignalType(SignalTypeId.PLinkDactSecondaryAccount17,
                Resources.DACT_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(17))
        },
        {
            SignalTypeId.PLinkDactSecondaryAccount18,
            new SignalType(SignalTypeId.PLinkDactSecondaryAccount18,
                Resources.DACT_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(18))
        },
        {
            SignalTypeId.PLinkDactSecondaryAccount19,
            new SignalType(SignalTypeId.PLinkDactSecondaryAccount19,
                Resources.DACT_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(19))
        },
        {
            SignalTypeId.PLinkDactSecondaryAccount20,
            new SignalType(SignalTypeId.PLinkDactSecondaryAccount20,
                Resources.DACT_Secondary_Account_placeholder0_Trouble.FormatCurrentCulture(20))
        },
        {
            SignalTypeId.PanelSmokeControlManualOverride,
            new SignalType(SignalTypeId.PanelSmokeControlManualOverride,
                Resources.Smoke_Control_Manual_Override)
        },
        {
            SignalTypeId.PanelFsaeControlManualOverride,
            new SignalType(SignalTypeId.PanelFsaeControlManualOverride, Resources.FSAE_Hoistway_Manual_Override)
        },
        {
            SignalTypeId.PanelZoneBasedSmokeControlNormalIndicator,
            new SignalType(SignalTypeId.PanelZoneBasedSmokeControlNormalIndicator,
                Resources.Smoke_Control_Normal_Indicator)
        },
        {
            SignalTypeId.PanelZoneBasedSmokeControlFaultIndicator,
            new SignalType(SignalTypeId.PanelZoneBasedSmokeControlFaultIndicator,
                Resources.Smoke_Control_Fault_Indicator)
        },
        {
            SignalTypeId.PanelZoneBasedSmokeControlOpenOnStatusInput,
            new SignalType(
                SignalTypeId.PanelZoneBasedSmokeControlOpenOnStatusInput,
                Resources.Smoke_Control_Open_On_Status_Input)
        },
        {
            SignalTypeId.PanelZoneBasedSmokeControlClosedOffStatusInput,
            new SignalType(
                SignalTypeId.PanelZoneBasedSmokeControlClosedOffStatusInput,
                Resources.Smoke_Control_Closed_Off_Status_Input)
        },
        {
            SignalTypeId.PanelZoneBasedSmokeControlManualCommandedOn,
            new SignalType(SignalTypeId.PanelZoneBasedSmokeControlManualCommandedOn,
                Resources.Smoke_Control_Manual_Control_On)
        },
        {
            SignalTypeId.PanelZoneBasedSmokeControlManualCommandedOff,
            new SignalType(SignalTypeId.PanelZoneBasedSmokeControlManualCommandedOff,
                Resources.Smoke_Control_Manual_Control_Off)
        },
        {
            SignalTypeId.PanelZoneBasedSmokeControlManualAuto,
            new SignalType(SignalTypeId.PanelZoneBasedSmokeControlManualAuto,
                Resources.Smoke_Control_Manual_Control_Auto)
        },
        
        { SignalTypeId.ReleaseInfo, new SignalType(SignalTypeId.ReleaseInfo, "Release Info") },
    };
}
