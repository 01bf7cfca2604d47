using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;

namespace System.Reflection
{
    public static class FenrevelAssemblyExtensions
    {
        /// <summary>
        /// Brings the window of the running instance of the assembly's program to the front.
        /// </summary>
        public static void Show(this Assembly assembly)
        {
            var current = Process.GetCurrentProcess();
            var running = Process.GetProcessesByName(assembly.GetName().Name).FirstOrDefault(p => p.Id != current.Id);
            if (running is not null && running.MainWindowHandle != IntPtr.Zero)
            {
                SetForegroundWindow(running.MainWindowHandle);
            }
        }

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
