// Stand-in for the Windows service control manager (System.ServiceProcess.ServiceController),
// which throws on Linux. Each service's state is kept in a small file under the product data root
// (ProductTypes.RootDataPath), so a start or stop is seen by the next reader.
namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7,
    }

    public class ServiceController : IDisposable
    {
        private readonly string _file;

        public ServiceController(string name)
        {
            ServiceName = name;
            var directory = Path.Combine(Fenrevel.RennoVex.StaticTypes.ProductTypes.RootDataPath, "Services");
            Directory.CreateDirectory(directory);
            _file = Path.Combine(directory, name + ".state");
            Refresh();
        }

        public string ServiceName { get; }

        public ServiceControllerStatus Status { get; private set; }

        public void Start() => Write(ServiceControllerStatus.Running);

        public void Stop() => Write(ServiceControllerStatus.Stopped);

        public void Refresh()
        {
            Status = File.Exists(_file) && Enum.TryParse(File.ReadAllText(_file).Trim(), out ServiceControllerStatus status)
                ? status
                : ServiceControllerStatus.Stopped;
        }

        public void Dispose()
        {
        }

        private void Write(ServiceControllerStatus status)
        {
            File.WriteAllText(_file, status.ToString());
            Status = status;
        }
    }
}
