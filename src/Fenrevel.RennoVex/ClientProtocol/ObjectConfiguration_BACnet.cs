/*
 * Builds the BACnet setup for one server and turns it into a MultipleInformation message. Each
 * configuration class maps its fields onto an object item (URI, type, name) and an information
 * item, whose message type selects which BACnet payload it carries. Devices and their objects are
 * added to the public collections after construction. ToMultipleInformation reads those
 * collections when it is called, so later additions are not in a message built earlier.
 */
using Fenrevel.RennoVex.Network.Client;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.RennoVex.ClientProtocol;

/// <summary>
/// Server extra information is placed on a fixed subroute beneath the server URI.
/// </summary>
public sealed class BacnetConfiguration
{
    public BacnetConfiguration(ObjectUri uri, int instanceNumber, string name, int clientPort, string ipAddress)
    {
        // The arguments are reordered to match the extra-information constructor (name, ipAddress,
        // instanceNumber, clientPort). Swapping the two int values would still compile.
        ExtraInformation = new(
            ObjectUri.Create((string)uri, ObjectUri.ExtraInformationRoute),
            name,
            ipAddress,
            instanceNumber,
            clientPort
        );
    }

    /// <summary>
    /// Filled by callers. While it is empty, the message holds only the server item.
    /// </summary>
    public ICollection<BacnetDeviceConfiguration> Devices { get; } = new List<BacnetDeviceConfiguration>();
    public BacnetServerExtraInformationConfiguration ExtraInformation { get; }

    /// <summary>
    /// The order is: server information first, then each device followed directly by its own
    /// objects.
    /// </summary>
    public MultipleInformation ToMultipleInformation()
    {
        var info = new List<MultipleInformationItem> { ExtraInformation.ToMultipleInformationItem() };
        foreach (var device in Devices)
        {
            info.Add(device.ToMultipleInformationItem());
            info.AddRange(device.Objects.Select(o => o.ToMultipleInformationItem()));
        }

        return new()
        {
            Data = info
        };
    }
}

/// <summary>
/// Holds the server's own BACnet identity. When it is created by BacnetConfiguration, Uri already
/// includes the extra-information subroute.
/// </summary>
public sealed class BacnetServerExtraInformationConfiguration(ObjectUri uri, string name, string ipAddress, int instanceNumber, int clientPort)
{
    public ObjectUri Uri { get; } = uri;
    public string Name { get; } = name;
    public string IPAddress { get; } = ipAddress;
    public int InstanceNumber { get; } = instanceNumber;
    public int ClientPort { get; } = clientPort;

    // BBMD configuration
    public string? BbmdAddress { get; set; }
    /// <summary>
    /// BBMD settings are only held here. ToMultipleInformation does not send them.
    /// </summary>
    public int BbmdPort { get; set; }
    public int BbmdTimeToLive { get; set; }

    /// <summary>
    /// The object item is typed as a RennoVex BACnet server, and the information item carries
    /// global data. ClientID is the instance number cast to uint, so a negative value such as -1
    /// wraps to 4294967295.
    /// </summary>
    public MultipleInformationItem ToMultipleInformationItem()
    {
        return new()
        {
            ObjectItem = new()
            {
                URI = (string)Uri,
                Type = ObjectTypeId.RennoVexBacnetServer,
                Name = Name,
            },
            InformationItem = new()
            {
                MessageType = InformationType.BACnetGlobalData,
                BACnetGlobal = new()
                {
                    ClientPort = ClientPort,
                    ClientID = (uint)InstanceNumber,
                    ClientName = Name,
                    ClientAddress = System.Net.IPAddress.TryParse(IPAddress, out var address) ? (uint)System.Net.IPAddress.NetworkToHostOrder(BitConverter.ToInt32(address.GetAddressBytes())) : 0u,
                },
            },
        };
    }
}

