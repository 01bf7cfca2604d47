namespace Fenrevel.RennoVex.CloudConnector;

/// <summary>
/// Where the cloud connector finds its message broker. The broker's host comes from the setting
/// <c>FenrevelCloudHostname</c> (the alternate hostname, "host" or "host:port"); a local setup
/// (<see cref="ForceLocalHost"/>, the "local" token) uses a broker on this machine. A host without
/// a port uses 8883 with TLS, 1883 without.
/// </summary>
public static class CloudConnectorConfig
{
    private const string HostnameSetting = "FenrevelCloudHostname";
    private const string LocalHostname = "localhost";
    private const string TelemetryQueue = "telemetry";

    private static bool _localHost;

    public static string TelemetryQueueName() => TelemetryQueue;

    public static bool IsAlternateHostname() => !string.IsNullOrEmpty(Environment.GetEnvironmentVariable(HostnameSetting));

    public static string MessageHostname() => IsAlternateHostname() ? Environment.GetEnvironmentVariable(HostnameSetting) : LocalHostname;

    /// <summary>
    /// A simulated local setup with no cloud server: plain MQTT on this machine.
    /// </summary>
    public static void ForceLocalHost()
    {
        _localHost = true;
    }

    public static bool MessageUseSsl() => !_localHost;

    /// <summary>
    /// The broker's own login; the product's users sign in with the registration message instead.
    /// </summary>
    public static string MessageUser() => string.Empty;

    public static string MessagePassword() => string.Empty;
}
