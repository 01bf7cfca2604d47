using Fenrevel.Core.App;

namespace System
{
    public static partial class Extensions
    {
        /// <summary>
        /// Logs the exception as <see cref="TaskExceptionLogger.Log"/> does.
        /// </summary>
        public static void Log(this Exception exception) => TaskExceptionLogger.Log(exception);
    }
}
