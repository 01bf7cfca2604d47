/*
 * Converts panel flash records between the Gen1 layout and the current one: each Up builds a
 * current record from a Gen1 record, and each Down does the reverse. Every conversion goes through
 * Transform, which creates a fresh target with Activator, calls Init, and then runs a lambda that
 * copies fields from the source. The two-type overloads then copy the device header or the record
 * header from the source. Arrays are converted element by element only up to the shorter of the
 * two lengths. Points go up by position and come down by their stored Address. Fields that exist
 * only in the current layout get fixed values going up and are left out going down.
 */
using System;
using System.Collections.Generic;

namespace Fenrevel.Panels.Configuration.PanelFlash;

/// <summary>
/// The converters are extension methods, so callers write gen1Dialer.Up() or dialer.Down().
/// </summary>
internal static class GenConverter
{
    public static Dialer Up(this Gen1.Dialer v) => Transform<Dialer, Gen1.Dialer>(
        modified =>
        {
            // Only min(target, source) tables are converted. For example, if the target holds 4
            // tables and the source holds 3, the fourth keeps the value Init gave it.
            for (var i = 0; i < MinLength(modified.DialerTables, v.DialerTables); i++)
            {
                modified.DialerTables[i] = Up(v.DialerTables[i]);
            }

            // LineConfigurations is assigned directly instead of going through a per-generation
            // converter.
            modified.LineConfigurations = v.LineConfigurations;
        },
        v);

    public static Gen1.Dialer Down(this Dialer v) => Transform<Gen1.Dialer, Dialer>(
        modified =>
        {
            for (var i = 0; i < MinLength(modified.DialerTables, v.DialerTables); i++)
            {
                modified.DialerTables[i] = Down(v.DialerTables[i]);
            }

            modified.LineConfigurations = v.LineConfigurations;
        },
        v);

    public static IPDialer Up(this Gen1.IPDialer v) => Transform<IPDialer, Gen1.IPDialer>(
        modified =>
        {
            modified.UdpProtocolPort = v.UdpProtocolPort;
            // Entries past the shorter table array are left as Init set them on the target side.
            for (var i = 0; i < MinLength(modified.IPDialerTables, v.IPDialerTables); i++)
            {
                modified.IPDialerTables[i] = Up(v.IPDialerTables[i]);
            }
        },
        v);

    public static Gen1.IPDialer Down(this IPDialer v) => Transform<Gen1.IPDialer, IPDialer>(
        modified =>
        {
            modified.UdpProtocolPort = v.UdpProtocolPort;
            for (var i = 0; i < MinLength(modified.IPDialerTables, v.IPDialerTables); i++)
            {
                modified.IPDialerTables[i] = Down(v.IPDialerTables[i]);
            }
        },
        v);

    /// <summary>
    /// For these device records, only the device header and the point array are carried over. Any
    /// other field on the target keeps the value Init gave it.
    /// </summary>
    public static SlcLoop Up(this Gen1.SlcLoop v) => Transform<SlcLoop, Gen1.SlcLoop>(modified => Up(modified.Points, v.Points), v);

    /// <summary>
    /// Going down, points are placed by their Address instead of their position; see the array Down
    /// overload below.
    /// </summary>
    public static Gen1.SlcLoop Down(this SlcLoop v) => Transform<Gen1.SlcLoop, SlcLoop>(modified => Down(modified.Points, v.Points), v);

    public static PowerSupply Up(this Gen1.PowerSupply v) => Transform<PowerSupply, Gen1.PowerSupply>(modified => Up(modified.Points, v.Points), v);

    public static Gen1.PowerSupply Down(this PowerSupply v) => Transform<Gen1.PowerSupply, PowerSupply>(modified => Down(modified.Points, v.Points), v);

    public static Pfc6006SmpPowerSupply Up(this Gen1.Pfc6006SmpPowerSupply v) => Transform<Pfc6006SmpPowerSupply, Gen1.Pfc6006SmpPowerSupply>(modified => Up(modified.Points, v.Points), v);

    public static Gen1.Pfc6006SmpPowerSupply Down(this Pfc6006SmpPowerSupply v) => Transform<Gen1.Pfc6006SmpPowerSupply, Pfc6006SmpPowerSupply>(modified => Down(modified.Points, v.Points), v);