/// <summary>
/// Type is always BacnetDevice. BacnetConfiguration emits the device item directly before the items
/// of its Objects.
/// </summary>
public sealed class BacnetDeviceConfiguration(ObjectUri uri, int instanceNumber, string name, string description, int pollDelay)
{
    public ICollection<BacnetObjectConfiguration> Objects { get; } = new List<BacnetObjectConfiguration>();
    public ObjectUri Uri { get; } = uri;
    public int InstanceNumber { get; } = instanceNumber;
    public ObjectTypeId Type { get; } = ObjectTypeId.BacnetDevice;
    public string Name { get; } = name;
    public string Description { get; } = description;
    public int PollDelay { get; } = pollDelay;

    /// <summary>
    /// Device items use BACnetDeviceData with fixed polling settings. Keep-alive and who-is delays
    /// are both 10000, and only PollDelay comes from the constructor. ObjectType keeps just the low
    /// byte of the type id, so a type id of 0x1208 would give 0x08.
    /// </summary>
    public MultipleInformationItem ToMultipleInformationItem()
    {
        return new()
        {
            ObjectItem = new()
            {
                URI = (string)Uri,
                Type = Type,
                Name = Name,
            },
            InformationItem = new()
            {
                MessageType = InformationType.BACnetDeviceData,
                BACnetObject = new()
                {
                    ObjectName = Name,
                    ObjectType = (uint)Type & 0xFFu, // this *will* get built int a link in the 8 LSBs
                    ObjectInstance = (uint)InstanceNumber,
                    Description = Description,
                    Device = new()
                    {
                        KeepAliveDelay = 10000,
                        PollDelay = (uint)PollDelay,
                        WhoIsDelay = 10000,
                        UseGetEventInformation = true,
                        UseObjectListByArrayIndex = false,
                        EventsByNotification = false,
                        UseReadPropertyMultiple = true,
                    },
                },
            },
        };
    }
}

/// <summary>
/// NotificationClassInstanceNumber is sent for every object type, while Confirmed and
/// UseInstanceNumber only take effect for notification-class objects.
/// </summary>
public sealed class BacnetObjectConfiguration(ObjectUri uri, int instanceNumber, ObjectTypeId type, string name, string description)
{
    public ObjectUri Uri { get; } = uri;
    public int InstanceNumber { get; } = instanceNumber;
    public ObjectTypeId Type { get; } = type;
    public string Name { get; } = name;
    public string Description { get; } = description;

    public int NotificationClassInstanceNumber { get; set; } = 0;
    public bool Confirmed { get; set; } = false;
    public bool UseInstanceNumber { get; set; } = false;

    public bool IsSubscribed { get; set; } = false;

    /// <summary>
    /// Negative InstanceNumber or NotificationClassInstanceNumber values wrap when they are cast to
    /// uint.
    /// </summary>
    public MultipleInformationItem ToMultipleInformationItem()
    {
        InformationBACnetNotificationClass? notificationClass = null;
        // Only NotificationClass objects carry notification-class details, and the message type
        // switches to match.
        if (Type == ObjectTypeId.BacnetNotificationClass)
        {
            // The class is active on all seven days, from 0 up to 23:59:59.99 in the HHMMSSss
            // form.
            notificationClass = new()
            {
                AckRequired = true,
                UseObjectID = UseInstanceNumber,
                DOW = 0b1111111,
                StartTime = 0,
                StopTime = 235959_99,
                UseConfirmed = Confirmed,
                ProcessID = 17000,
            };
        }

        // The same low-byte mask as in the device item applies to ObjectType, and a null
        // notification class leaves NotificationClass unset.
        return new()
        {
            ObjectItem = new()
            {
                URI = (string)Uri,
                Type = Type,
                Name = Name,
            },
            InformationItem = new()
            {
                MessageType = notificationClass is null ? InformationType.BACnetObjectData : InformationType.BACnetNotificationClassData,
                BACnetObject = new()
                {
                    ObjectName = Name,
                    ObjectType = (uint)Type & 0xFFu, // this *will* get built int a link in the 8 LSBs
                    ObjectInstance = (uint)InstanceNumber,
                    Description = Description,
                    NotificationClassInstance = (uint)NotificationClassInstanceNumber,
                    NotificationClass = notificationClass,
                },
            },
        };
    }
}
