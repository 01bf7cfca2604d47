namespace Fenrevel.Core.App
{
    /// <summary>
    /// Thrown to end the application's start-up after the user has been told why.
    /// </summary>
    public sealed class AppProcessExitException : Exception
    {
        public AppProcessExitException() { }
    }
}