    public static Pfc6500PowerSupply Up(this Gen1.Pfc6500PowerSupply v) => Transform<Pfc6500PowerSupply, Gen1.Pfc6500PowerSupply>(modified => Up(modified.Points, v.Points), v);

    public static Gen1.Pfc6500PowerSupply Down(this Pfc6500PowerSupply v) => Transform<Gen1.Pfc6500PowerSupply, Pfc6500PowerSupply>(modified => Down(modified.Points, v.Points), v);

    public static Psn1000PowerSupply Up(this Gen1.Psn1000PowerSupply v) => Transform<Psn1000PowerSupply, Gen1.Psn1000PowerSupply>(modified => Up(modified.Points, v.Points), v);

    public static Gen1.Psn1000PowerSupply Down(this Psn1000PowerSupply v) => Transform<Gen1.Psn1000PowerSupply, Psn1000PowerSupply>(modified => Down(modified.Points, v.Points), v);

    public static Drv50 Up(this Gen1.Drv50 v) => Transform<Drv50, Gen1.Drv50>(modified => Up(modified.Points, v.Points), v);

    public static Gen1.Drv50 Down(this Drv50 v) => Transform<Gen1.Drv50, Drv50>(modified => Down(modified.Points, v.Points), v);

    public static Rly5 Up(this Gen1.Rly5 v) => Transform<Rly5, Gen1.Rly5>(modified => Up(modified.Points, v.Points), v);

    public static Gen1.Rly5 Down(this Rly5 v) => Transform<Gen1.Rly5, Rly5>(modified => Down(modified.Points, v.Points), v);

    public static Led16 Up(this Gen1.Led16 v) => Transform<Led16, Gen1.Led16>(modified => Up(modified.Points, v.Points), v);

    public static Gen1.Led16 Down(this Led16 v) => Transform<Gen1.Led16, Led16>(modified => Down(modified.Points, v.Points), v);

    /// <summary>
    /// Uses TransformRecord, so the record Header is copied rather than a device header. Every
    /// field maps one to one, so a field added to either layout has to be added here and in Down.
    /// </summary>
    public static SystemOptions Up(this Gen1.SystemOptions v) => TransformRecord<SystemOptions, Gen1.SystemOptions>(
        modified =>
        {
            modified.RemoteAccessUsername = v.RemoteAccessUsername;
            modified.RemoteAccessPassword = v.RemoteAccessPassword;
            modified.PanelName = v.PanelName;
            modified.DefaultOutgoingEmailAddress = v.DefaultOutgoingEmailAddress;
            modified.DefaultOutgoingPhoneNumber = v.DefaultOutgoingPhoneNumber;
            modified.SystemOptionFlags = v.SystemOptionFlags;
            modified.DisplayOption = v.DisplayOption;
            modified.SlcBlinkOption = v.SlcBlinkOption;
            modified.TimeZone = v.TimeZone;
            modified.AlarmVerificationTime = v.AlarmVerificationTime;
            modified.WaterFlowDelay = v.WaterFlowDelay;
            modified.AcReportDelay = v.AcReportDelay;
            modified.LowAcDoorHolderDelay = v.LowAcDoorHolderDelay;
            modified.HolidaySchedules = v.HolidaySchedules;
            modified.WorkWeek = v.WorkWeek;
            modified.NightStart = v.NightStart;
            modified.NightEnd = v.NightEnd;
            modified.AutoTestTime = v.AutoTestTime;
            modified.DstStartDate = v.DstStartDate;
            modified.DstEndDate = v.DstEndDate;
            modified.SystemIdleMessage = v.SystemIdleMessage;
        },
        v);

    /// <summary>
    /// Mirror of the Up above; the two field lists must stay in step.
    /// </summary>
    public static Gen1.SystemOptions Down(this SystemOptions v) => TransformRecord<Gen1.SystemOptions, SystemOptions>(
        modified =>
        {
            modified.RemoteAccessUsername = v.RemoteAccessUsername;
            modified.RemoteAccessPassword = v.RemoteAccessPassword;
            modified.PanelName = v.PanelName;
            modified.DefaultOutgoingEmailAddress = v.DefaultOutgoingEmailAddress;
            modified.DefaultOutgoingPhoneNumber = v.DefaultOutgoingPhoneNumber;
            modified.SystemOptionFlags = v.SystemOptionFlags;
            modified.DisplayOption = v.DisplayOption;
            modified.SlcBlinkOption = v.SlcBlinkOption;
            modified.TimeZone = v.TimeZone;
            modified.AlarmVerificationTime = v.AlarmVerificationTime;
            modified.WaterFlowDelay = v.WaterFlowDelay;
            modified.AcReportDelay = v.AcReportDelay;
            modified.LowAcDoorHolderDelay = v.LowAcDoorHolderDelay;
            modified.HolidaySchedules = v.HolidaySchedules;
            modified.WorkWeek = v.WorkWeek;
            modified.NightStart = v.NightStart;
            modified.NightEnd = v.NightEnd;
            modified.AutoTestTime = v.AutoTestTime;
            modified.DstStartDate = v.DstStartDate;
            modified.DstEndDate = v.DstEndDate;
            modified.SystemIdleMessage = v.SystemIdleMessage;
        },
        v);

