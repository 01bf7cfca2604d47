/*
 * Describes one signal type by its names for the normal and off-normal states, its category and
 * its acknowledgement flag. The category is never passed in: the constructor derives it from the
 * type id through GetCategoryFromType and then looks it up in SignalCategories. A new type id
 * therefore has to be added to one of the lists there, or it becomes Trouble. Callers choose
 * between a formatted restored name, an explicit normal name or, through WithSameNormalName, one
 * name for both states.
 */
using Fenrevel.Localization;

namespace Fenrevel.RennoVex.StaticTypes;

public sealed class SignalType
{
    /// <summary>
    /// The normal name is the localized Placeholder0_Restored text, with the off-normal name
    /// formatted into its first slot under the current culture.
    /// </summary>
    internal SignalType(SignalTypeId typeId, string offNormalName)
        : this(typeId, offNormalName, Resources.Placeholder0_Restored.FormatCurrentCulture(offNormalName))
    {
    }

    internal SignalType(SignalTypeId typeId, string offNormalName, string normalName)
        : this(typeId, offNormalName, normalName, false)
    {
    }

    private SignalType(SignalTypeId typeId, string offNormalName, string normalName, bool deleteOnAck)
    {
        TypeId = typeId;
        // CategoryId must be set first because Category is looked up by it.
        CategoryId = GetCategoryFromType(typeId);
        Category = SignalCategories.Get(CategoryId);
        NormalName = normalName;
        OffNormalName = offNormalName;
        DeleteOnAck = deleteOnAck;
    }

    public SignalTypeId TypeId { get; }

    public SignalCategoryId CategoryId { get; }

    public SignalCategory Category { get; }

    public string NormalName { get; }

    public string OffNormalName { get; }

    public bool DeleteOnAck { get; }

    /// <summary>
    /// CoAlarm belongs to the Alarm category but gets its own sound; every other type uses its
    /// category's default sound.
    /// </summary>
    public SignalTypeDefaultSounds DefaultSound => TypeId == SignalTypeId.CoAlarm ? SignalTypeDefaultSounds.CoAlarm : Category.DefaultSound;

    public string GetName(bool isOffNormal) => !isOffNormal ? NormalName : OffNormalName;

    /// <summary>
    /// Gives both states the same text, so GetName returns offNormalName either way.
    /// </summary>
    internal static SignalType WithSameNormalName(SignalTypeId typeId, string offNormalName) => new(typeId, offNormalName, offNormalName);

    /// <summary>
    /// The checks run top to bottom and the first list containing the id decides; ids in no list
    /// fall through to Trouble.
    /// </summary>
    private static SignalCategoryId GetCategoryFromType(SignalTypeId type)
    {
        if (type.In(SignalTypeId.Silence))
        {
            return SignalCategoryId.Silence;
        }

        if (type.In(SignalTypeId.GeneralAlarm, SignalTypeId.FireAlarm, SignalTypeId.CoAlarm, SignalTypeId.FireDrill, SignalTypeId.WaterFlow))
        {
            return SignalCategoryId.Alarm;
        }

        // The two panel manual override ids count as Supervisory, while the related manual control
        // on, off and auto ids further down go to HistoryOnly.
        if (type.In(SignalTypeId.Supervisory, SignalTypeId.CoSupervisory, SignalTypeId.PanelSmokeControlManualOverride, SignalTypeId.PanelFsaeControlManualOverride))
        {
            return SignalCategoryId.Supervisory;
        }

        if (type.In(SignalTypeId.MedAlert, SignalTypeId.TornadoAlert, SignalTypeId.ProcessAlert, SignalTypeId.SecurityAlert, SignalTypeId.BacnetAlert))
        {
            return SignalCategoryId.Alert;
        }

        if (type.In(SignalTypeId.EcsAlarm))
        {
            return SignalCategoryId.EcsAlarm;
        }

        if (type.In(SignalTypeId.EcsTrouble))
        {
            return SignalCategoryId.EcsTrouble;
        }

        if (type.In(SignalTypeId.Release))
        {
            return SignalCategoryId.Release;
        }

        if (type.In(SignalTypeId.PreRelease))
        {
            return SignalCategoryId.PreRelease;
        }

        if (type.In(SignalTypeId.InputActivation, SignalTypeId.OutputActivation, SignalTypeId.FsaeRelayActivation))
        {
            return SignalCategoryId.Activation;
        }

        // Unknown types map to the Unknown category rather than Trouble, though that category
        // plays the Trouble sound.
        if (type.In(SignalTypeId.Unknown, SignalTypeId.SystemUnknown))
        {
            return SignalCategoryId.Unknown;
        }

        if (type.In(
                SignalTypeId.Reset,
                SignalTypeId.EcsReset,
                SignalTypeId.PanelAddrProgBegin,
                SignalTypeId.PanelAddrProgEnd,
                SignalTypeId.PanelSystemTimeChanged,
                SignalTypeId.PanelSystemDateChanged,
                SignalTypeId.PanelPeriodicTestNormal,
                SignalTypeId.PanelPeriodicTestOffnormal,

                SignalTypeId.PanelSmokeControlTestStart,
                SignalTypeId.PanelSmokeControlTestPass,
                SignalTypeId.PanelSmokeControlManCtrlOn,
                SignalTypeId.PanelSmokeControlManCtrlOff,
                SignalTypeId.PanelSmokeControlManCtrlAuto,

                SignalTypeId.PanelFsaeManualControlOn,
                SignalTypeId.PanelFsaeManualControlOff,
                SignalTypeId.PanelFsaeManualControlAuto,

                SignalTypeId.PanelEcsControlGranted,
                SignalTypeId.PanelEcsControlRelinquished,

                SignalTypeId.PanelZoneBasedSmokeControlNormalIndicator,
                SignalTypeId.PanelZoneBasedSmokeControlFaultIndicator,
                SignalTypeId.PanelZoneBasedSmokeControlOpenOnStatusInput,
                SignalTypeId.PanelZoneBasedSmokeControlClosedOffStatusInput,
                SignalTypeId.PanelZoneBasedSmokeControlManualCommandedOn,
                SignalTypeId.PanelZoneBasedSmokeControlManualCommandedOff,
                SignalTypeId.PanelZoneBasedSmokeControlManualAuto))
        {
            // HistoryOnly carries priority 1000 and DefaultColor, the same as Info.
            return SignalCategoryId.HistoryOnly;
        }

        if (type.In(
                SignalTypeId.Info,
                SignalTypeId.UserCommand,
                SignalTypeId.UserEntry,
                SignalTypeId.PanelDownloadFailed,
                SignalTypeId.PanelDownloadPassed,
                SignalTypeId.PanelLocalConfigEditPassed,
                SignalTypeId.PanelSystemPowerUp,
                SignalTypeId.PanelLoginFailed,
                SignalTypeId.PanelLoginSuccessful,
                SignalTypeId.PanelHvacReset,
                SignalTypeId.PanelDriftAlert,
                SignalTypeId.IntelliComPanelsAdded,
                SignalTypeId.IntelliComPanelsRemoved,
                SignalTypeId.ReleaseInfo))
        {
            // ReleaseInfo lands here, not with Release, so it has no sound and priority 1000.
            return SignalCategoryId.Info;
        }

        // Any id not listed above, including enum members added later, becomes Trouble with
        // priority 400.
        return SignalCategoryId.Trouble;
    }
}
