/*
 * Carries a route, a name, an IP address string and a SIP port as the payload that
 * InformationStruct.CreateData builds for MessageType 29. To writes the four properties under
 * indices 0 to 3, and From reads them back in that order into the backing fields.
 */
using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <summary>
    /// InformationAudioStruct
    /// 
    /// </summary>
    public class InformationAudioStruct : Message
    {
        public const ushort MessageEnum = 29;
        public const uint ProtocolVersion = 20;

        private string _Route;
        public string Route
        {
            get => _Route;
            set => _Route = value;
        }

        private string _Name;
        public string Name
        {
            get => _Name;
            set => _Name = value;
        }

        /// <summary>
        /// Kept as text; nothing in this class parses or validates the address.
        /// </summary>
        private string _IPAddress;
        public string IPAddress
        {
            get => _IPAddress;
            set => _IPAddress = value;
        }

        /// <summary>
        /// Held as a signed int with no range check in this class, so whatever int is set is what
        /// To writes.
        /// </summary>
        private int _SIPPort;
        public int SIPPort
        {
            get => _SIPPort;
            set => _SIPPort = value;
        }

        public InformationAudioStruct(ProtocolBuffer buffer) : base(buffer)
        {
            /* Members */
            _Route = string.Empty;
            _Name = string.Empty;
            _IPAddress = string.Empty;
            _SIPPort = 0;
        }

        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, Route);
                Writer.PutValue(ref success, 1, Name);
                Writer.PutValue(ref success, 2, IPAddress);
                Writer.PutValue(ref success, 3, SIPPort);
            }
            else
            {
                success = false;
            }
        }

        /// <summary>
        /// The index order must match To. The final read uses an int fallback of 0 for the port.
        /// </summary>
        public override void From(ref bool success)
        {
            if (this != null)
            {
                Reader.GetValue(ref success, 0, ref _Route, false, "");
                Reader.GetValue(ref success, 1, ref _Name, false, "");
                Reader.GetValue(ref success, 2, ref _IPAddress, false, "");
                Reader.GetValue(ref success, 3, ref _SIPPort, false, 0);
            }
            else
            {
                success = false;
            }
        }
    }
}
