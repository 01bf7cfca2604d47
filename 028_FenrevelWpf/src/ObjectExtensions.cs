namespace Fenrevel.Wpf
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// The object as a T. Callers import Fenrevel.Wpf beside System.Linq, so sequences still take
        /// Enumerable.Cast.
        /// </summary>
        public static T Cast<T>(this object source) => (T)source;
    }
}
