namespace Fenrevel.Panels.Common
{
    /// <summary>
    /// Available states the database can be in.
    /// </summary>
    public enum DBMode
    {
        /// <summary>
        /// Implicit values start at zero with Nonexistant, which is therefore the default.
        /// </summary>
        Nonexistant,
        Inaccessible,
        Invalid,
        Valid
    }
}
