namespace System
{
    public static partial class Extensions
    {
        /// <summary>
        /// Whether any of the bits of <paramref name="flag"/> is set in <paramref name="value"/>.
        /// </summary>
        public static bool HasFlag(this uint value, uint flag) => (value & flag) != 0;
    }
}