    public static Zone Up(this Gen1.Zone v) => TransformRecord<Zone, Gen1.Zone>(
        modified =>
        {
            // Each zone entry is converted up to the shorter length before the array is trimmed
            // below.
            for (var i = 0; i < MinLength(modified.ZoneData, v.ZoneData); i++)
            {
                modified.ZoneData[i] = Up(v.ZoneData[i]);
            }

            // Unlike the other arrays, the target is cut to the shorter length, so a Zone never
            // keeps extra Init-default entries. For example, 10 target slots and 8 source entries
            // end as 8 entries.
            ZoneData[] zoneData = modified.ZoneData;
            Array.Resize(ref zoneData, MinLength(modified.ZoneData, v.ZoneData));
            // Array.Resize replaces the local reference with a new array, so the result has to be
            // written back to the property.
            modified.ZoneData = zoneData;
        },
        v);

    public static Gen1.Zone Down(this Zone v) => TransformRecord<Gen1.Zone, Zone>(
        modified =>
        {
            for (var i = 0; i < MinLength(modified.ZoneData, v.ZoneData); i++)
            {
                modified.ZoneData[i] = Down(v.ZoneData[i]);
            }

            Gen1.ZoneData[] zoneData = modified.ZoneData;
            Array.Resize(ref zoneData, MinLength(modified.ZoneData, v.ZoneData));
            modified.ZoneData = zoneData;
        },
        v);

    /// <summary>
    /// Maps Gen1 points into the current array by position. Slots past the shorter array are left
    /// untouched.
    /// </summary>
    private static void Up(PointData[] gen2, Gen1.PointData[] gen1)
    {
        for (var i = 0; i < MinLength(gen2, gen1); i++)
        {
            // The address comes from the slot position, not from the Gen1 point, and Down later
            // uses it to put the point back. For example, slot 4 gets address 5 and returns to
            // gen1[4].
            gen2[i] = Up(gen1[i]);
            gen2[i].Address = (byte)(i + 1); // index 0 = address 1
        }
    }

    /// <summary>
    /// Builds one current point from a Gen1 point; Address is left for the array overload to set.
    /// </summary>
    private static PointData Up(Gen1.PointData v) => Transform<PointData>(modified =>
    {
        modified.Name = v.Name;
        modified.Flags = v.Flags;
        modified.Function = v.Function;
        // PointType is not read from the source; every point converted up starts as Unused.
        modified.PointType = PadDevicePointType.Unused;
        modified.ZoneAssignmentCount = v.ZoneAssignmentCount;
        modified.ZoneAssignmentIndex = v.ZoneAssignmentIndex;
    });

    /// <summary>
    /// Each point is placed back by its address rather than by index. This needs every address in
    /// 1..gen1.Length; a point with an address of 0, which is the default, or one past the end is
    /// skipped. Duplicate addresses overwrite each other, and the last one wins.
    /// </summary>
    private static void Down(Gen1.PointData[] gen1, PointData[] gen2)
    {
        for (var i = 0; i < gen2.Length; i++)
        {
            // Addresses are 1-based, so address 3 becomes index 2.
            var index = gen2[i].Address - 1;
            if (index < 0 || index >= gen1.Length)
            {
                continue;
            }

            // Gen1 slots that no point addresses keep what the array already held, which after
            // Transform is the Init value.
            gen1[index] = Down(gen2[i]);
        }
    }

