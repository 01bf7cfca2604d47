/*
 * Copies device and server settings in both directions between the generated protocol structs and
 * the Information model. The first TransferInformation writes a request. It selects the BACnet
 * sub-struct named by data.MessageType, stamps the matching numeric type on info, then appends the
 * string properties to the message buffer. The second TransferInformation reads a reply. It fills
 * Type, Name and the string list first, then creates a fresh model object for whichever
 * InformationType the reply carries. Both directions pass the BBMD port through Swap16, so a value
 * written by one side reads back unchanged through the other.
 */
using Fenrevel.RennoVex.Network.FenrevelProtocol;
using Fenrevel.RennoVex.Protocols.Runtime;
using Fenrevel.RennoVex.StaticTypes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Fenrevel.RennoVex.Network.Client
{
    /// <summary>
    /// Copies settings between the protocol structs and the Information model; the byte flags on
    /// the wire map to bools here as 1 or 0 one way and non-zero the other way.
    /// </summary>
    public static class PropertyTransfer
    {
        /// <summary>
        /// Only the four BACnet types can be written; for any other MessageType nothing is written,
        /// string properties included.
        /// </summary>
        public static void TransferInformation(ProtocolBuffer message, InformationStruct info, Information data)
        {
            // Each case writes info.MessageType as the ushort value of the same enum member, which
            // is the value the reading method's switch compares against.
            switch (data.MessageType)
            {
                case InformationType.BACnetGlobalData:
                    info.MessageType = (ushort)InformationType.BACnetGlobalData;
                    // Every field below is read through data.BACnetGlobal with no null check, so a
                    // caller sending BACnetGlobalData must have set that member.
                    BACnetGlobalSettingsStruct globalSettings = info.GlobalSettings;
                    // ClientPort is copied as is; only the BBMD port is byte-swapped.
                    globalSettings.ClientPort = data.BACnetGlobal.ClientPort;
                    globalSettings.ClientID = data.BACnetGlobal.ClientID;
                    globalSettings.ClientName = data.BACnetGlobal.ClientName;
                    globalSettings.WhoIsWait = data.BACnetGlobal.WhoIsWait;
                    globalSettings.BBMDAddress = data.BACnetGlobal.BBMDAddress;
                    // The port is stored byte-swapped on the wire, and reading swaps it back, so
                    // both directions must keep using Swap16.
                    globalSettings.BBMDPort = Swap16(data.BACnetGlobal.BBMDPort);
                    // The time-to-live and client address go over unchanged.
                    globalSettings.BBMDTimeToLive = data.BACnetGlobal.BBMDTimeToLive;
                    globalSettings.ClientAddress = data.BACnetGlobal.ClientAddress;
                    break;
                case InformationType.BACnetDeviceData:
                    info.MessageType = (ushort)InformationType.BACnetDeviceData;
                    BACnetDeviceSettingsStruct devSettings = info.DeviceSettings;
                    // The device case reads data.BACnetObject.Device without a null check, so both
                    // BACnetObject and its Device must be set for this message type.
                    devSettings.PollDelay = data.BACnetObject.Device.PollDelay;
                    devSettings.KeepAliveDelay = data.BACnetObject.Device.KeepAliveDelay;
                    devSettings.WhoIsDelay = data.BACnetObject.Device.WhoIsDelay;
                    devSettings.UseGetEventInformation = (byte)(data.BACnetObject.Device.UseGetEventInformation ? 1 : 0);
                    devSettings.UseReadPropertyMultiple = (byte)(data.BACnetObject.Device.UseReadPropertyMultiple ? 1 : 0);
                    devSettings.UseObjectListByArrayIndex = (byte)(data.BACnetObject.Device.UseObjectListByArrayIndex ? 1 : 0);
                    devSettings.EventsByNotification = (byte)(data.BACnetObject.Device.EventsByNotification ? 1 : 0);
                    // The five object identity fields are written the same way in the device,
                    // notification class and plain object cases, and the reader fills them back
                    // the same way.
                    devSettings.ObjectType = data.BACnetObject.ObjectType;
                    devSettings.ObjectInstance = data.BACnetObject.ObjectInstance;
                    devSettings.ObjectName = data.BACnetObject.ObjectName;
                    devSettings.Description = data.BACnetObject.Description;
                    // NotificationClassInstance on the model is named NotificationClass on the
                    // wire, in this case and the two below it.
                    devSettings.NotificationClass = data.BACnetObject.NotificationClassInstance;
                    break;
                case InformationType.BACnetNotificationClassData:
                    info.MessageType = (ushort)InformationType.BACnetNotificationClassData;
                    BACnetNotificationSettingsStruct noteSettings = info.NotificationSettings;
                    // This case requires data.BACnetObject.NotificationClass to be set; its bools
                    // become 1 or 0 bytes like the device flags.
                    noteSettings.AckRequired = (byte)(data.BACnetObject.NotificationClass.AckRequired ? 1 : 0);
                    noteSettings.UseObjectID = (byte)(data.BACnetObject.NotificationClass.UseObjectID ? 1 : 0);
                    // The cast to byte keeps only the low 8 bits of DOW before it is widened to
                    // uint.
                    noteSettings.DOW = (uint)(byte)data.BACnetObject.NotificationClass.DOW;
                    // The start and stop times are passed through without conversion.
                    noteSettings.StartTime = data.BACnetObject.NotificationClass.StartTime;
                    noteSettings.StopTime = data.BACnetObject.NotificationClass.StopTime;
                    noteSettings.UseConfirmed = (byte)(data.BACnetObject.NotificationClass.UseConfirmed ? 1 : 0);
                    // ProcessID goes from int to uint. In the default unchecked context, -1
                    // becomes 0xFFFFFFFF, and the reader's (int) cast turns it back into -1.
                    noteSettings.ProcessID = (uint)data.BACnetObject.NotificationClass.ProcessID;
                    noteSettings.ProgrammedInDevice = (byte)(data.BACnetObject.NotificationClass.ProgrammedInDevice ? 1 : 0);
                    noteSettings.ObjectType = data.BACnetObject.ObjectType;
                    noteSettings.ObjectInstance = data.BACnetObject.ObjectInstance;
                    noteSettings.ObjectName = data.BACnetObject.ObjectName;
                    noteSettings.Description = data.BACnetObject.Description;
                    noteSettings.NotificationClass = data.BACnetObject.NotificationClassInstance;
                    break;
                // Plain object data carries only the identity fields, so neither Device nor
                // NotificationClass is needed here.
                case InformationType.BACnetObjectData:
                    info.MessageType = (ushort)InformationType.BACnetObjectData;
                    BACnetObjectSettingsStruct devSettings2 = info.ObjectSettings;
                    devSettings2.ObjectType = data.BACnetObject.ObjectType;
                    devSettings2.ObjectInstance = data.BACnetObject.ObjectInstance;
                    devSettings2.ObjectName = data.BACnetObject.ObjectName;
                    devSettings2.Description = data.BACnetObject.Description;
                    devSettings2.NotificationClass = data.BACnetObject.NotificationClassInstance;
                    break;
                // Returning here also leaves info.MessageType as it was and creates no string
                // vector.
                default:
                    return;
            }
            // A null list creates no vector at all. An empty list still calls StringDataCreate,
            // with a count of 0.
            if (data.StringProperties != null)
            {
                // count is read once and used for both the vector size and the loop bound, so the
                // two always agree.
                int count = data.StringProperties.Count;
                // The vector is created in the message buffer before any item is filled; the item
                // count must equal StringProperties.Count.
                info.StringDataCreate(count, message);
                // The array gives index access in the collection's enumeration order, which
                // becomes the item order on the wire.
                var items = data.StringProperties.ToArray();
                for (int i = 0; i < count; ++i)
                {
                    // StringData(i) addresses item i of the vector created just above, so i must
                    // stay below count.
                    StringDataItemStruct stringData = info.StringData(i);
                    InformationStringPropertyItem item = items[i];
                    stringData.ItemName = item.ItemName;
                    stringData.ItemValue = item.ItemValue;
                    stringData.PropertyID = item.PropertyID;                    
                    // The cast narrows DataType to the single byte the wire item holds.
                    stringData.DataType = (byte)item.DataType;
                }
            }
        }

        /// <summary>
        /// Reads a reply; the type, name and string properties are copied for every message type,
        /// even those the switch below does not handle.
        /// </summary>
        public static void TransferInformation(Information data, InformationStruct info)
        {
            // The wire number is cast to ObjectTypeId without a range check. A number with no
            // named member still gives a valid enum value.
            data.Type = (ObjectTypeId)info.Type;
            data.Name = info.Name;
            // With no string items, StringProperties keeps whatever value it had before and is not
            // reset to an empty list.
            if (info.StringDataLength() > 0)
            {
                // The new list is attached to data before it is filled. If int.Parse throws inside
                // the loop, data keeps the items added up to that point.
                List<InformationStringPropertyItem> strList = new List<InformationStringPropertyItem>();
                data.StringProperties = strList;
                // StringDataLength is queried again on each pass. Only the first call decides
                // whether a new list replaces the old one.
                for (int i = 0; i < info.StringDataLength(); ++i)
                {
                    StringDataItemStruct stringData = info.StringData(i);
                    InformationStringPropertyItem stringPropertyItem = new InformationStringPropertyItem();
                    // Item names are copied unchanged; only the value can be rewritten.
                    stringPropertyItem.ItemName = stringData.ItemName;
                    // A value that starts with the 15-character marker carries an object type
                    // number; 0x3000000 is added and the name of the matching ObjectTypes entry is
                    // returned. A number that will not parse throws FormatException.
                    if (stringData.ItemValue.Length > 15 && stringData.ItemValue.Substring(0, 15) == "$$objectTYPE$$ ")
                    {
                        // For example, "$$objectTYPE$$ 5" parses to 5, and 5 + 0x3000000 gives id
                        // 0x3000005 for the lookup. A value that is exactly the 15-character
                        // marker fails the Length > 15 test and is copied unchanged.
                        var type = ObjectTypes.Get((ObjectTypeId)((int.Parse(stringData.ItemValue.Substring(15), CultureInfo.InvariantCulture)) + 0x3000000));
                        stringPropertyItem.ItemValue = type.Name;
                    }
                    else
                    {
                        // Any value without the marker is kept exactly as received.
                        stringPropertyItem.ItemValue = stringData.ItemValue;
                    }
                    // PropertyID and DataType are copied as is in both directions.
                    stringPropertyItem.PropertyID = stringData.PropertyID;
                    stringPropertyItem.DataType = stringData.DataType;
                    strList.Add(stringPropertyItem);
                }
            }
            // The switch runs after the string properties, so an Error reply or an unknown type
            // still updates Type, Name and StringProperties.
            switch (info.MessageType)
            {
                // Unknown message types leave MessageType and the type-specific members unchanged.
                default:
                    return;
                // An error reply sets only MessageType and Error. Panel, Point and the other
                // members keep whatever they held before.
                case (ushort)InformationType.Error:
                    data.MessageType = InformationType.Error;
                    data.Error = (InformationError)info.Error.Error;
                    return;
                case (ushort)InformationType.Panel:
                    data.MessageType = InformationType.Panel;
                    // Every case below creates a new model object and replaces the old member, so
                    // no earlier contents are merged in.
                    InformationPanel panel = new InformationPanel();
                    data.Panel = panel;
                    panel.IPAddress = info.Panel.IPAddress;
                    panel.Port = info.Panel.Port;
                    panel.UserCode = info.Panel.UserCode;
                    panel.Version = info.Panel.Version;
                    panel.IsNetworked = info.Panel.IsNetworked;
                    panel.NetworkID = info.Panel.NetworkID;
                    panel.PanelID = info.Panel.PanelID;
                    panel.DisplayPanelName = info.Panel.DisplayPanelName;
                    panel.BuildingAssignment = info.Panel.BuildingAssignment;
                    panel.BuildingName = info.Panel.BuildingName;
                    panel.UDPServerPort = info.Panel.UDPServerPort;
                    panel.UDPClientPort = info.Panel.UDPClientPort;
                    return;
                // Module replies carry only an address and a flag word.
                case (ushort)InformationType.Module:
                    data.MessageType = InformationType.Module;
                    InformationModule module = new InformationModule();
                    data.Module = module;
                    module.Address = info.Module.Address;
                    module.Flags = info.Module.Flags;
                    return;
                // The Vm1000 struct feeds the Vm1000Module member. The network fields
                // (NetBiosName, LocalIp, Gateway, SubnetMask) are copied without parsing.
                case (ushort)InformationType.Vm1000Module:
                    data.MessageType = InformationType.Vm1000Module;
                    InformationVm1000Module vm1000Module = new InformationVm1000Module();
                    data.Vm1000Module = vm1000Module;
                    vm1000Module.Address = info.Vm1000.Address;
                    vm1000Module.Flags = info.Vm1000.Flags;
                    vm1000Module.Sb24Mask = info.Vm1000.Sb24Mask;
                    vm1000Module.NetBiosName = info.Vm1000.NetBiosName;
                    vm1000Module.LocalIp = info.Vm1000.LocalIp;
                    vm1000Module.Gateway = info.Vm1000.Gateway;
                    vm1000Module.SubnetMask = info.Vm1000.SubnetMask;
                    return;
                // A point reply fills the base fields first, then the zone list, then three sensor
                // blocks.
                case (ushort)InformationType.Point:
                    data.MessageType = InformationType.Point;
                    InformationPoint point = new InformationPoint();
                    data.Point = point;
                    point.Address = info.Point.Address;
                    point.SubAddress = info.Point.SubAddress;
                    point.Flags = info.Point.Flags;
                    // Zones are copied one by one into a new array that has exactly the vector's
                    // length; an empty vector gives an empty array, not null.
                    uint[] zones = new uint[info.Point.ZonesLength()];
                    for (int i = 0; i < zones.Length; i++)
                    {
                        zones[i] = info.Point.Zones(i);
                    }
                    point.Zones = zones;
                    // Run time, protocol, type string and the two dates are copied as they arrive.
                    point.RunTime = info.Point.RunTime;
                    point.Protocol = info.Point.Protocol;
                    point.TypeString = info.Point.TypeString;
                    point.DeviceDate = info.Point.DeviceDate;
                    point.SmartBaseDate = info.Point.SmartBaseDate;
                    // Each sensor block is a new model object built field by field from its
                    // sub-struct, so the model never keeps a reference to the wire struct.
                    point.Photo = new InformationPointPhoto
                    {
                        Current = info.Point.Photo.Current,
                        Peak = info.Point.Photo.Peak,
                        DaySensitivity = info.Point.Photo.DaySensitivity,
                        NightSensitivity = info.Point.Photo.NightSensitivity,
                        Drift = info.Point.Photo.Drift,
                        DriftLimit = info.Point.Photo.DriftLimit,
                        DriftAlert = info.Point.Photo.DriftAlert,
                        NFPACompliant = info.Point.Photo.NFPACompliant
                    };
                    point.Heat = new InformationPointHeat
                    {
                        Current = info.Point.Heat.Current,
                        Peak = info.Point.Heat.Peak,
                        AlarmSetPoint = info.Point.Heat.AlarmSetPoint,
                        LowSetPoint = info.Point.Heat.LowSetPoint,
                        LowPeak = info.Point.Heat.LowPeak,
                        RORPeak = info.Point.Heat.RORPeak
                    };
                    // The CO block carries a timer and a peak for each of three levels, plus the
                    // remaining life.
                    point.CO = new InformationPointCO
                    {
                        Current = info.Point.CO.Current,
                        Peak = info.Point.CO.Peak,
                        SeventyPPMTimer = info.Point.CO.SeventyPPMTimer,
                        SeventyPPMPeak = info.Point.CO.SeventyPPMPeak,
                        OneFiftyPPMTimer = info.Point.CO.OneFiftyPPMTimer,
                        OneFiftyPPMPeak = info.Point.CO.OneFiftyPPMPeak,
                        FourHundredPPMTimer = info.Point.CO.FourHundredPPMTimer,
                        FourHundredPPMPeak = info.Point.CO.FourHundredPPMPeak,
                        LifeRemaining = info.Point.CO.LifeRemaining
                    };
                    return;
                // Unlike the other cases, the zone is fully built by an object initializer before
                // it is attached to data.Zone.
                case (ushort)InformationType.Zone:
                    data.MessageType = InformationType.Zone;
                    InformationZone zone = new InformationZone()
                    {
                        ZoneNumber = info.Zone.ZoneNumber,
                        Style = info.Zone.Style,
                        AbortSwitchStyle = info.Zone.AbortSwitchStyle,
                        Flags = info.Zone.Flags,
                        AlarmCount = info.Zone.AlarmCount,
                        DaySensitivity = info.Zone.DaySensitivity,
                        NightSensitivity = info.Zone.NightSensitivity,
                        HeatSensitivity = info.Zone.HeatSensitivity,
                        ComboHeatSensitivity = info.Zone.ComboHeatSensitivity,
                        LowTempHeatSensitivity = info.Zone.LowTempHeatSensitivity,
                        PredischargeSecTimer = info.Zone.PredischargeSecTimer,
                        ManRelPredischargeSecTimer = info.Zone.ManRelPredischargeSecTimer,
                        SoakTime = info.Zone.SoakTime,
                        AutoSilenceMinTimer = info.Zone.AutoSilenceMinTimer,
                        AutoUnsilenceMinTimer = info.Zone.AutoUnsilenceMinTimer,
                        SilenceInhibitMinTimer = info.Zone.SilenceInhibitMinTimer,
                        RestoreDelaySecTimer = info.Zone.RestoreDelaySecTimer,
                        ActivationDelaySecTimer = info.Zone.ActivationDelaySecTimer,
                        PredischargeOutputPattern = info.Zone.PredischargeOutputPattern,
                        OutputPattern = info.Zone.OutputPattern,
                        TestFrequency = info.Zone.TestFrequency,
                        TestMonths = info.Zone.TestMonths,
                        TestDayOfMonth = info.Zone.TestDayOfMonth,
                        TestDays = info.Zone.TestDays,
                        TestTime = info.Zone.TestTime,
                        ValidationTime = info.Zone.ValidationTime,
                        EnabledLEDStatusTracking = info.Zone.EnabledLEDStatusTracking,
                        AllowMultipleActivations = info.Zone.AllowMultipleActivations
                    };
                    data.Zone = zone;
                    return;
                // This mirrors the writer. For example, a wire value of 0xC0BA is swapped back to
                // 0xBAC0 (47808).
                case (ushort)InformationType.BACnetGlobalData:
                    data.MessageType = InformationType.BACnetGlobalData;
                    InformationBACnetGlobal bacnetGlobal = new InformationBACnetGlobal();
                    data.BACnetGlobal = bacnetGlobal;
                    bacnetGlobal.ClientPort = info.GlobalSettings.ClientPort;
                    bacnetGlobal.ClientID = info.GlobalSettings.ClientID;
                    bacnetGlobal.ClientName = info.GlobalSettings.ClientName;
                    bacnetGlobal.WhoIsWait = info.GlobalSettings.WhoIsWait;
                    bacnetGlobal.BBMDAddress = info.GlobalSettings.BBMDAddress;
                    bacnetGlobal.BBMDPort = Swap16(info.GlobalSettings.BBMDPort);
                    bacnetGlobal.BBMDTimeToLive = info.GlobalSettings.BBMDTimeToLive;
                    bacnetGlobal.ClientAddress = info.GlobalSettings.ClientAddress;
                    return;
                // Any non-zero byte reads as true. A flag that arrives as 2 therefore becomes true
                // here and is sent back as 1 by the writer.
                case (ushort)InformationType.BACnetDeviceData:
                    data.MessageType = InformationType.BACnetDeviceData;
                    InformationBACnetObject bacnetObject = new InformationBACnetObject();
                    data.BACnetObject = bacnetObject;
                    InformationBACnetDevice bacnetDevice = new InformationBACnetDevice();
                    bacnetObject.Device = bacnetDevice;
                    bacnetDevice.PollDelay = info.DeviceSettings.PollDelay;
                    bacnetDevice.KeepAliveDelay = info.DeviceSettings.KeepAliveDelay;
                    bacnetDevice.WhoIsDelay = info.DeviceSettings.WhoIsDelay;
                    bacnetDevice.UseGetEventInformation = info.DeviceSettings.UseGetEventInformation != 0;
                    bacnetDevice.UseReadPropertyMultiple = info.DeviceSettings.UseReadPropertyMultiple != 0;
                    bacnetDevice.UseObjectListByArrayIndex = info.DeviceSettings.UseObjectListByArrayIndex != 0;
                    bacnetDevice.EventsByNotification = info.DeviceSettings.EventsByNotification != 0;
                    bacnetObject.ObjectType = info.DeviceSettings.ObjectType;
                    bacnetObject.ObjectInstance = info.DeviceSettings.ObjectInstance;
                    bacnetObject.ObjectName = info.DeviceSettings.ObjectName;
                    bacnetObject.Description = info.DeviceSettings.Description;
                    bacnetObject.NotificationClassInstance = info.DeviceSettings.NotificationClass;
                    return;
                // The reader always builds both the object and its NotificationClass, so a later
                // write of this type finds both set.
                case (ushort)InformationType.BACnetNotificationClassData:
                    data.MessageType = InformationType.BACnetNotificationClassData;
                    InformationBACnetObject bacnetObject2 = new InformationBACnetObject();
                    data.BACnetObject = bacnetObject2;
                    InformationBACnetNotificationClass notificationClass = new InformationBACnetNotificationClass();
                    bacnetObject2.NotificationClass = notificationClass;
                    notificationClass.AckRequired = info.NotificationSettings.AckRequired != 0;
                    notificationClass.UseObjectID = info.NotificationSettings.UseObjectID != 0;
                    // Because the writer keeps only the low 8 bits of DOW, a value such as 0x17F
                    // comes back as 0x7F after a round trip.
                    notificationClass.DOW = (int)info.NotificationSettings.DOW;
                    notificationClass.StartTime = info.NotificationSettings.StartTime;
                    notificationClass.StopTime = info.NotificationSettings.StopTime;
                    notificationClass.UseConfirmed = info.NotificationSettings.UseConfirmed != 0;
                    // The uint-to-int cast reverses the writer's cast, so 0xFFFFFFFF reads back as
                    // -1 in an unchecked context.
                    notificationClass.ProcessID = (int)info.NotificationSettings.ProcessID;
                    notificationClass.ProgrammedInDevice = info.NotificationSettings.ProgrammedInDevice != 0;
                    bacnetObject2.ObjectType = info.NotificationSettings.ObjectType;
                    bacnetObject2.ObjectInstance = info.NotificationSettings.ObjectInstance;
                    bacnetObject2.ObjectName = info.NotificationSettings.ObjectName;
                    bacnetObject2.Description = info.NotificationSettings.Description;
                    bacnetObject2.NotificationClassInstance = info.NotificationSettings.NotificationClass;
                    return;
                // Plain object data fills only the identity fields; Device and NotificationClass
                // stay null on the new object.
                case (ushort)InformationType.BACnetObjectData:
                    data.MessageType = InformationType.BACnetObjectData;
                    InformationBACnetObject bacnetObject3 = new InformationBACnetObject();
                    data.BACnetObject = bacnetObject3;
                    bacnetObject3.ObjectType = info.ObjectSettings.ObjectType;
                    bacnetObject3.ObjectInstance = info.ObjectSettings.ObjectInstance;
                    bacnetObject3.ObjectName = info.ObjectSettings.ObjectName;
                    bacnetObject3.Description = info.ObjectSettings.Description;
                    bacnetObject3.NotificationClassInstance = info.ObjectSettings.NotificationClass;
                    return;
                // The model member RennoVexServer is filled from the wire member FenrevelServer.
                case (ushort)InformationType.RennoVexServer:
                    data.MessageType = InformationType.RennoVexServer;
                    InformationRennoVexServer pnServer = new InformationRennoVexServer();
                    data.RennoVexServer = pnServer;
                    pnServer.ComputerName = info.FenrevelServer.ComputerName;
                    pnServer.IPAddressList = info.FenrevelServer.IPAddressList;
                    pnServer.CloudAlternateHostname = info.FenrevelServer.CloudAlternateHostname;
                    pnServer.Version = info.FenrevelServer.Version;
                    return;
                // All sixteen sensor fields are copied one to one, without conversion.
                case (ushort)InformationType.GuardianSensor:
                    data.MessageType = InformationType.GuardianSensor;
                    InformationGuardianSensor guardianSensor = new InformationGuardianSensor();
                    data.GuardianSensor = guardianSensor;
                    guardianSensor.SensorId = info.GuardianSensor.SensorId;
                    guardianSensor.Ip = info.GuardianSensor.Ip;
                    guardianSensor.Facility = info.GuardianSensor.Facility;
                    guardianSensor.Floor = info.GuardianSensor.Floor;
                    guardianSensor.Location = info.GuardianSensor.Location;
                    guardianSensor.Description = info.GuardianSensor.Description;
                    guardianSensor.SiteId = info.GuardianSensor.SiteId;
                    guardianSensor.ConfidenceLevel = info.GuardianSensor.ConfidenceLevel;
                    guardianSensor.Range = info.GuardianSensor.Range;
                    guardianSensor.Direction = info.GuardianSensor.Direction;
                    guardianSensor.DataCloset = info.GuardianSensor.DataCloset;
                    guardianSensor.SwitchName = info.GuardianSensor.SwitchName;
                    guardianSensor.SwitchPort = info.GuardianSensor.SwitchPort;
                    guardianSensor.Temperature = info.GuardianSensor.Temperature;
                    guardianSensor.SensorVersion = info.GuardianSensor.SensorVersion;
                    guardianSensor.SystemType = info.GuardianSensor.SystemType;
                    return;
                // The wire field IPAddress becomes Address on the model; Route, Name and SIPPort
                // keep their names.
                case (ushort)InformationType.Audio:
                    data.MessageType = InformationType.Audio;
                    InformationAudio audio = new InformationAudio();
                    data.Audio = audio;
                    audio.Route = info.AudioSettings.Route;
                    audio.Name = info.AudioSettings.Name;
                    audio.Address = info.AudioSettings.IPAddress;
                    audio.SIPPort = info.AudioSettings.SIPPort;
                    return;
                // A reply with zero items still sets PropertyDataItems to an empty list, whereas
                // StringProperties is left untouched when it has no items.
                case (ushort)InformationType.PropertyData:
                    data.MessageType = InformationType.PropertyData;
                    List<InformationPropertyDataItem> PropertyDataItems = new List<InformationPropertyDataItem>();
                    for (int i =0; i < info.PropertyData.ItemsLength();i++)
                    {
                        // Items(i) is fetched once for each of the three fields it supplies.
                        PropertyDataItems.Add(new InformationPropertyDataItem
                        {
                            Address = info.PropertyData.Items(i).Address,
                            Name = info.PropertyData.Items(i).Name,
                            Value = info.PropertyData.Items(i).Value
                        });
                    }
                    data.PropertyDataItems = PropertyDataItems;
                    return;
            }
        }

        /// <summary>
        /// Swaps the two bytes of the low 16 bits and drops the rest, for example 0xBAC0 becomes
        /// 0xC0BA.
        /// </summary>
        private static uint Swap16(uint x)
        {
            // Masking first drops the high bits. For example, 0x1BAC0 becomes 0xBAC0.
            x &= (uint)0xFFFF;
            // For 0xBAC0, the left shift gives 0xBAC000 and the right shift gives 0xBA. OR-ing
            // them gives 0xBAC0BA, and the final mask leaves 0xC0BA. Applying the function twice
            // returns the original 16-bit value.
            return ((x << 8) | (x >> 8)) & (uint)0xFFFF;
        }
    }
}
