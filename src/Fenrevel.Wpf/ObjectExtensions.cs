using System.Collections.Generic;
using System.Linq;

namespace Fenrevel.Wpf
{
    /// <summary>
    /// Callers import Fenrevel.Wpf beside System.Linq, so sequences still take Enumerable's Cast and Concat.
    /// </summary>
    public static class ObjectExtensions
    {
        /// <summary>
        /// The object as a T.
        /// </summary>
        public static T Cast<T>(this object source) => (T)source;

        /// <summary>
        /// The sequence followed by one more item.
        /// </summary>
        public static IEnumerable<T> Concat<T>(this IEnumerable<T> source, T item) => source.Concat(item.ToEnumerable());
    }
}
