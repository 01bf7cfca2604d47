/*
 * Sorts an ObjectType into kinds such as server, panel, output, zone or sensing capability, for
 * callers that branch on the kind of object. Most checks pass TypeId and a fixed list of ids to
 * In. The sensing checks pass BaseTypeId instead, so a variant built with a separate base is
 * judged by its base. The network checks read the type id's numeric value as a packed
 * NetworkIdentifier. HasChildren builds on IsServer and IsPanel, so editing either of those lists
 * also changes the HasChildren result.
 */
namespace Fenrevel.RennoVex.StaticTypes;

public static class ObjectTypeExtensions
{
    /// <summary>
    /// Names the same four server kinds that ObjectAddress builds numbered '#' addresses for;
    /// HasChildren calls this method, so a server kind added here also changes its result.
    /// </summary>
    public static bool IsServer(this ObjectType source)
        => source.TypeId.In(ObjectTypeId.RennoVexServer,
                            ObjectTypeId.RennoVexBacnetServer,
                            ObjectTypeId.AudioServer,
                            ObjectTypeId.RennoVexIntelliViewPanels);

    /// <summary>
    /// Returns the negated In result for Unknown and UnusedPoint, the same negated form that
    /// HasProperties uses.
    /// </summary>
    public static bool IsKnown(this ObjectType source)
        => ! source.TypeId.In(ObjectTypeId.Unknown,
                              ObjectTypeId.UnusedPoint);

    /// <summary>
    /// Reinterprets the TypeId's numeric value as a packed NetworkIdentifier and compares only the
    /// network type in its top 8 bits. The table and value bits play no part, so any type id
    /// sharing that top byte gives the same result.
    /// </summary>
    public static bool IsBacnetNetwork(this ObjectType source)
        => NetworkIdentifier.Create((uint) source.TypeId).NetworkTypeId == NetworkTypeId.Bacnet;

    /// <summary>
    /// Uses the same decoding as IsBacnetNetwork but compares against NetworkTypeId.System.
    /// </summary>
    public static bool IsSystemNetwork(this ObjectType source)
        => NetworkIdentifier.Create((uint) source.TypeId).NetworkTypeId == NetworkTypeId.System;

    /// <summary>
    /// Gtsa7 appears in this list, but HasChildren excludes it explicitly, and
    /// IsRemoteKeypadCapable leaves out both Gtsa7 and Pfc6006. The three panel lists are written
    /// out separately, so changing this one does not update the other two.
    /// </summary>
    public static bool IsPanel(this ObjectType source)
        => source.TypeId.In(ObjectTypeId.Ipa60,
                            ObjectTypeId.Ipa100,
                            ObjectTypeId.Ipa4000,
                            ObjectTypeId.Afc50,
                            ObjectTypeId.Afc100,
                            ObjectTypeId.Afc1000,
                            ObjectTypeId.Arc100,
                            ObjectTypeId.Pfc4064,
                            ObjectTypeId.Pfc6006,
                            ObjectTypeId.Gtsa7);

    /// <summary>
    /// Lists the IsPanel ids except Pfc6006 and Gtsa7.
    /// </summary>
    public static bool IsRemoteKeypadCapable(this ObjectType source)
        => source.TypeId.In(ObjectTypeId.Ipa60,
                            ObjectTypeId.Ipa100,
                            ObjectTypeId.Ipa4000,
                            ObjectTypeId.Afc50,
                            ObjectTypeId.Afc100,
                            ObjectTypeId.Afc1000,
                            ObjectTypeId.Arc100,
                            ObjectTypeId.Pfc4064);

    /// <summary>
    /// Lists the IsPanel ids except Gtsa7, plus BacnetDevice and SipDevice, which IsPanel does not
    /// list.
    /// </summary>
    public static bool IsLicensed(this ObjectType source)
        => source.TypeId.In(ObjectTypeId.Afc50,
                            ObjectTypeId.Afc100,
                            ObjectTypeId.Afc1000,
                            ObjectTypeId.Arc100,
                            ObjectTypeId.Ipa60,
                            ObjectTypeId.Ipa100,
                            ObjectTypeId.Ipa4000,
                            ObjectTypeId.Pfc4064,
                            ObjectTypeId.Pfc6006,
                            ObjectTypeId.BacnetDevice,
                            ObjectTypeId.SipDevice);

