namespace Fenrevel.Core.App
{
    /// <summary>
    /// Logs an exception that nothing caught, and stops the application.
    /// </summary>
    public sealed class UncaughtException
    {
        private readonly IApplicationExit _exiter;

        public UncaughtException(IApplicationExit exiter)
        {
            _exiter = exiter;
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            TaskScheduler.UnobservedTaskException += OnUnobservedTaskException;
        }

        private void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            TaskExceptionLogger.Log((Exception)e.ExceptionObject);
            _exiter.Exit();
        }

        private void OnUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs e)
        {
            TaskExceptionLogger.Log(e.Exception);
            e.SetObserved();
            _exiter.Exit();
        }
    }
}
