namespace Fenrevel.Core.App
{
    /// <summary>
    /// Exit behaviours for work that must not stop the application.
    /// </summary>
    public static class ApplicationExit
    {
        public static IApplicationExit DoNothing { get; } = new NoExit();

        private sealed class NoExit : IApplicationExit
        {
            public event EventHandler Cleanup
            {
                add { }
                remove { }
            }

            public void Exit()
            {
            }
        }
    }
}
