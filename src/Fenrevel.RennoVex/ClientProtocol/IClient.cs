using Fenrevel.RennoVex.Network.Client;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.RennoVex.ClientProtocol
{
    /// <summary>
    /// CSB API Client recommended interface.
    /// </summary>
    public interface IClient : IRemoteKeypadClient, IDisposable
    {
        /// <summary>
        /// Connection established event. Indicates when the client is ready to send commands.
        /// </summary>
        event EventHandler Connected;

        /// <summary>
        /// Device property changes propagated from the server.
        /// </summary>
        event EventHandler<IEnumerable<DeviceProperties>> DevicePropertiesReceived;

        /// <summary>
        /// Event external to the client to subscribe to for when the client should initiate an external CSB DB import command to read the configuration database
        /// </summary>
        event EventHandler<ObjectUri> ConfigurationImportRequested;

        /// <summary>
        /// Client signal state has changed for a device. This event is fired each time a server
        /// publishes a device state or a client ack completion occurs.
        /// </summary>
        event EventHandler<SignalEventArgs> SignalChanged;

        /// <summary>
        /// Identifies the applications unique Uri for client/server communications.
        /// </summary>
        ObjectUri Uri { get; }

        /// <summary>
        /// Identifies the applications listening port for serving out information to clients.
        /// </summary>
        int Port { get; }

        /// <summary>
        /// Identifies the client name used by systems to identify the client.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Set the client properties.
        /// </summary>
        /// <param name="properties">client properties</param>
        void SetProperties(IClientProperties properties);

        /// <summary>
        /// Set the client's auditor.
        /// </summary>
        /// <param name="auditor">client's auditor</param>
        void SetAuditor(IClientAuditor auditor);

        /// <summary>
        /// Configure the client with end point connections and servers to initiate communications to.
        /// </summary>
        /// <param name="connections">The connections to be configured</param>
        /// <param name="servers">The servers to be configured</param>
        /// <returns>Awaitable task</returns>
        Task ConnectAsync(IEnumerable<ObjectUriEndPoint> connections, IEnumerable<ObjectConfiguration> servers);

        /// <summary>
        /// Dynamically add more connections to listen for other servers
        /// </summary>
        /// <param name="endPoint">The connection to add</param>
        /// <returns></returns>
        Task AddConnectionAsync(ObjectUriEndPoint endPoint);

        /// <summary>
        /// Retrieve local route configuration a server joined.
        /// </summary>
        /// <returns></returns>
        Task<Response<RouteConfiguration>> GetLocalConfigurationAsync();

        /// <summary>
        /// Retrieve device information.
        /// </summary>
        /// <param name="uri">Device uri</param>
        /// <returns>Awaitable task with response containing information.</returns>
        Task<Response<object>> GetInformationAsync(ObjectUri uri);

        /// <summary>
        /// Retrieve multiple device information records.
        /// </summary>
        /// <param name="uri">Device uri</param>
        /// <returns>Awaitable task with response containing information.</returns>
        Task<Response<MultipleInformation>> GetInformationMultipleAsync(ObjectUri uri);

        /// <summary>
        /// Retrieve device version information.
        /// </summary>
        /// <param name="uri">Device uri</param>
        /// <returns>Awaitable task with response containing information.</returns>
        Task<Response<VersionInfo>> GetVersionAsync(ObjectUri uri);

        /// <summary>
        /// Retrieve a file by relative file path (similar to URI path).
        /// </summary>
        /// <param name="uri">Device uri</param>
        /// <param name="relativeFilePath">string relative file path</param>
        /// <returns>array of file contents</returns>
        Task<Response<byte[]>> GetFileAsync(ObjectUri uri, string relativeFilePath);

        /// <summary>
        /// Retrieve children configured for a device
        /// </summary>
        /// <param name="uri">Device uri</param>
        Task<Response<ObjectListData>> GetChildrenDevicesAsync(ObjectUri uri);

        /// <summary>
        /// Configure a device to the server.
        /// </summary>
        /// <param name="configuration">Object configuration.</param>
        /// <returns>Awaitable task with response containing result.</returns>
        Task<Response<CommandResponse>> ConfigureDeviceAsync(ObjectConfiguration configuration);

        /// <summary>
        /// Configure multiple devices to the same server to be associated in a multiple device record entry.
        /// </summary>
        /// <param name="uri">Device's server to add records to</param>
        /// <param name="information">information to add to server's device records</param>
        /// <returns>Awaitable task with response containing result</returns>
        Task<Response<MultipleInformation>> ConfigureDevicesAsync(ObjectUri uri, MultipleInformation information);

        /// <summary>
        /// Remove the device from a server
        /// </summary>
        /// <param name="uri">Device uri</param>
        Task<Response<CommandResponse>> RemoveDeviceAsync(ObjectUri uri);

        /// <summary>
        /// Send a command to a device.
        /// </summary>
        /// <param name="uri">Device uri to send to.</param>
        /// <param name="command">Object command id.</param>
        /// <returns>Awaitable task with response containing result.</returns>
        Task<Response<CommandResponse>> SendCommandAsync(ObjectUri uri, ObjectCommandId command);

        /// <summary>
        /// Send a database import request to the server
        /// </summary>
        /// <param name="uri">server uri to import to</param>
        /// <returns>Awaitable task with response containing result.</returns>
        Task<Response<CommandResponse>> SendDatabaseImportRequestAsync(ObjectUri uri);

        /// <summary>
        /// Send an acknowledge for a specific signal.
        /// </summary>
        /// <param name="uri">Device uri</param>
        /// <param name="signalTypeId">Static signal type id</param>
        /// <param name="time">Time at client</param>
        /// <param name="signalId">Unique signal identifier from device</param>
        /// <returns>Awaitable task with response containing result.</returns>
        Task<Response<CommandResponse>> SendAckAsync(ObjectUri uri, SignalTypeId signalTypeId, DateTime time, string signalId);

        /// <summary>
        /// Add a signal that's external to the router service.
        /// </summary>
        /// <param name="type">Static signal type</param>
        /// <param name="description">Description of the signal</param>
        /// <param name="id">Identification of the remote source for the signal</param>
        /// <param name="isOffnormal">Offnormal state</param>
        void AddSignal(SignalTypeId type, string description, string id, bool isOffnormal);

        /// <summary>
        /// Add a signal specific to a device.
        /// </summary>
        /// <param name="uri">Device uri</param>
        /// <param name="type">Static signal type</param>
        /// <param name="description">Description of the signal</param>
        /// <param name="isOffnormal">Offnormal state</param>
        void AddDemoSignal(ObjectUri uri, SignalTypeId type, string description, bool isOffnormal);

        /// <summary>
        /// Remove a server signal.
        /// </summary>
        /// <param name="uri">Device uri</param>
        /// <param name="type">Static signal Type</param>
        /// <param name="id">Unique signal id</param>
        void RemoveSignal(ObjectUri uri, SignalTypeId type, string id);

        /// <summary>
        /// Clear all demo signals
        /// </summary>
        void ClearDemoSignals();

        /// <summary>
        /// Acknowledge alarm locally.
        /// </summary>
        /// <param name="uri">Device uri</param>
        /// <param name="type">Static signal Type</param>
        /// <param name="id">Unique signal id</param>
        void AcknowledgeSignal(ObjectUri uri, SignalTypeId type, string id);

        /// <summary>
        /// Lock access while performing multiple accesses such that there is only ever
        /// a single access to the client and its properties.
        /// </summary>
        /// <param name="action">action to perform while locked</param>
        void Lock(Action action);
    }
}
