namespace Fenrevel.RennoVex.Protocols.Runtime
{
    using System;
    using System.Globalization;
    using System.Reflection;

    /// <summary>
    /// Convenience class for retrieving and setting properties in a (generated) protocol message
    /// instance that is represented as a generic object.
    /// </summary>
    /// <typeparam name="TR">The property type.</typeparam>
    /// <typeparam name="T">The type of the class.</typeparam>
    public static class ReflectProperty<TR, T>
    {
        /// <summary>
        /// Gets the property object in the class.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="name">The name of the property.</param>
        /// <returns>The property object.</returns>
        public static TR Get(T obj, string name)
        {
            // This throws when the property is missing. The cast throws when the stored type
            // differs from TR.
            return (TR)obj.GetType().GetProperty(name).GetValue(obj, null);
        }

        /// <summary>
        /// Sets the property object within the class.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="name">The name of the property.</param>
        /// <param name="value">The property object.</param>
        public static void Set(T obj, string name, TR value)
        {
            // Only public instance properties are set, and the value must convert to the property
            // type.
            obj.GetType().InvokeMember(
                name,
                BindingFlags.SetProperty | BindingFlags.Instance | BindingFlags.Public,
                Type.DefaultBinder,
                obj,
                new object[] { value },
                CultureInfo.InvariantCulture);
        }
    }
}