    /// <summary>
    /// Gathers ids whose names begin with ConvNac, Addr, SmkCtrl, Fsae and Bacnet, plus a few
    /// general-purpose outputs. AddrDetectorPhoto appears here and also in HasPhoto's list. This
    /// check passes TypeId, not BaseTypeId, so each variant with its own TypeId must be listed here
    /// itself.
    /// </summary>
    public static bool IsOutput(this ObjectType source)
        => source.TypeId.In(ObjectTypeId.ConvNacGeneralPurpose,
                            ObjectTypeId.ConvNacAmsecoSync,
                            ObjectTypeId.ConvNacGentexSync,
                            ObjectTypeId.ConvNacSystemSensorSync,
                            ObjectTypeId.ConvNacWheelockSync,
                            ObjectTypeId.ConvNacAuxConstant,
                            ObjectTypeId.ConvNacAuxResettable,
                            ObjectTypeId.ConvNacAuxDoorHolder,
                            ObjectTypeId.ConvNacAuxDoorHolderLowAcDrop,
                            ObjectTypeId.ConvNacAuxAnsi,
                            ObjectTypeId.ConvNacCityTie,
                            ObjectTypeId.ConvNacReleaseSolenoid,
                            ObjectTypeId.AddrDetectorPhoto,
                            ObjectTypeId.AddrRelayGeneralPurpose,
                            ObjectTypeId.AddrNacGeneralPurpose,
                            ObjectTypeId.AddrNacReleaseSolenoid,
                            ObjectTypeId.AddrRelayZoneTrouble,
                            ObjectTypeId.GeneralPurposeOutput,
                            ObjectTypeId.ZoneTroubleOutput,
                            ObjectTypeId.AddrRelayHvacShutdown,
                            ObjectTypeId.AddrRelayResetFollower,
                            ObjectTypeId.ConvNacSounderBasePower,
                            ObjectTypeId.ConvNacGentexSyncWithT4,
                            ObjectTypeId.ConvNacWheelockSyncWithT4,
                            ObjectTypeId.ProgrammableRelay,
                            ObjectTypeId.SmkCtrlOpenOnRelay,
                            ObjectTypeId.SmkCtrlClosedOffRelay,
                            ObjectTypeId.SmkCtrlOpenOnIndicator,
                            ObjectTypeId.SmkCtrlClosedOffIndicator,
                            ObjectTypeId.SmkCtrlNormalIndicator,
                            ObjectTypeId.SmkCtrlFaultIndicator,
                            ObjectTypeId.FsaeHoistwayOnRelay,
                            ObjectTypeId.FsaeHoistwayOffRelay,
                            ObjectTypeId.FsaeHoistwayAutoIndicator,
                            ObjectTypeId.FsaeHoistwayOffIndicator,
                            ObjectTypeId.FsaeHoistwayOnIndicator,
                            ObjectTypeId.FsaeNormalTempIndicator,
                            ObjectTypeId.FsaeMonitorTempIndicator,
                            ObjectTypeId.FsaeUnsafeTempIndicator,
                            ObjectTypeId.BacnetAnalogOutput,
                            ObjectTypeId.BacnetBinaryOutput,
                            ObjectTypeId.BacnetMultiStateOutput,
                            ObjectTypeId.BacnetLightingOutput,
                            ObjectTypeId.BacnetBinaryLightingOutput);

    /// <summary>
    /// Passes TypeId only; ZonePlaceholder is not in this list, although HasChildren names it.
    /// </summary>
    public static bool IsZone(this ObjectType source)
        => source.TypeId.In(ObjectTypeId.AlarmZone,
                            ObjectTypeId.SupervisoryZone,
                            ObjectTypeId.PosAlarmSeqZone,
                            ObjectTypeId.AuxZone,
                            ObjectTypeId.ReleasingZone,
                            ObjectTypeId.FireDrillZone,
                            ObjectTypeId.SysAlarmZone,
                            ObjectTypeId.SysSupervisoryZone,
                            ObjectTypeId.SysTroubleZone,
                            ObjectTypeId.AlarmSignalZone,
                            ObjectTypeId.AlertZone,
                            ObjectTypeId.WaterflowZone,
                            ObjectTypeId.COAlarmZone,
                            ObjectTypeId.COSupervisoryZone,
                            ObjectTypeId.SmkCtrlZone,
                            ObjectTypeId.EcsZone,
                            ObjectTypeId.NetworkPageZone,
                            ObjectTypeId.TroubleZone,
                            ObjectTypeId.FsaeZone);

