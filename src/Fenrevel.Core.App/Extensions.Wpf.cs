using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;

namespace System
{
    public static partial class Extensions
    {
        public static string ToStringInvariant(this ushort value) => value.ToString(CultureInfo.InvariantCulture);

        public static int Clamp(this int value, int min, int max) => Math.Clamp(value, min, max);

        /// <summary>
        /// The integer the text spells (invariant culture), or null.
        /// </summary>
        public static int? ToInt(this string value) =>
            int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? result : null;

        /// <summary>
        /// The address the text spells in dotted form, or null.
        /// </summary>
        public static IPAddress ToIPAddress(this string value) =>
            IPAddress.TryParse(value, out var address) ? address : null;

        /// <summary>
        /// The item followed by all items below it, depth first.
        /// </summary>
        public static IEnumerable<T> Flatten<T>(this T item, Func<T, IEnumerable<T>> getChildren) =>
            item.ToEnumerable().Concat(getChildren(item)?.SelectMany(c => c.Flatten(getChildren)) ?? Enumerable.Empty<T>());

    }
}
