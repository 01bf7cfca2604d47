namespace Fenrevel.RennoVex.Protocols.Runtime
{
    /// <summary>
    /// Convenience class for encoding the To From information from existing code.
    /// </summary>
    public static class ToFrom
    {
        /// <summary>
        /// Writes the packet arguments into the buffer.
        /// </summary>
        /// <param name="obj">true to do the write.</param>
        /// <param name="success">true on success.</param>
        public static void To(object obj, ref bool success)
        {
            // The method is found by runtime type and exact name "To". Ambiguous overloads throw.
            var method = obj.GetType().GetMethod("To");
            object[] arguments = new object[] { success };
            method.Invoke(obj, arguments);
            // The ref bool is read back from the argument array, because Invoke updates ref
            // arguments there.
            success = (bool)arguments[0]; 
        }

        /// <summary>
        /// Reads the packet arguments from the buffer.
        /// </summary>
        /// <param name="obj">true to do the read.</param>
        /// <param name="success">true on success.</param>
        public static void From(object obj, ref bool success)
        {
            // This mirrors To for "From". The object must have a single public From method.
            var method = obj.GetType().GetMethod("From");
            object[] arguments = new object[] { success };
            method.Invoke(obj, arguments);
            success = (bool)arguments[0];
        }
    }
}