    /// <summary>
    /// Combines three tests with OR: a server type, a panel other than Gtsa7, or one of the listed
    /// client, directory, placeholder, PLink and BacnetDevice ids. For example, Ipa100 passes
    /// through IsPanel. Gtsa7 also passes IsPanel, but the explicit inequality rejects it, and it
    /// is not in the trailing list either.
    /// </summary>
    public static bool HasChildren(this ObjectType source)
        => source.IsServer()
            || (source.IsPanel() && source.TypeId != ObjectTypeId.Gtsa7)
            || source.TypeId.In(ObjectTypeId.RennoVexClient,
                                ObjectTypeId.FileDirectory,
                                ObjectTypeId.ZonePlaceholder,
                                ObjectTypeId.PLinkSlcLoop,
                                ObjectTypeId.PLinkPowerSupply,
                                ObjectTypeId.PLinkPsn1000PowerSupply,
                                ObjectTypeId.PLinkPfc6500IntPowerSupply,
                                ObjectTypeId.PLinkDrv50,
                                ObjectTypeId.PLinkRly5,
                                ObjectTypeId.PLinkLed16,
                                ObjectTypeId.PLinkPfc6006Smp,
                                ObjectTypeId.PLinkSlcLoopGen2,
                                ObjectTypeId.PLinkInternalPowerSupply,
                                ObjectTypeId.PLinkConvIdc6,
                                ObjectTypeId.BacnetDevice,
                                ObjectTypeId.PLinkDca,
                                ObjectTypeId.PLinkSca,
                                ObjectTypeId.PLinkVm1000,
                                ObjectTypeId.PLinkRm1000,
                                ObjectTypeId.PLinkFft1000,
                                ObjectTypeId.PLinkIntegratedAmplifier,
                                ObjectTypeId.PLinkPsk1000,
                                ObjectTypeId.PLinkScui1000);

    /// <summary>
    /// Negated like IsKnown. FileDirectory and ZonePlaceholder sit both in this list and in
    /// HasChildren's list, where the result is not negated.
    /// </summary>
    public static bool HasProperties(this ObjectType source)
        => ! source.TypeId.In(ObjectTypeId.Unknown,
                              ObjectTypeId.FileSystem,
                              ObjectTypeId.FileDirectory,
                              ObjectTypeId.File,
                              ObjectTypeId.ZonePlaceholder,
                              ObjectTypeId.IntelliViewLink,
                              ObjectTypeId.IntelliCom);

    /// <summary>
    /// Passes BaseTypeId rather than TypeId, so a variant constructed with one of these ids as its
    /// base is judged the same as that base. Pad100Phd is listed here and in HasHeat, and
    /// Pad100Phcd is listed in all three sensing checks.
    /// </summary>
    public static bool HasPhoto(this ObjectType source)
        => source.BaseTypeId.In(ObjectTypeId.AddrDetectorPhoto,
                                ObjectTypeId.AddrDetectorPhotoHeat,
                                ObjectTypeId.AddrDetectorDuct,
                                ObjectTypeId.Pad100PD,
                                ObjectTypeId.Pad100Phd,
                                ObjectTypeId.Pad100Pcd,
                                ObjectTypeId.Pad100Phcd,
                                ObjectTypeId.Pad100DD);

    /// <summary>
    /// Also based on BaseTypeId; AddrDetectorPhotoHeat, Pad100Phd and Pad100Phcd appear in this
    /// list and in HasPhoto's.
    /// </summary>
    public static bool HasHeat(this ObjectType source)
        => source.BaseTypeId.In(ObjectTypeId.AddrDetectorPhotoHeat,
                                ObjectTypeId.AddrDetectorHeatFixed,
                                ObjectTypeId.AddrDetectorHeatCombo,
                                ObjectTypeId.Pad100HD,
                                ObjectTypeId.Pad100Phd,
                                ObjectTypeId.Pad100Phcd);

    /// <summary>
    /// Also based on BaseTypeId, and lists two contact-input ids alongside the Pad100 detector ids.
    /// </summary>
    public static bool HasCO(this ObjectType source)
        => source.BaseTypeId.In(ObjectTypeId.Pad100CD,
                                ObjectTypeId.Pad100Pcd,
                                ObjectTypeId.Pad100Phcd,
                                ObjectTypeId.ContactInputCoAlarm,
                                ObjectTypeId.ContactInputCoSupervisory);
}
