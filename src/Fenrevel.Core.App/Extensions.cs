using System.Globalization;

namespace System
{
    /// <summary>
    /// Extension methods shared by every part of the product; they sit in ns System so that every caller sees them.
    /// </summary>
    public static partial class Extensions
    {
        public static bool In<T>(this T value, params T[] values) => values.Contains(value);

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        public static bool IsNullOrEmpty(this string value) => string.IsNullOrEmpty(value);

        public static string GetDefaultIfEmpty(this string value, string defaultValue) => string.IsNullOrEmpty(value) ? defaultValue : value;

        public static string AppendIf(this string value, string suffix, bool condition) => condition ? value + suffix : value;

        public static string AppendIf(this string value, string suffix, Func<bool> condition) => value.AppendIf(suffix, condition());

        public static string PrependIf(this string value, string prefix, bool condition) => condition ? prefix + value : value;

        public static string PrependIf(this string value, string prefix, Func<bool> condition) => value.PrependIf(prefix, condition());

        public static string FormatCurrentCulture(this string format, params object[] args) => string.Format(CultureInfo.CurrentCulture, format, args);

        public static string ToStringInvariant(this int value) => value.ToString(CultureInfo.InvariantCulture);

        public static IEnumerable<T> ToEnumerable<T>(this T item)
        {
            yield return item;
        }

        public static IEnumerable<T> ToEnumerableOrEmpty<T>(this T item) => item == null ? Enumerable.Empty<T>() : item.ToEnumerable();

        public static T[] SingleToArray<T>(this T item) => new[] { item };

        public static TValue Pop<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.Remove(key, out var value) ? value : default;
        }

        /// <summary>
        /// A hash that stays the same from one run to the next (string.GetHashCode does not).
        /// </summary>
        public static int GetDeterministicHashCode(this string value)
        {
            unchecked
            {
                int hash1 = 5381;
                int hash2 = hash1;
                for (int i = 0; i < value.Length; i += 2)
                {
                    hash1 = ((hash1 << 5) + hash1) ^ value[i];
                    if (i + 1 < value.Length)
                    {
                        hash2 = ((hash2 << 5) + hash2) ^ value[i + 1];
                    }
                }

                return hash1 + (hash2 * 1566083941);
            }
        }
    }
}
