/*
 * Holds one signal category's name, default priority, color and sound, and derives the values used
 * for a given signal. GetColor picks the category color for off-normal signals and the Normal
 * category's color otherwise.
 */
namespace Fenrevel.RennoVex.StaticTypes;

public sealed class SignalCategory
{
    private const int EcsPriorityOffset = 100;

    internal SignalCategory(SignalCategoryId categoryId, string name, uint defaultPriority, uint defaultColor)
        : this(categoryId, name, defaultPriority, defaultColor, SignalTypeDefaultSounds.None)
    {
    }

    internal SignalCategory(SignalCategoryId categoryId, string name, uint defaultPriority, uint defaultColor, SignalTypeDefaultSounds defaultSound)
    {
        Name = name;
        DefaultSound = defaultSound;
        DefaultPriority = defaultPriority;
        DefaultColor = defaultColor;
        CategoryId = categoryId;
    }

    public string Name { get; }

    internal SignalTypeDefaultSounds DefaultSound { get; }

    public uint DefaultPriority { get; }

    public uint DefaultColor { get; }

    public SignalCategoryId CategoryId { get; }

    public uint GetColor(bool isOffNormal) => isOffNormal ? DefaultColor : SignalCategories.Get(SignalCategoryId.Normal).DefaultColor;

    /// <summary>
    /// With the flag set, EcsAlarm drops from 150 to 50, below Alarm's 100, and EcsTrouble drops
    /// from 450 to 350. Both defaults exceed the offset, so the uint subtraction cannot wrap.
    /// </summary>
    public uint GetPriority(bool ecsIsHigherThanFire) =>
        ecsIsHigherThanFire && CategoryId.In(SignalCategoryId.EcsAlarm, SignalCategoryId.EcsTrouble)
            ? DefaultPriority - EcsPriorityOffset
            : DefaultPriority;
}