    /// <summary>
    /// PointType and Address have no counterpart here and are dropped.
    /// </summary>
    private static Gen1.PointData Down(PointData v) => Transform<Gen1.PointData>(modified =>
    {
        modified.Name = v.Name;
        modified.Flags = v.Flags;
        modified.Function = v.Function;
        modified.ZoneAssignmentCount = v.ZoneAssignmentCount;
        modified.ZoneAssignmentIndex = v.ZoneAssignmentIndex;
    });

    /// <summary>
    /// Copies every shared zone field. LowTempHeatSensitivity has no Gen1 source and is set to a
    /// default instead.
    /// </summary>
    private static ZoneData Up(Gen1.ZoneData v) => Transform<ZoneData>(modified =>
    {
        modified.Name = v.Name;
        modified.ZoneStyle = v.ZoneStyle;
        modified.AbortSwitchStyle = v.AbortSwitchStyle;
        modified.Flags = v.Flags;
        modified.AlarmCount = v.AlarmCount;
        modified.DaySensitivity = v.DaySensitivity;
        modified.NightSensitivity = v.NightSensitivity;
        modified.HeatSensitivity = v.HeatSensitivity;
        modified.ComboHeatSensitivity = v.ComboHeatSensitivity;
        // Any low-temperature value is lost on the way down, so Down followed by Up always resets
        // it to ZoneData.DefaultLowTempSensitivity.
        modified.LowTempHeatSensitivity = ZoneData.DefaultLowTempSensitivity;
        modified.PreDischargeTimer = v.PreDischargeTimer;
        modified.ManualReleaseDischargeTimer = v.ManualReleaseDischargeTimer;
        modified.SoakTime = v.SoakTime;
        modified.AutoSilenceTimer = v.AutoSilenceTimer;
        modified.SilenceInhibitTimer = v.SilenceInhibitTimer;
        modified.RestoreDelayTimer = v.RestoreDelayTimer;
        modified.PreDischargeOutputPattern = v.PreDischargeOutputPattern;
        modified.OutputPattern = v.OutputPattern;
    });

    /// <summary>
    /// Same field list as Up minus LowTempHeatSensitivity, which the Gen1 zone does not receive.
    /// </summary>
    private static Gen1.ZoneData Down(ZoneData v) => Transform<Gen1.ZoneData>(modified =>
    {
        modified.Name = v.Name;
        modified.ZoneStyle = v.ZoneStyle;
        modified.AbortSwitchStyle = v.AbortSwitchStyle;
        modified.Flags = v.Flags;
        modified.AlarmCount = v.AlarmCount;
        modified.DaySensitivity = v.DaySensitivity;
        modified.NightSensitivity = v.NightSensitivity;
        modified.HeatSensitivity = v.HeatSensitivity;
        modified.ComboHeatSensitivity = v.ComboHeatSensitivity;
        modified.PreDischargeTimer = v.PreDischargeTimer;
        modified.ManualReleaseDischargeTimer = v.ManualReleaseDischargeTimer;
        modified.SoakTime = v.SoakTime;
        modified.AutoSilenceTimer = v.AutoSilenceTimer;
        modified.SilenceInhibitTimer = v.SilenceInhibitTimer;
        modified.RestoreDelayTimer = v.RestoreDelayTimer;
        modified.PreDischargeOutputPattern = v.PreDischargeOutputPattern;
        modified.OutputPattern = v.OutputPattern;
    });

    /// <summary>
    /// Every entry converted up is marked in use, whatever its event mask or targets hold.
    /// </summary>
    private static DialerTableEntry Up(Gen1.DialerTableEntry v) => Transform<DialerTableEntry>(modified =>
    {
        modified.Flags = DialerTableEntryFlags.AccountInUseFlag;
        modified.EventMask = v.EventMask;
        modified.PrimaryTarget = v.PrimaryTarget;
        modified.SecondaryTarget = v.SecondaryTarget;
    });

    /// <summary>
    /// Flags are not carried down; the Gen1 entry keeps its Init value.
    /// </summary>
    private static Gen1.DialerTableEntry Down(DialerTableEntry v) => Transform<Gen1.DialerTableEntry>(modified =>
    {
        modified.EventMask = v.EventMask;
        modified.PrimaryTarget = v.PrimaryTarget;
        modified.SecondaryTarget = v.SecondaryTarget;
    });

