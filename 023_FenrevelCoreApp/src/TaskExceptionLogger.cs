using System.Diagnostics;

namespace Fenrevel.Core.App
{
    /// <summary>
    /// Logs the faults of background work; WithLoggingAndStop also stops the application.
    /// </summary>
    public static class TaskExceptionLogger
    {
        public static void Log(Exception ex) => Trace.TraceError(ex.ToString());

        public static Task WithLoggingAndStop(this Task task, IApplicationExit exiter)
        {
            return task.ContinueWith(t =>
            {
                Log(t.Exception.GetBaseException());
                exiter.Exit();
            }, TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
