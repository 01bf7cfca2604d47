// Stands in for the hardware monitor board on the serial port (Fenrevel.RennoVex.HardwareMonitoring HardwareMonitor, COM4 115200 8N1):
// a pseudo-terminal pair whose far end (PortName) the monitor opens as its serial port. The board answers
// "W" with "W" (supervision) and "R" with "R", the four input states (0 normal, 2 short, 1 open),
// output 1 (0/1) and padding, each line ending "\r\n".
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace Fenrevel.Stubs
{
    public sealed class HardwareMonitorBoard : IDisposable
    {
        private const int ReadWrite = 2, NoControllingTerminal = 0x100;

        private readonly SafeFileHandle _master;
        private readonly FileStream _stream;

        public HardwareMonitorBoard()
        {
            var fd = posix_openpt(ReadWrite | NoControllingTerminal);
            if (fd < 0 || grantpt(fd) != 0 || unlockpt(fd) != 0)
                throw new IOException("No pseudo-terminal could be opened.");

            _master = new SafeFileHandle(fd, true);
            PortName = Marshal.PtrToStringAnsi(ptsname(fd));
            _stream = new FileStream(_master, FileAccess.ReadWrite, 1);
            new Thread(Serve) { IsBackground = true, Name = "Hardware monitor board" }.Start();
        }

        /// <summary>
        /// The serial port's name, for the monitor to open.
        /// </summary>
        public string PortName { get; }

        /// <summary>
        /// Input 1 to 4 states as the board reports them: '0' normal, '2' short, anything else open.
        /// </summary>
        public string Inputs { get; set; } = "0000";

        public bool Output1 { get; set; }

        /// <summary>
        /// A silent board answers nothing, as one that has failed.
        /// </summary>
        public bool Silent { get; set; }

        public void Dispose()
        {
            _stream.Dispose();
        }

        private void Serve()
        {
            var line = new StringBuilder();
            var buffer = new byte[256];
            try
            {
                int read;
                while ((read = Read(buffer)) > 0)
                {
                    foreach (var c in Encoding.ASCII.GetString(buffer, 0, read))
                    {
                        if (c != '\n')
                        {
                            line.Append(c);
                            continue;
                        }

                        var command = line.ToString().Trim();
                        line.Clear();
                        if (Silent)
                        {
                        }
                        else if (command == "W")
                        {
                            Answer("W");
                        }
                        else if (command == "R")
                        {
                            Answer("R" + Inputs + (Output1 ? "1" : "0") + "00000");
                        }
                    }
                }
            }
            catch (Exception e) when (e is IOException or ObjectDisposedException)
            {
                // The board is switched off.
            }
        }

        /// <summary>
        /// While the monitor has the port closed the read fails; the board waits for it to be opened again.
        /// </summary>
        private int Read(byte[] buffer)
        {
            while (true)
            {
                try
                {
                    return _stream.Read(buffer, 0, buffer.Length);
                }
                catch (IOException)
                {
                    Thread.Sleep(50);
                }
            }
        }

        private void Answer(string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text + "\r\n");
            _stream.Write(bytes, 0, bytes.Length);
            _stream.Flush();
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int posix_openpt(int flags);

        [DllImport("libc", SetLastError = true)]
        private static extern int grantpt(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern int unlockpt(int fd);

        [DllImport("libc", SetLastError = true)]
        private static extern IntPtr ptsname(int fd);
    }
}
