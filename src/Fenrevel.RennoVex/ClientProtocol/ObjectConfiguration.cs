/*
 * Holds an object's URI, port, name, optional credentials, endpoints and optional BACnet and audio
 * settings. Version folds the identity fields, credentials, endpoints and audio settings into one
 * hash string, and the Bacnet property is not part of it. The audio classes hold SIP settings, and
 * each device can be turned into a SipInfo for the protocol layer.
 */
using System.Net;
using Fenrevel.Core.App;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.RennoVex.ClientProtocol;

public sealed class ObjectConfiguration(ObjectUri uri, int port, string name, string? cloudUser, string? cloudPassword, string? databasePassword)
{
    public ObjectConfiguration(ObjectUri uri, int port, string name) : this(uri, port, name, null, null, null)
    {
    }

    public ICollection<ObjectUriEndPoint> EndPoints { get; } = new List<ObjectUriEndPoint>();
    public ObjectUri Uri { get; } = uri;
    public int Port { get; } = port;
    public string Name { get; } = name;
    public string? CloudUser { get; } = cloudUser;
    public string? CloudPassword { get; } = cloudPassword;
    public string? DatabasePassword { get; } = databasePassword;

    public BacnetConfiguration? Bacnet { get; set; }
    public AudioConfiguration? Audio { get; set; }
    public AudioClientConfiguration? AudioClient { get; set; }

    public string Version
    {
        get
        {
            // Null credentials are hashed as empty strings, so null and empty give the same
            // version.
            var hashCode = HashCode.Start.Hash(Uri).Hash(Port).Hash(Name).Hash(CloudUser ?? string.Empty).Hash(CloudPassword ?? string.Empty).Hash(DatabasePassword ?? string.Empty);
            // Endpoints are hashed in collection order, so reordering them changes the version.
            foreach (var endpoint in EndPoints)
            {
                hashCode = hashCode.Hash(endpoint.Uri ?? ObjectUri.Create(string.Empty)).Hash(endpoint.IPAddress).Hash(endpoint.Password).Hash(endpoint.Port).Hash(endpoint.Type);
            }

            if (Audio is not null)
            {
                hashCode = hashCode.Hash(Audio.SipPort);
            }

            if (AudioClient is not null)
            {
                hashCode = hashCode.Hash(AudioClient.ServerIPAddress);
                foreach (var audioClient in AudioClient.SipDevices)
                {
                    hashCode = hashCode.Hash(audioClient.Route ?? string.Empty).Hash(audioClient.Name).Hash(audioClient.IPAddress).Hash(audioClient.DtmfPreamble ?? string.Empty).Hash(audioClient.DtmfSecurityCode ?? string.Empty).Hash(audioClient.DtmfTrailer ?? string.Empty);
                }
            }

            // The combined hash is returned as an invariant-culture string.
            return hashCode.GetHashCode().ToStringInvariant();
        }
    }
}

public sealed class AudioConfiguration(int sipPort)
{
    public int SipPort { get; } = sipPort;
}

public sealed class AudioClientConfiguration(string serverIPAddress)
{
    public ICollection<AudioDeviceConfiguration> SipDevices { get; } = new List<AudioDeviceConfiguration>();
    public string ServerIPAddress { get; } = serverIPAddress;
}

public sealed class AudioDeviceConfiguration
{
    public AudioDeviceConfiguration(string name, ObjectUri? uri, string ipAddress, int portNumber)
    {
        Name = name;
        // Route keeps only uri.Address, wrapped in a new URI, and a null uri gives a null Route.
        Route = (string?)(uri is not null ? ObjectUri.Create(uri.Address!) : null);
        // IPAddress is derived from ipAddress and portNumber through ToSipIPAddress.
        IPAddress = ipAddress.ToSipIPAddress(portNumber);
    }

    public string Name { get; }
    public string? Route { get; }
    public string IPAddress { get; }

    public string? DtmfTrailer { get; set; }
    public string? DtmfPreamble { get; set; }
    public string? DtmfSecurityCode { get; set; }

    /// <summary>
    /// The SipInfo carries only IPAddress, Name and Route, and the DTMF fields are not copied.
    /// </summary>
    public Network.Client.SipInfo ToSipInfo()
    {
        return new Network.Client.SipInfo { IPAddress = IPAddress, Name = Name, Route = Route };
    }
}
