namespace Fenrevel.RennoVex.Protocols.Runtime
{
    /// <summary>
    /// Convenience class for retrieving a field from generated code by the name.
    /// </summary>
    /// <typeparam name="TR">The field type.</typeparam>
    /// <typeparam name="T">The type of the class.</typeparam>
    public static class ReflectField<TR, T>
    {
        /// <summary>
        /// Gets the field object in the class.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="name">The name of the field.</param>
        /// <returns>The field object.</returns>
        public static TR Get(T obj, string name)
        {
            // The named field must be public on the runtime type, otherwise GetField returns null
            // and this throws.
            return (TR)obj.GetType().GetField(name).GetValue(obj);
        }
    }
}
