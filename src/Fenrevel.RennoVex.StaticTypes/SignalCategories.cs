/*
 * Defines the fixed set of signal categories, keyed by category id, each with a localized name,
 * default priority, default color and default sound. Get returns the Unknown category for any id
 * not in the table, and ReportableCategories filters All through the IsReportable extension.
 * SignalCategory and SignalType both read this table, to resolve the Normal color and to resolve a
 * type's category.
 */
using System.Collections.Generic;
using System.Linq;
using Fenrevel.Localization;

namespace Fenrevel.RennoVex.StaticTypes;

public static class SignalCategories
{
    /// <summary>
    /// Alarm, EcsAlarm and Release share AlarmColor. Trouble, EcsTrouble and PreRelease share
    /// TroubleColor. Unknown, Info, Activation and HistoryOnly use DefaultColor.
    /// </summary>
    private const uint AlarmColor = 13770799;
    private const uint TroubleColor = 13812512;
    private const uint DefaultColor = 16777215;

    /// <summary>
    /// Both collections are rebuilt as new lists on every access.
    /// </summary>
    public static IReadOnlyCollection<SignalCategory> All => Categories.Values.ToList();

    public static IReadOnlyCollection<SignalCategory> ReportableCategories => All.Where(c => c.IsReportable()).ToList();

    public static SignalCategory Get(SignalCategoryId category) => Categories.GetValueOrDefault(category, Categories[SignalCategoryId.Unknown]);

    /// <summary>
    /// Priorities in the table run Alarm 100, EcsAlarm 150, Release 175, PreRelease 180,
    /// Supervisory 200, Alert 300, Trouble 400, EcsTrouble 450, Silence 500, and 1000 for the rest.
    /// Entries built without a sound argument, such as Info and Silence, get
    /// SignalTypeDefaultSounds.None, while Unknown reuses the Trouble sound.
    /// </summary>
    internal static Dictionary<SignalCategoryId, SignalCategory> Categories { get; } = new()
    {
        { SignalCategoryId.Unknown, new SignalCategory(SignalCategoryId.Unknown, Resources.Unknown, 1000, DefaultColor, SignalTypeDefaultSounds.Trouble) },
        { SignalCategoryId.Normal, new SignalCategory(SignalCategoryId.Normal, Resources.Normal, 1000, 0x2fd220, SignalTypeDefaultSounds.Normal) },
        { SignalCategoryId.Alarm, new SignalCategory(SignalCategoryId.Alarm, Resources.Alarm, 100, AlarmColor, SignalTypeDefaultSounds.Alarm) },
        { SignalCategoryId.Supervisory, new SignalCategory(SignalCategoryId.Supervisory, Resources.Supervisory, 200, 0xd26a20, SignalTypeDefaultSounds.Supervisory) },
        { SignalCategoryId.Alert, new SignalCategory(SignalCategoryId.Alert, Resources.Alert, 300, 0x2088d2, SignalTypeDefaultSounds.Alert) },
        { SignalCategoryId.Trouble, new SignalCategory(SignalCategoryId.Trouble, Resources.Trouble, 400, TroubleColor, SignalTypeDefaultSounds.Trouble) },
        { SignalCategoryId.Info, new SignalCategory(SignalCategoryId.Info, Resources.Information, 1000, DefaultColor) },
        { SignalCategoryId.Activation, new SignalCategory(SignalCategoryId.Activation, Resources.Activation, 1000, DefaultColor) },
        { SignalCategoryId.Silence, new SignalCategory(SignalCategoryId.Silence, Resources.Silence, 500, 0xc320d2) },
        { SignalCategoryId.HistoryOnly, new SignalCategory(SignalCategoryId.HistoryOnly, Resources.Other, 1000, DefaultColor) },
        { SignalCategoryId.EcsAlarm, new SignalCategory(SignalCategoryId.EcsAlarm, Resources.ECS_Alarm, 150, AlarmColor, SignalTypeDefaultSounds.EcsAlarm) },
        { SignalCategoryId.EcsTrouble, new SignalCategory(SignalCategoryId.EcsTrouble, Resources.ECS_Trouble, 450, TroubleColor, SignalTypeDefaultSounds.EcsTrouble) },
        { SignalCategoryId.PreRelease, new SignalCategory(SignalCategoryId.PreRelease, Resources.Prerelease, 180, TroubleColor) },
        { SignalCategoryId.Release, new SignalCategory(SignalCategoryId.Release, Resources.Release, 175, AlarmColor) }
    };
}
