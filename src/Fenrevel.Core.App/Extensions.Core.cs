namespace System
{
    public static partial class Extensions
    {
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Whether any of the bits of <paramref name="flag"/> is set in <paramref name="value"/>.
        /// </summary>
        public static bool HasFlag(this uint value, uint flag) => (value & flag) != 0;
    }
}
