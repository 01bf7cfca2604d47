namespace Fenrevel.Localization
{
    /// <summary>
    /// Marks an enum whose members have display names in <see cref="Resources"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum)]
    public sealed class LocalizeEnumAttribute : Attribute
    {
    }
}
