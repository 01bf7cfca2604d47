/*
 * Holds Ethernet settings for the unit. Address fields are stored as 32-bit unsigned integers, and
 * the public properties convert them to and from IPAddress through extension methods. Serialize
 * writes the name, the three primary address fields, the flags, five more address fields and a
 * reserved block in a fixed order, and Deserialize reads that exact order. This object is written
 * inline inside Vm1000Options, so a change in its size shifts everything that follows it there.
 */
using System;
using System.IO;
using System.Net;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Serializable]
    public sealed class Vm1000EthernetOptions : IFlashSerializable
    {
        #region Internal Structure of the variables

        /// <summary>
        /// Written at the fixed NetBiosNameLength width.
        /// </summary>
        private string _netBiosName;
        /// <summary>
        /// Stored in numeric form. Only the properties deal in IPAddress, so the stream never
        /// contains anything but this uint.
        /// </summary>
        private uint _localIP;
        private uint _defaultGateway;
        private uint _networkSubmask;
        private EthernetConfigurationFlags _flags;
        private uint _alternateIP;
        private uint _alternateDefaultGateway;
        private uint _alternateSubmask;
        private uint _preferredDnsServerAddress;
        private uint _alternateDnsServerAddress;

        /// <summary>
        /// Fixed text width of the NetBIOS name field. It is the first field in the layout.
        /// </summary>
        public static readonly int NetBiosNameLength = 17;
        public static readonly int MaximumPorts = 4;

        /// <summary>
        /// Number of ushort elements in the reserved block, not a byte count.
        /// </summary>
        public static readonly int ReservedSize = 2;
        /// <summary>
        /// Written and read as ReservedSize elements of ushort width, so the array count passed on
        /// both sides must match.
        /// </summary>
        private ushort[] _reservedBytes;

        #endregion

        #region External Properties of Elements

        public string NetBiosName
        {
            get { return _netBiosName; }
            set { _netBiosName = value; }
        }

        /// <summary>
        /// Each call converts between the stored uint and a new IPAddress. Changes take effect only
        /// by assigning through the setter.
        /// </summary>
        public IPAddress LocalIP
        {
            get { return _localIP.ToIPAddress(); }
            set { _localIP = value.ToUInt(); }
        }

        public IPAddress DefaultGateway
        {
            get { return _defaultGateway.ToIPAddress(); }
            set { _defaultGateway = value.ToUInt(); }
        }

        public IPAddress NetworkSubmask
        {
            get { return _networkSubmask.ToIPAddress(); }
            set { _networkSubmask = value.ToUInt(); }
        }

        public EthernetConfigurationFlags Flags
        {
            get { return _flags; }
            set { _flags = value; }
        }

        /// <summary>
        /// These five are private, but their backing fields are still written and read in every
        /// Serialize and Deserialize call, so the layout includes them.
        /// </summary>
        private IPAddress AlternateIP
        {
            get { return _alternateIP.ToIPAddress(); }
            set { _alternateIP = value.ToUInt(); }
        }

        private IPAddress AlternateDefaultGateway
        {
            get { return _alternateDefaultGateway.ToIPAddress(); }
            set { _alternateDefaultGateway = value.ToUInt(); }
        }

        private IPAddress AlternateSubmask
        {
            get { return _alternateSubmask.ToIPAddress(); }
            set { _alternateSubmask = value.ToUInt(); }
        }

        private IPAddress PreferredDnsServerAddress
        {
            get { return _preferredDnsServerAddress.ToIPAddress(); }
            set { _preferredDnsServerAddress = value.ToUInt(); }
        }

        private IPAddress AlternateDnsServerAddress
        {
            get { return _alternateDnsServerAddress.ToIPAddress(); }
            set { _alternateDnsServerAddress = value.ToUInt(); }
        }

        public ushort[] ReservedBytes
        {
            get { return _reservedBytes; }
            set { _reservedBytes = value; }
        }

        #endregion

        #region Serialization/Deserialization Methods

        /// <summary>
        /// The order here is the layout, and Deserialize mirrors it field for field.
        /// </summary>
        public void Serialize(Stream stream)
        {
            Structure.SerializeString(stream, _netBiosName, NetBiosNameLength);
            Structure.SerializeInt(stream, _localIP, typeof (uint));
            Structure.SerializeInt(stream, _defaultGateway, typeof (uint));
            Structure.SerializeInt(stream, _networkSubmask, typeof (uint));
            // The flags sit between the primary and alternate address groups, written with the
            // ushort width.
            Structure.SerializeInt(stream, _flags, typeof (ushort));
            Structure.SerializeInt(stream, _alternateIP, typeof (uint));
            Structure.SerializeInt(stream, _alternateDefaultGateway, typeof (uint));
            Structure.SerializeInt(stream, _alternateSubmask, typeof (uint));
            Structure.SerializeInt(stream, _preferredDnsServerAddress, typeof (uint));
            Structure.SerializeInt(stream, _alternateDnsServerAddress, typeof (uint));
            // The reserved block is written with the fixed element count rather than the array
            // length.
            Structure.SerializeIntArray(stream, _reservedBytes, ReservedSize, typeof (ushort));
        }

        /// <summary>
        /// Overwrites every field from the stream. No nested objects are created here.
        /// </summary>
        public void Deserialize(Stream stream)
        {
            _netBiosName = Structure.DeserializeString(stream, NetBiosNameLength);
            _localIP = Structure.DeserializeInt<uint>(stream, typeof (uint));
            _defaultGateway = Structure.DeserializeInt<uint>(stream, typeof (uint));
            _networkSubmask = Structure.DeserializeInt<uint>(stream, typeof (uint));
            _flags = Structure.DeserializeInt<EthernetConfigurationFlags>(stream, typeof (ushort));
            _alternateIP = Structure.DeserializeInt<uint>(stream, typeof (uint));
            _alternateDefaultGateway = Structure.DeserializeInt<uint>(stream, typeof (uint));
            _alternateSubmask = Structure.DeserializeInt<uint>(stream, typeof (uint));
            _preferredDnsServerAddress = Structure.DeserializeInt<uint>(stream, typeof (uint));
            _alternateDnsServerAddress = Structure.DeserializeInt<uint>(stream, typeof (uint));
            _reservedBytes = Structure.DeserializeIntArray<ushort>(stream, ReservedSize, typeof (ushort));
        }

        public void Init()
        {
            Structure.InitFields(this);
        }

        #endregion
    }
}
