/*
 * Turns a device Information record into an ordered list of labelled display properties, each
 * paired with a string key. The public Convert switches on the record's MessageType and hands one
 * shared list to a single type-specific helper, which appends rows in display order. Once the
 * helper returns, Convert drops every row whose DisplayValue is null or empty, so helpers can add
 * fields without checking them first. The overload that takes a received protocol message copies
 * its payload into a fresh Information and reuses the same path. No state is kept between calls;
 * every list is built per call.
 */
namespace Fenrevel.RennoVex.ClientProtocol
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Fenrevel.RennoVex.Network.FenrevelProtocol;
    using Fenrevel.RennoVex.Protocols.Runtime;
    using Fenrevel.RennoVex.StaticTypes;

    /// <summary>
    /// Stateless converter: every member is static, and the only data passed between them is the
    /// list being filled.
    /// </summary>
    public static class PropertyInfoConvert
    {
        /// <summary>
        /// Builds the property rows for one record. The uri is used only by panels, where it
        /// becomes the serial number. The enumerable extra properties are used only by Audio and
        /// RennoVexServer records and are ignored for every other type.
        /// </summary>
        public static List<Tuple<string, IDeviceProperty>> Convert(
            string uri,
            Network.Client.Information information,
            IEnumerable<IDeviceProperty> enumerableProperties = null)
        {
            // Every helper appends to this list rather than returning its own, so the order of
            // rows is the order in which the helper adds them. Several rows can share the same
            // key, most often string.Empty.
            List<Tuple<string, IDeviceProperty>> properties = new List<Tuple<string, IDeviceProperty>>();

            // There is no default branch. A MessageType with no case adds nothing, and the caller
            // gets an empty list back, not an exception.
            switch (information.MessageType)
            {
                case Network.Client.InformationType.Audio:
                    AudioDeviceproperties(properties, information, enumerableProperties);
                    break;
                case Network.Client.InformationType.BACnetObjectData:
                    BacnetObjectproperties(properties, information);
                    break;
                case Network.Client.InformationType.Client:
                    RennoVexClientproperties(properties, information);
                    break;
                case Network.Client.InformationType.RennoVexServer:
                    Serverproperties(properties, information, enumerableProperties);
                    break;
                case Network.Client.InformationType.Module:
                // Module and Vm1000Module records both go through one helper. Inside it, the
                // branch depends on information.Type, not on MessageType.
                case Network.Client.InformationType.Vm1000Module:
                    PLinkproperties(properties, information);
                    break;
                case Network.Client.InformationType.Panel:
                    Panelproperties(properties, uri, information);
                    break;
                case Network.Client.InformationType.Point:
                    Pointproperties(properties, information);
                    break;
                case Network.Client.InformationType.Zone:
                    Zoneproperties(properties, information);
                    break;
                // PropertyData rows take their keys from the data items themselves rather than
                // from fixed names in this class.
                case Network.Client.InformationType.PropertyData:
                    PropertyDataProperties(properties, information);
                    break;
            }

            // We remove any properties that are blank
            return (properties.Where(t => !string.IsNullOrEmpty(t.Item2.DisplayValue))).ToList();
        }

        /// <summary>
        /// Convenience entry point for a received network message. It passes no enumerable
        /// properties, so Audio and Server results from this path hold only the fixed rows.
        /// </summary>
        public static List<Tuple<string, IDeviceProperty>> Convert(
            string uri,
            ReceiveBuffer<ProtocolMessage, RoutingInfo> message)
        {
            // A new Information is filled from the message rather than reading the message
            // directly, so the main Convert and its helpers only ever see the client-side
            // Information type.
            Network.Client.Information information = new Network.Client.Information();
            // Must run before Convert, because the helpers read the typed sub-records (Panel,
            // Point, Zone and so on) that this transfer fills in.
            Network.Client.PropertyTransfer.TransferInformation(information, message.Message.Information);

            return Convert(uri, information);
        }

        /// <summary>
        /// Adds name and type rows, then appends any caller-supplied properties unchanged. The
        /// audio sub-record is read but adds no rows of its own. Every row here is keyed with
        /// string.Empty.
        /// </summary>
        private static void AudioDeviceproperties(
            List<Tuple<string, IDeviceProperty>> properties,
            Network.Client.Information information,
            IEnumerable<IDeviceProperty> enumeratedproperties)
        {
            var audioDevice = information.Audio;

            properties.Add(new Tuple<string, IDeviceProperty>(string.Empty, new Text(Localization.Resources.Name, information.Name)));
            properties.Add(new Tuple<string, IDeviceProperty>(string.Empty, new DeviceType(Localization.Resources.Type, (int)information.Type)));

            // A null sequence is allowed and adds nothing. An empty one does the same. Supplied
            // items keep their order and land after the type row.
            if (enumeratedproperties != null)
            {
                foreach (IDeviceProperty deviceProperty in enumeratedproperties)
                {
                    properties.Add(new Tuple<string, IDeviceProperty>(string.Empty, deviceProperty));
                }
            }
        }

        /// <summary>
        /// Uses BACnet-style keys such as "ObjectName" and "ObjectType" even for the name and type
        /// rows, unlike most helpers, which key those two rows with string.Empty. Assumes
        /// information.BACnetObject is present.
        /// </summary>
        private static void BacnetObjectproperties(
            List<Tuple<string, IDeviceProperty>> properties,
            Network.Client.Information information)
        {
            var bacnetobject = information.BACnetObject;

            properties.Add(new Tuple<string, IDeviceProperty>("ObjectName", new Text(Localization.Resources.Name, information.Name)));
            properties.Add(new Tuple<string, IDeviceProperty>("Description", new Text(Localization.Resources.Description, bacnetobject.Description)));
            // The type is cast to int for DeviceType, as in every other helper, so rows for all
            // record kinds format the type the same way.
            properties.Add(new Tuple<string, IDeviceProperty>("ObjectType", new DeviceType(Localization.Resources.Type, (int)information.Type)));
            properties.Add(new Tuple<string, IDeviceProperty>("ObjectInstance", new Number(Localization.Resources.Instance_Number, bacnetobject.ObjectInstance)));
            properties.Add(new Tuple<string, IDeviceProperty>("NotificationClass", new Number(Localization.Resources.Notification_Class_Instance, bacnetobject.NotificationClassInstance)));

            // Device settings are optional. When the Device sub-record is null, none of its seven
            // rows are added; when it is present, all seven are added, and blanks are filtered
            // later by Convert.
            if (bacnetobject.Device != null)
            {
                properties.Add(new Tuple<string, IDeviceProperty>("PollDelay", new Number(Localization.Resources.Poll_Delay, bacnetobject.Device.PollDelay)));
                properties.Add(new Tuple<string, IDeviceProperty>("KeepAliveDelay", new Number(Localization.Resources.Keep_Alive_Delay, bacnetobject.Device.KeepAliveDelay)));
                properties.Add(new Tuple<string, IDeviceProperty>("WhoIsDelay", new Number(Localization.Resources.Who_Is_Delay, bacnetobject.Device.WhoIsDelay)));
                properties.Add(new Tuple<string, IDeviceProperty>("UseGetEventInformation", new Boolean(Localization.Resources.Use_Get_Event_Information, bacnetobject.Device.UseGetEventInformation)));
                properties.Add(new Tuple<string, IDeviceProperty>("UseObjectListByArrayIndex", new Boolean(Localization.Resources.Use_Object_List_By_Array_Index, bacnetobject.Device.UseObjectListByArrayIndex)));
                properties.Add(new Tuple<string, IDeviceProperty>("UseReadPropertyMultiple", new Boolean(Localization.Resources.Use_Read_Property_Multiple, bacnetobject.Device.UseReadPropertyMultiple)));
                properties.Add(new Tuple<string, IDeviceProperty>("EventsByNotification", new Boolean(Localization.Resources.Events_By_Notification, bacnetobject.Device.EventsByNotification)));
            }

            // Same rule for NotificationClass: either all eight rows or none, depending only on
            // whether the sub-record is null.
            if (bacnetobject.NotificationClass != null)
            {
                properties.Add(new Tuple<string, IDeviceProperty>("ProgrammedInDevice", new Boolean(Localization.Resources.Programmed_In_Device, bacnetobject.NotificationClass.ProgrammedInDevice)));
                properties.Add(new Tuple<string, IDeviceProperty>("AckRequired", new Boolean(Localization.Resources.Ack_Required, bacnetobject.NotificationClass.AckRequired)));
                properties.Add(new Tuple<string, IDeviceProperty>("ProcessID", new Number(Localization.Resources.Process_ID, bacnetobject.NotificationClass.ProcessID)));
                properties.Add(new Tuple<string, IDeviceProperty>("StartTime", new Time(Localization.Resources.Start_Time, bacnetobject.NotificationClass.StartTime)));
                properties.Add(new Tuple<string, IDeviceProperty>("StopTime", new Time(Localization.Resources.Stop_Time, bacnetobject.NotificationClass.StopTime)));
                properties.Add(new Tuple<string, IDeviceProperty>("DOW", new DaysOfWeek(Localization.Resources.Days_of_Week, bacnetobject.NotificationClass.DOW)));
                properties.Add(new Tuple<string, IDeviceProperty>("UseConfirmed", new Boolean(Localization.Resources.Use_Confirmed, bacnetobject.NotificationClass.UseConfirmed)));
                // The key is "ByObjectID", but the value comes from the UseObjectID field.
                properties.Add(new Tuple<string, IDeviceProperty>("ByObjectID", new Boolean(Localization.Resources.By_Object_ID, bacnetobject.NotificationClass.UseObjectID)));
            }
        }

        /// <summary>
        /// Fixed panel rows come first. The network block is added only for networked panels. The
        /// serial-number row shows the uri argument, not a field of the panel record.
        /// </summary>
        private static void Panelproperties(
            List<Tuple<string, IDeviceProperty>> properties,
            string uri,
            Network.Client.Information information)
        {
            var panel = information.Panel;

            properties.Add(new Tuple<string, IDeviceProperty>(string.Empty, new Text(Localization.Resources.Name, information.Name)));
            properties.Add(new Tuple<string, IDeviceProperty>(string.Empty, new DeviceType(Localization.Resources.Type, (int)information.Type)));

            // Because the serial number comes from uri, a null or empty uri yields a blank value,
            // and Convert then drops this row.
            properties.Add(new Tuple<string, IDeviceProperty>("SerialNumber", new Text(Localization.Resources.Serial_Number, uri)));
            properties.Add(new Tuple<string, IDeviceProperty>("IPAddress", new Text(Localization.Resources.IP_Address, panel.IPAddress)));
            // Port and the other numeric panel fields are cast to int before going into Number,
            // which is the form the Number rows are built from throughout this class.
            properties.Add(new Tuple<string, IDeviceProperty>("Port", new Number(Localization.Resources.Port, (int)panel.Port)));
            properties.Add(new Tuple<string, IDeviceProperty>("UserCode", new Text(Localization.Resources.User_Code, panel.UserCode)));
            properties.Add(new Tuple<string, IDeviceProperty>("Version", new Text(Localization.Resources.Version, panel.Version)));

            // Any nonzero IsNetworked counts as networked. For example, a value of 1 adds the
            // seven network rows, and 0 adds none of them.
            if (panel.IsNetworked != 0)
            {
                properties.Add(new Tuple<string, IDeviceProperty>("NetworkID", new Number(Localization.Resources.Network_ID, (int)panel.NetworkID)));
                properties.Add(new Tuple<string, IDeviceProperty>("PanelID", new Number(Localization.Resources.Panel_ID, (int)panel.PanelID)));
                properties.Add(new Tuple<string, IDeviceProperty>("DisplayPanelName", new Text(Localization.Resources.Display_Panel_Name, panel.DisplayPanelName)));
                properties.Add(new Tuple<string, IDeviceProperty>("BuildingAssignment", new Number(Localization.Resources.Building_Assignment, (int)panel.BuildingAssignment)));
                properties.Add(new Tuple<string, IDeviceProperty>("BuildingName", new Text(Localization.Resources.Building_Name, panel.BuildingName)));
                properties.Add(new Tuple<string, IDeviceProperty>("UDPServerPort", new Number(Localization.Resources.UDP_Server_Port, (int)panel.UDPServerPort)));
                properties.Add(new Tuple<string, IDeviceProperty>("UDPClientPort", new Number(Localization.Resources.UDP_Client_Port, (int)panel.UDPClientPort)));
            }
        }

        /// <summary>
        /// Two layouts share this helper. ip100 modules read the Vm1000Module sub-record and show
        /// network settings. All other types read the Module sub-record and add type-specific flag
        /// rows.
        /// </summary>
        private static void PLinkproperties(
            List<Tuple<string, IDeviceProperty>> properties,
            Network.Client.Information information)
        {
            // In this branch the Address row is keyed "Address", while the generic module branch
            // keys its Address row with string.Empty.
            if (information.Type.In(StaticTypes.ObjectTypeId.ip100))
            {
                var ip100 = information.Vm1000Module;

                properties.Add(new Tuple<string, IDeviceProperty>(string.Empty, new Text(Localization.Resources.Name, information.Name)));
                properties.Add(new Tuple<string, IDeviceProperty>("Address", new Number(Localization.Resources.Address, (int)ip100.Address)));
                properties.Add(new Tuple<string, IDeviceProperty>(string.Empty, new DeviceType(Localization.Resources.Type, (int)information.Type)));
                // The Network ID row shows the NetBiosName text, not a number, unlike the panel's
                // numeric Network ID.
                properties.Add(new Tuple<string, IDeviceProperty>("NetworkID", new Text(Localization.Resources.Network_ID, ip100.NetBiosName)));
                properties.Add(new Tuple<string, IDeviceProperty>("LocalIP", new Text(Localization.Resources.Local_IP, ip100.LocalIp)));
                properties.Add(new Tuple<string, IDeviceProperty>("Gateway", new Text(Localization.Resources.Gateway, ip100.Gateway)));
                properties.Add(new Tuple<string, IDeviceProperty>("SubnetMask", new Text(Localization.Resources.Subnet_Mask, ip100.SubnetMask)));
                // Each of the four SB24 rows tests one bit of the same Sb24Mask, using values 1,
                // 2, 4 and 8. For example, a mask of 5 has bits 1 and 4 set, so SB24_1 and SB24_3
                // are set and the other two are clear.
                properties.Add(new Tuple<string, IDeviceProperty>("SB24_1", new Flag(Localization.Resources.SB24_1, ip100.Sb24Mask, 1)));
                properties.Add(new Tuple<string, IDeviceProperty>("SB24_2", new Flag(Localization.Resources.SB24_2, ip100.Sb24Mask, 2)));
                properties.Add(new Tuple<string, IDeviceProperty>("SB24_3", new Flag(Localization.Resources.SB24_3, ip100.Sb24Mask, 4)));
                properties.Add(new Tuple<string, IDeviceProperty>("SB24_4", new Flag(Localization.Resources.SB24_4, ip100.Sb24Mask, 8)));
            }
            else
            {
                // Every non-ip100 module starts with the same three rows. The two checks that
                // follow add more rows only for the module types they list, and other types stop
                // here.
                var module = information.Module;

                properties.Add(new Tuple<string, IDeviceProperty>(string.Empty, new Text(Localization.Resources.Name, information.Name)));
                properties.Add(new Tuple<string, IDeviceProperty>(string.Empty, new Number(Localization.Resources.Address, (int)module.Address)));
                properties.Add(new Tuple<string, IDeviceProperty>(string.Empty, new DeviceType(Localization.Resources.Type, (int)information.Type)));

                // bmm150 and bmm150f use bit 2 of Flags for the IP dialer and bit 1 to choose the
                // reporting technology text.
                if (information.Type.In(StaticTypes.ObjectTypeId.bmm150, StaticTypes.ObjectTypeId.bmm150f))
                {
                    properties.Add(new Tuple<string, IDeviceProperty>("IPDialerEnabled", new Flag(Localization.Resources.IP_Dialer_Enabled, module.Flags, 2)));
                    // The Text value is always one of two localized strings: Primary when Flags
                    // has 1 set, otherwise Secondary. Its display value therefore does not depend
                    // on whether any other flag is set.
                    properties.Add(new Tuple<string, IDeviceProperty>("ReportingTechnology", new Text(Localization.Resources.Reporting_Technology, module.Flags.HasFlag(1) ? Localization.Resources.Primary : Localization.Resources.Secondary)));
                }

                // The backup scheme is worked out for bps150, bps150f and fac150, but the row for
                // it is added only for bps150 further down. All three types get the Output Voltage
                // row.
                if (information.Type.In(StaticTypes.ObjectTypeId.bps150, StaticTypes.ObjectTypeId.bps150f, StaticTypes.ObjectTypeId.fac150))
                {
                    // The literal "Unknown" is the fallback when none of bits 1, 2 or 4 is set.
                    // Unlike the other choices, it is not a localized resource.
                    var backupScheme = "Unknown";

                    // The bits are tested in order 1, 2, 4, and the first one that is set wins.
                    // For example, Flags 6 skips bit 1 and matches bit 2, giving Built_In. Flags 3
                    // matches bit 1, giving No_Backup_Scheme. Flags 8 matches none of them and
                    // stays "Unknown".
                    if ((module.Flags & 1) != 0)
                    {
                        backupScheme = Localization.Resources.No_Backup_Scheme;
                    }
                    else if ((module.Flags & 2) != 0)
                    {
                        backupScheme = Localization.Resources.Built_In;
                    }
                    else if ((module.Flags & 4) != 0)
                    {
                        backupScheme = Localization.Resources.BUA1000;
                    }

                    // This is an exact match on bps150 only. The bps150f and fac150 variants
                    // compute backupScheme but never show it.
                    if (information.Type == StaticTypes.ObjectTypeId.bps150)
                    {
                        properties.Add(new Tuple<string, IDeviceProperty>("BackupScheme", new Text(Localization.Resources.Backup_Scheme, backupScheme)));
                    }

                    // Bit 8 of Flags selects the 70V text, otherwise 25V. The row is always
                    // non-blank, so the filter in Convert keeps it.
                    properties.Add(new Tuple<string, IDeviceProperty>("OutputVoltage", new Text(Localization.Resources.Output_Voltage, module.Flags.HasFlag(8) ? Localization.Resources._70V : Localization.Resources._25V)));
                }
            }
        }

        /// <summary>
        /// Adds the base rows for every point, then the four setting flags for non-annunciator
        /// types. After that come the photo, heat and CO sensor blocks, each of which appears only
        /// when the object type supports it and its data is filled in.
        /// </summary>
        private static void Pointproperties(
            List<Tuple<string, IDeviceProperty>> properties,
            Network.Client.Information information)
        {
            var point = information.Point;
            // The lookup can return null. Every sensor block below checks for null first, so an
            // unknown type still gets the base rows and skips all sensor blocks.
            var objectType = StaticTypes.ObjectTypes.Get(information.Type);

            properties.Add(new Tuple<string, IDeviceProperty>(string.Empty, new Text(Localization.Resources.Name, information.Name)));
            properties.Add(new Tuple<string, IDeviceProperty>(string.Empty, new DeviceType(Localization.Resources.Type, (int)information.Type)));
            // Address and SubAddress are cast to int for the Number rows.
            properties.Add(new Tuple<string, IDeviceProperty>("Address", new Number(Localization.Resources.Address, (int)point.Address)));

            // A SubAddress of 255 adds no row. Any other value, for example 3, adds a SubAddress
            // row showing 3.
            if (point.SubAddress != 255)
            {
                properties.Add(new Tuple<string, IDeviceProperty>("SubAddress", new Number(Localization.Resources.SubAddress, (int)point.SubAddress)));
            }

            properties.Add(new Tuple<string, IDeviceProperty>("RunTime", new Text(Localization.Resources.Sensor_RunTime, point.RunTime)));
            properties.Add(new Tuple<string, IDeviceProperty>("Protocol", new Text(Localization.Resources.SLC_Protocol, point.Protocol)));
            // Keys such as "Device Date" and "Smart Base Date" contain spaces, unlike most keys
            // here.
            properties.Add(new Tuple<string, IDeviceProperty>("Device Date", new Text(Localization.Resources.Device_Date, point.DeviceDate)));
            properties.Add(new Tuple<string, IDeviceProperty>("Smart Base Date", new Text(Localization.Resources.Smart_Base_Date, point.SmartBaseDate)));

            // The six annunciator types listed here get none of the four setting flags. All other
            // point types get all four.
            if (!information.Type.In(
                    StaticTypes.ObjectTypeId.AnnunciatorSubpanel,
                    StaticTypes.ObjectTypeId.AnnunciatorLamp,
                    StaticTypes.ObjectTypeId.AnnunciatorSelectLamp,
                    StaticTypes.ObjectTypeId.AnnunciatorPointTestLamp,
                    StaticTypes.ObjectTypeId.AnnunciatorSounder,
                    StaticTypes.ObjectTypeId.AnnunciatorSubpanelTroubleLamp))
            {
                // These four rows test bits 1, 2, 8 and 16 of point.Flags. Bit 4 is left for
                // Signal for Low Temperature, which appears only in the heat block. For example,
                // Flags 18 sets Alarm Verification (2) and Class A Enabled (16).
                properties.Add(new Tuple<string, IDeviceProperty>("Supervisory", new Flag(Localization.Resources.Supervisory, point.Flags, 1)));
                properties.Add(new Tuple<string, IDeviceProperty>("AlarmVerification", new Flag(Localization.Resources.Alarm_Verification, point.Flags, 2)));
                properties.Add(new Tuple<string, IDeviceProperty>("SLCBlinkDisabled", new Flag(Localization.Resources.SLC_Blink_Disabled, point.Flags, 8)));
                properties.Add(new Tuple<string, IDeviceProperty>("ClassAEnabled", new Flag(Localization.Resources.Class_A_Enabled, point.Flags, 16)));
            }

            // Four conditions must all hold for the photo block: a known type, photo capability, a
            // non-null Photo record, and a non-empty Current reading. If Current is empty, all
            // eight photo rows are left out, even when other photo fields have values.
            if (objectType != null && objectType.HasPhoto() && point.Photo != null && !string.IsNullOrEmpty(point.Photo.Current))
            {
                properties.Add(new Tuple<string, IDeviceProperty>("PhotoCurrent", new Text(Localization.Resources.Photo_Current, point.Photo.Current)));
                properties.Add(new Tuple<string, IDeviceProperty>("PhotoPeak", new Text(Localization.Resources.Photo_Peak, point.Photo.Peak)));
                properties.Add(new Tuple<string, IDeviceProperty>("PhotoDaySensitivity", new Text(Localization.Resources.Photo_Day_Sensitivity, point.Photo.DaySensitivity)));
                properties.Add(new Tuple<string, IDeviceProperty>("PhotoNightSensitivity", new Text(Localization.Resources.Photo_Night_Sensitivity, point.Photo.NightSensitivity)));
                properties.Add(new Tuple<string, IDeviceProperty>("PhotoDrift", new Text(Localization.Resources.Photo_Drift, point.Photo.Drift)));
                properties.Add(new Tuple<string, IDeviceProperty>("PhotoDriftLimit", new Text(Localization.Resources.Photo_Drift_Limit, point.Photo.DriftLimit)));
                properties.Add(new Tuple<string, IDeviceProperty>("PhotoDriftAlert", new Text(Localization.Resources.Photo_Drift_Alert, point.Photo.DriftAlert)));
                properties.Add(new Tuple<string, IDeviceProperty>("PhotoNFPACompliant", new Text(Localization.Resources.Photo_NFPA_Compliant, point.Photo.NFPACompliant)));
            }

            // The heat block is keyed on AlarmSetPoint rather than Current. Because the
            // low-temperature flag sits inside this block, that flag is hidden whenever the heat
            // block is skipped.
            if (objectType != null && objectType.HasHeat() && point.Heat != null && !string.IsNullOrEmpty(point.Heat.AlarmSetPoint))
            {
                // This reads bit 4 of point.Flags, the same value the four setting flags above
                // come from.
                properties.Add(new Tuple<string, IDeviceProperty>("SignalForLowTemperature", new Flag(Localization.Resources.Signal_for_Low_Temperature, point.Flags, 4)));
                properties.Add(new Tuple<string, IDeviceProperty>("HeatCurrent", new Text(Localization.Resources.Heat_Current, point.Heat.Current)));
                properties.Add(new Tuple<string, IDeviceProperty>("HeatPeak", new Text(Localization.Resources.Heat_Peak, point.Heat.Peak)));
                properties.Add(new Tuple<string, IDeviceProperty>("HeatAlarmSetPoint", new Text(Localization.Resources.Heat_Alarm_Set_Point, point.Heat.AlarmSetPoint)));
                properties.Add(new Tuple<string, IDeviceProperty>("HeatLowSetPoint", new Text(Localization.Resources.Heat_Low_Set_Point, point.Heat.LowSetPoint)));
                properties.Add(new Tuple<string, IDeviceProperty>("HeatLowPeak", new Text(Localization.Resources.Heat_Low_Peak, point.Heat.LowPeak)));
                properties.Add(new Tuple<string, IDeviceProperty>("HeatRORPeak", new Text(Localization.Resources.Heat_ROR_Peak, point.Heat.RORPeak)));
            }

            // The CO block needs a non-empty Current reading. Life Remaining is listed first but
            // depends on the same condition.
            if (objectType != null && objectType.HasCO() && point.CO != null && !string.IsNullOrEmpty(point.CO.Current))
            {
                properties.Add(new Tuple<string, IDeviceProperty>("CO Life Remaining", new Text(Localization.Resources.CO_Life_Remaining, point.CO.LifeRemaining)));
                properties.Add(new Tuple<string, IDeviceProperty>("COCurrent", new Text(Localization.Resources.CO_Current, point.CO.Current)));
                properties.Add(new Tuple<string, IDeviceProperty>("COPeak", new Text(Localization.Resources.CO_Peak, point.CO.Peak)));
                properties.Add(new Tuple<string, IDeviceProperty>("COSeventyPPMTimer", new Text(Localization.Resources.CO_70_ppm_Timer, point.CO.SeventyPPMTimer)));
                properties.Add(new Tuple<string, IDeviceProperty>("COSeventyPPMPeak", new Text(Localization.Resources.CO_70_ppm_Peak, point.CO.SeventyPPMPeak)));
                properties.Add(new Tuple<string, IDeviceProperty>("COOneFiftyPPMTimer", new Text(Localization.Resources.CO_150_ppm_Timer, point.CO.OneFiftyPPMTimer)));
                properties.Add(new Tuple<string, IDeviceProperty>("COOneFiftyPPMPeak", new Text(Localization.Resources.CO_150_ppm_Peak, point.CO.OneFiftyPPMPeak)));
                properties.Add(new Tuple<string, IDeviceProperty>("COFourHundredPPMTimer", new Text(Localization.Resources.CO_400_ppm_Timer, point.CO.FourHundredPPMTimer)));
                properties.Add(new Tuple<string, IDeviceProperty>("COFourHundredPPMPeak", new Text(Localization.Resources.CO_400_ppm_Peak, point.CO.FourHundredPPMPeak)));
            }
        }

        /// <summary>
        /// Uses plain keys "Name" and "Type", unlike the string.Empty keys most helpers use, and
        /// adds the database server address from the Client sub-record.
        /// </summary>
        private static void RennoVexClientproperties(
            List<Tuple<string, IDeviceProperty>> properties,
            Network.Client.Information information)
        {
            var rennovexclient = information.Client;

            properties.Add(new Tuple<string, IDeviceProperty>("Name", new Text(Localization.Resources.Name, information.Name)));
            properties.Add(new Tuple<string, IDeviceProperty>("Type", new DeviceType(Localization.Resources.Type, (int)information.Type)));
            properties.Add(new Tuple<string, IDeviceProperty>("ServerIP", new Text(Localization.Resources.Server_IP_Address, rennovexclient.DatabaseServerClientIP)));
        }

        /// <summary>
        /// Adds name, type and computer name, then appends caller-supplied properties with
        /// string.Empty keys, the same way the audio helper does.
        /// </summary>
        private static void Serverproperties(
            List<Tuple<string, IDeviceProperty>> properties,
            Network.Client.Information information,
            IEnumerable<IDeviceProperty> enumeratedproperties)
        {
            var server = information.RennoVexServer;

            properties.Add(new Tuple<string, IDeviceProperty>(string.Empty, new Text(Localization.Resources.Name, information.Name)));
            properties.Add(new Tuple<string, IDeviceProperty>(string.Empty, new DeviceType(Localization.Resources.Type, (int)information.Type)));

            // Assumes information.RennoVexServer is present, since ComputerName is read from it
            // directly.
            properties.Add(new Tuple<string, IDeviceProperty>("ComputerName", new Text(Localization.Resources.Computer_Name, server.ComputerName)));

            // Null or empty extra properties add nothing. The items keep the order the caller gave
            // them.
            if (enumeratedproperties != null)
            {
                foreach (IDeviceProperty deviceProperty in enumeratedproperties)
                {
                    properties.Add(new Tuple<string, IDeviceProperty>(string.Empty, deviceProperty));
                }
            }
        }

        /// <summary>
        /// Adds a fixed, ordered set of zone rows with no type checks. Any row that does not apply
        /// to a given zone is expected to arrive blank and is dropped by the filter in Convert.
        /// </summary>
        private static void Zoneproperties(
            List<Tuple<string, IDeviceProperty>> properties,
            Network.Client.Information information)
        {
            var zone = information.Zone;

            properties.Add(new Tuple<string, IDeviceProperty>(string.Empty, new Text(Localization.Resources.Name, information.Name)));
            properties.Add(new Tuple<string, IDeviceProperty>(string.Empty, new DeviceType(Localization.Resources.Type, (int)information.Type)));

            // ZoneNumber and AlarmCount go through Number, but most other zone settings are Text
            // because the record already holds them as display strings.
            properties.Add(new Tuple<string, IDeviceProperty>("ZoneNumber", new Number(Localization.Resources.Zone_Number, (int)zone.ZoneNumber)));
            properties.Add(new Tuple<string, IDeviceProperty>("Style", new Text(Localization.Resources.Style, zone.Style)));
            properties.Add(new Tuple<string, IDeviceProperty>("AlarmCount", new Number(Localization.Resources.Alarm_Count, (int)zone.AlarmCount)));

            // The zone flags are spread across the list rather than kept in bit order: Silenceable
            // 1, Local 2, Latching 4, Manual Release Abort Allowed 8, Enable PAD100 ROR 16,
            // Silence Alert 32. For example, Flags 5 sets Silenceable and Latching.
            properties.Add(new Tuple<string, IDeviceProperty>("Silenceable", new Flag(Localization.Resources.Silenceable, zone.Flags, 1)));
            properties.Add(new Tuple<string, IDeviceProperty>("SilenceAlert", new Flag(Localization.Resources.Silence_Alert, zone.Flags, 32)));
            properties.Add(new Tuple<string, IDeviceProperty>("Latching", new Flag(Localization.Resources.Latching, zone.Flags, 4)));
            properties.Add(new Tuple<string, IDeviceProperty>("Local", new Flag(Localization.Resources.Local, zone.Flags, 2)));
            properties.Add(new Tuple<string, IDeviceProperty>("OutputPattern", new Text(Localization.Resources.Output_Pattern, zone.OutputPattern)));
            properties.Add(new Tuple<string, IDeviceProperty>("DaySensitivity", new Text(Localization.Resources.Day_Sensitivity, zone.DaySensitivity)));
            properties.Add(new Tuple<string, IDeviceProperty>("NightSensitivity", new Text(Localization.Resources.Night_Sensitivity, zone.NightSensitivity)));
            // The key is spelled "HeadSensitivity", but the label and value are for heat
            // sensitivity.
            properties.Add(new Tuple<string, IDeviceProperty>("HeadSensitivity", new Text(Localization.Resources.Heat_Sensitivity, zone.HeatSensitivity)));
            properties.Add(new Tuple<string, IDeviceProperty>("Low Temperature Heat Sensitivity", new Text(Localization.Resources.Low_Temperature_Heat_Sensitivity, zone.LowTempHeatSensitivity)));
            properties.Add(new Tuple<string, IDeviceProperty>("EnablePAD100ROR", new Flag(Localization.Resources.Enable_PAD100_ROR, zone.Flags, 16)));
            properties.Add(new Tuple<string, IDeviceProperty>("ComboHeatSensitivity", new Text(Localization.Resources.Fixed_ROR_Heat_Sensitivity, zone.ComboHeatSensitivity)));
            properties.Add(new Tuple<string, IDeviceProperty>("AutoSilenceMinTimer", new Text(Localization.Resources.Auto_Silence_Timer, zone.AutoSilenceMinTimer)));
            properties.Add(new Tuple<string, IDeviceProperty>("SilenceInhibitMinTimer", new Text(Localization.Resources.Silence_Inhibit_Timer, zone.SilenceInhibitMinTimer)));
            properties.Add(new Tuple<string, IDeviceProperty>("RestoreDelaySecTimer", new Text(Localization.Resources.Restore_Delay, zone.RestoreDelaySecTimer)));
            properties.Add(new Tuple<string, IDeviceProperty>("ActivationDelaySecTimer", new Text(Localization.Resources.Relay_Activation_Delay, zone.ActivationDelaySecTimer)));
            properties.Add(new Tuple<string, IDeviceProperty>("AbortSwitchStyle", new Text(Localization.Resources.Abort_Type, zone.AbortSwitchStyle)));

            // These release-timing rows, up to Soak Time, follow the same rule as the rest: a
            // blank value is removed later by the filter in Convert.
            properties.Add(new Tuple<string, IDeviceProperty>("PredischargeSecTimer", new Text(Localization.Resources.Prerelease_Timer, zone.PredischargeSecTimer)));
            properties.Add(new Tuple<string, IDeviceProperty>("PredischargeOutputPattern", new Text(Localization.Resources.Prerelease_Pattern, zone.PredischargeOutputPattern)));
            properties.Add(new Tuple<string, IDeviceProperty>("ManRelPredischargeSecTimer", new Text(Localization.Resources.Manual_Release_Timer, zone.ManRelPredischargeSecTimer)));
            properties.Add(new Tuple<string, IDeviceProperty>("ManualReleaseAbortAllowed", new Flag(Localization.Resources.Manual_Release_Abort_Allowed, zone.Flags, 8)));
            properties.Add(new Tuple<string, IDeviceProperty>("SoakTime", new Text(Localization.Resources.Soak_Time, zone.SoakTime)));

            // Each smoke-control test setting is shown as Text. TestDays and TestMonths are
            // displayed exactly as the record holds them, with no parsing here.
            properties.Add(new Tuple<string, IDeviceProperty>("TestFrequency", new Text(Localization.Resources.Smoke_Control_Automatic_Test_Frequency, zone.TestFrequency)));
            properties.Add(new Tuple<string, IDeviceProperty>("TestMonths", new Text(Localization.Resources.Smoke_Control_Automatic_Test_Months, zone.TestMonths)));
            properties.Add(new Tuple<string, IDeviceProperty>("TestDayOfMonth", new Text(Localization.Resources.Smoke_Control_Automatic_Test_Day_of_Month, zone.TestDayOfMonth)));
            properties.Add(new Tuple<string, IDeviceProperty>("TestDays", new Text(Localization.Resources.Smoke_Control_Automatic_Test_Days, zone.TestDays)));
            properties.Add(new Tuple<string, IDeviceProperty>("TestTime", new Text(Localization.Resources.Smoke_Control_Automatic_Test_Start_Time, zone.TestTime)));
            properties.Add(new Tuple<string, IDeviceProperty>("ValidationTime", new Text(Localization.Resources.Smoke_Control_Validation_Time, zone.ValidationTime)));
            properties.Add(new Tuple<string, IDeviceProperty>("EnabledLEDStatusTracking", new Text(Localization.Resources.Smoke_Control_Enable_LED_Status_Tracking, zone.EnabledLEDStatusTracking)));
            properties.Add(new Tuple<string, IDeviceProperty>("AllowMultipleActivations", new Text(Localization.Resources.Smoke_Control_Allow_Multiple_Activations, zone.AllowMultipleActivations)));
        }

        /// <summary>
        /// Adds name and type, then one Text row per data item, keyed by the item's Address and
        /// labelled with its Name. Items whose Value is empty are dropped later by the filter in
        /// Convert.
        /// </summary>
        private static void PropertyDataProperties(
            List<Tuple<string, IDeviceProperty>> properties,
            Network.Client.Information information)
        {
            properties.Add(new Tuple<string, IDeviceProperty>(string.Empty, new Text(Localization.Resources.Name, information.Name)));
            properties.Add(new Tuple<string, IDeviceProperty>(string.Empty, new DeviceType(Localization.Resources.Type, (int)information.Type)));

            // Expects PropertyDataItems to be non-null, because LINQ Select throws on a null
            // source. Items keep their order, and duplicate addresses produce duplicate keys.
            properties.AddRange(information.PropertyDataItems.Select(p => new Tuple<string, IDeviceProperty>(p.Address, new Text(p.Name, p.Value))));
        }
    }
}
