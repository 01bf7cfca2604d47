/*
 * Static extension helpers that classify object types, signal categories and signal types, build a
 * display name for a signal type, and copy a signal. The classifiers test either bit masks or a
 * fixed set of enum values. The name builder and the copier combine values from their inputs and
 * return new results without changing those inputs.
 */
using Fenrevel.Localization;
using Fenrevel.RennoVex.Network;
using Fenrevel.RennoVex.Network.Client;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.RennoVex.ClientProtocol;

public static class FenrevelCommsExtensions
{
    /// <summary>
    /// Command is the only object type that returns false; every other value, including undefined
    /// ones, returns true.
    /// </summary>
    public static bool AllowsIcon(this ObjectTypeId source) => source != ObjectTypeId.Command;

    /// <summary>
    /// Returns the negation of In over these four object types.
    /// </summary>
    public static bool AllowsSystemView(this ObjectTypeId source)
        => !source.In(ObjectTypeId.Command, ObjectTypeId.CommandGroup, ObjectTypeId.Diagnostic, ObjectTypeId.Manual);

    /// <summary>
    /// Masks out everything but the SystemRange bits and compares the rest with System, so bits
    /// outside the range don't affect the result.
    /// </summary>
    public static bool IsSystem(this ObjectTypeId source) => (source & ObjectTypeId.SystemRange) == ObjectTypeId.System;

    /// <summary>
    /// Uses the same SystemRange mask as IsSystem, but compares with BacnetAnalogInput, which here
    /// serves as the value of the BACnet range.
    /// </summary>
    public static bool IsBacnet(this ObjectTypeId source) => (source & ObjectTypeId.SystemRange) == ObjectTypeId.BacnetAnalogInput;

    public static bool IsServer(this ObjectTypeId source)
        => source.In(ObjectTypeId.RennoVexServer, ObjectTypeId.Consolidator, ObjectTypeId.Redundancy, ObjectTypeId.Security);

    public static bool IsZone(this ObjectTypeId source)
        =>
            source.In(ObjectTypeId.ZoneAlarmActivated, ObjectTypeId.ZoneSupervisoryActivated, ObjectTypeId.ZoneTroubleActivated, ObjectTypeId.ZoneAlarmSilenced,
                ObjectTypeId.ZoneSupervisorySilenced, ObjectTypeId.ZoneTroubleSilenced, ObjectTypeId.ZoneAlarmTested, ObjectTypeId.ZoneTroubleTested,
                ObjectTypeId.ZoneSupervisoryTested, ObjectTypeId.ZoneAlarmPanelAcknowledged, ObjectTypeId.ZoneSupervisoryPanelAcknowledged, ObjectTypeId.ZoneTroubleAcknowledged,
                ObjectTypeId.ZoneAlarmUnacknowledged, ObjectTypeId.ZoneSupervisoryUnacknowledged, ObjectTypeId.ZoneTroubleUnacknowledged, ObjectTypeId.ZonePreAlarmActivated,
                ObjectTypeId.ZoneChangedActivated, ObjectTypeId.ZonePreAlarmAcknowledged, ObjectTypeId.ZoneChangedAcknowledged);

    /// <summary>
    /// Telemetry and Diagnostic are the only categories treated as info.
    /// </summary>
    public static bool IsInfo(this SignalCategoryId source) => source is SignalCategoryId.Telemetry or SignalCategoryId.Diagnostic;

    /// <summary>
    /// False for Security, Auto and both info categories (Telemetry, Diagnostic); true for every
    /// other category.
    /// </summary>
    public static bool CanAcknowledge(this SignalCategoryId source) => source != SignalCategoryId.Security && !IsInfo(source) && source != SignalCategoryId.Auto;

    /// <summary>
    /// Tests whether the top byte is 0x01: 0x01000005 masks to 0x01000000 and gives true, while
    /// 0x02000001 gives false. The mask is wrapped in unchecked because 0xFF000000 is above
    /// int.MaxValue.
    /// </summary>
    public static bool IsInternal(this SignalTypeId source) => ((int)source & unchecked((int)0xFF000000)) == 0x01000000;

    public static bool IsInternal(this SignalType source) => source.TypeId.IsInternal();

    /// <summary>
    /// Takes the base name from GetName for the off-normal state and passes it through PrependIf,
    /// AppendIf and AppendIf in that order. Each step gets its own flag: isUnreliable for the
    /// Unreliable_ prefix, isPanelAck for " (A)", and isRemoved for the removed-from-system text.
    /// </summary>
    public static string Name(this SignalType source, bool isOffNormal, bool isPanelAck, bool isRemoved, bool isUnreliable)
        => source.GetName(isOffNormal).PrependIf(Resources.Unreliable_, isUnreliable).AppendIf(" (A)", isPanelAck).AppendIf(Resources._Removed_from_system, isRemoved);

    /// <summary>
    /// Builds a new Signal from the twelve properties listed here. A property not listed keeps the
    /// value it has on a new Signal, so a property added to Signal needs a line here.
    /// </summary>
    public static Signal Clone(this Signal source) => new()
    {
        Uri = source.Uri,
        ObjectName = source.ObjectName,
        SignalName = source.SignalName,
        ObjectTypeId = source.ObjectTypeId,
        SignalTypeId = source.SignalTypeId,
        SignalTime = source.SignalTime,
        LastUpdateTime = source.LastUpdateTime,
        OffNormal = source.OffNormal,
        PanelAck = source.PanelAck,
        LocalAck = source.LocalAck,
        Unreliable = source.Unreliable,
        SignalId = source.SignalId
    };
}
