using System.Diagnostics;

namespace Fenrevel.Core.App
{
    /// <summary>
    /// Logs the faults of background work; WithLoggingAndStop also stops the application.
    /// </summary>
    public static class TaskExceptionLogger
    {
        public static void Log(Exception ex) => Trace.TraceError(ex.ToString());

        /// <summary>
        /// The task, except that a fault is logged and stops the application instead of reaching
        /// the awaiter; a cancelled task just ends.
        /// </summary>
        public static async Task WithLoggingAndStop(this Task task, IApplicationExit exiter)
        {
            await Observe(task, exiter).ConfigureAwait(false);
        }

        /// <summary>
        /// The task's result, or default after a fault (logged, application stopped) or cancellation.
        /// </summary>
        public static async Task<T> WithLoggingAndStop<T>(this Task<T> task, IApplicationExit exiter)
        {
            return await Observe(task, exiter).ConfigureAwait(false) ? task.Result : default;
        }

        private static async Task<bool> Observe(Task task, IApplicationExit exiter)
        {
            try
            {
                await task.ConfigureAwait(false);
                return true;
            }
            catch (OperationCanceledException)
            {
                return false;
            }
            catch (Exception ex)
            {
                Log(ex);
                exiter.Exit();
                return false;
            }
        }
    }
}