    /// <summary>
    /// All target fields map one to one in both directions.
    /// </summary>
    private static IPDialerTarget Up(Gen1.IPDialerTarget v) => Transform<IPDialerTarget>(modified =>
    {
        modified.ReceiverNumber = v.ReceiverNumber;
        modified.AccountPrefix = v.AccountPrefix;
        modified.ReportingAccountId = v.ReportingAccountId;
        modified.ReceiverStaticIP = v.ReceiverStaticIP;
        modified.UdpPortNumber = v.UdpPortNumber;
        modified.SupervisionInterval = v.SupervisionInterval;
        modified.EncryptionKey = v.EncryptionKey;
        modified.TargetProtocol = v.TargetProtocol;
        modified.TargetFormat = v.TargetFormat;
        modified.TargetEncryption = v.TargetEncryption;
        modified.TargetDeliveryFlags = v.TargetDeliveryFlags;
        modified.TargetFlags = v.TargetFlags;
    });

    private static Gen1.IPDialerTarget Down(IPDialerTarget v) => Transform<Gen1.IPDialerTarget>(modified =>
    {
        modified.ReceiverNumber = v.ReceiverNumber;
        modified.AccountPrefix = v.AccountPrefix;
        modified.ReportingAccountId = v.ReportingAccountId;
        modified.ReceiverStaticIP = v.ReceiverStaticIP;
        modified.UdpPortNumber = v.UdpPortNumber;
        modified.SupervisionInterval = v.SupervisionInterval;
        modified.EncryptionKey = v.EncryptionKey;
        modified.TargetProtocol = v.TargetProtocol;
        modified.TargetFormat = v.TargetFormat;
        modified.TargetEncryption = v.TargetEncryption;
        modified.TargetDeliveryFlags = v.TargetDeliveryFlags;
        modified.TargetFlags = v.TargetFlags;
    });

    private static IPDialerTableEntry Up(Gen1.IPDialerTableEntry v) => Transform<IPDialerTableEntry>(modified =>
    {
        // As with the plain dialer, every IP entry converted up is flagged as in use.
        modified.Flags = IPDialerTableEntryFlags.AccountInUseFlag;
        modified.EventMask = v.EventMask;
        // Targets past the shorter array keep their Init value.
        for (var i = 0; i < MinLength(modified.IPDialerTargets, v.IPDialerTargets); i++)
        {
            modified.IPDialerTargets[i] = Up(v.IPDialerTargets[i]);
        }
    });

    private static Gen1.IPDialerTableEntry Down(IPDialerTableEntry v) => Transform<Gen1.IPDialerTableEntry>(modified =>
    {
        modified.EventMask = v.EventMask;
        for (var i = 0; i < MinLength(modified.IPDialerTargets, v.IPDialerTargets); i++)
        {
            modified.IPDialerTargets[i] = Down(v.IPDialerTargets[i]);
        }
    });

    /// <summary>
    /// Arrays implement IReadOnlyCollection, so Count is the array length. A null argument throws
    /// NullReferenceException on Count.
    /// </summary>
    private static int MinLength<T1, T2>(IReadOnlyCollection<T1> t1, IReadOnlyCollection<T2> t2) => Math.Min(t1.Count, t2.Count);

    /// <summary>
    /// Activator.CreateInstance&lt;T&gt; needs a public parameterless constructor on T.
    /// </summary>
    private static T Transform<T>(Action<T> modify) where T : IFlashSerializable
    {
        var result = Activator.CreateInstance<T>();
        // Init runs before modify so the lambda works on an initialized target. Any field the
        // lambda leaves alone keeps what Init set, and the array loops above index into the target
        // arrays Init prepared.
        result.Init();

        modify(result);

        return result;
    }

    /// <summary>
    /// Used for device records, whose identity sits in DeviceHeader.
    /// </summary>
    private static T Transform<T, TCurrent>(Action<T> modify, TCurrent current)
        where T : IFlashDeviceRecord
        where TCurrent : IFlashDeviceRecord
    {
        T result = Transform(modify);
        // The header is assigned after modify, so it always comes from the source, even if the
        // lambda set one.
        result.DeviceHeader = current.DeviceHeader;

        return result;
    }

    /// <summary>
    /// Used for plain flash records that carry a Header instead of a DeviceHeader.
    /// </summary>
    private static T TransformRecord<T, TCurrent>(Action<T> modify, TCurrent current)
        where T : IFlashRecord
        where TCurrent : IFlashRecord
    {
        T result = Transform(modify);
        result.Header = current.Header;

        return result;
    }
}
