namespace System
{
    public static partial class Extensions
    {
        /// <summary>
        /// The first length characters of value, or all of it when it is shorter.
        /// </summary>
        public static string TrimLength(this string value, int length) =>
            value.Length > length ? value.Substring(0, length) : value;
    }
}
