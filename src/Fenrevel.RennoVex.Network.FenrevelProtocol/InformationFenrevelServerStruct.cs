/*
 * Describes a server machine with four text fields: computer name, address list, alternate cloud
 * hostname and version. To writes the strings under indices 0 to 3, and From reads them back by
 * the same indices into the backing fields. All four start as empty strings, so a fresh instance
 * writes four empty values rather than nulls.
 */
using Fenrevel.RennoVex.Protocols.Runtime;
using System;

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
    /// <summary>
    /// InformationFenrevelServerStruct
    /// 
    /// </summary>
    public class InformationFenrevelServerStruct : Message
    {
        /// <summary>
        /// InformationStruct.CreateData maps MessageType 30 to this class and exposes it as
        /// FenrevelServer.
        /// </summary>
        public const ushort MessageEnum = 30;
        public const uint ProtocolVersion = 20;

        private string _ComputerName;
        public string ComputerName
        {
            get => _ComputerName;
            set => _ComputerName = value;
        }

        /// <summary>
        /// The whole list is one string; this class does no splitting or parsing of it.
        /// </summary>
        private string _IPAddressList;
        public string IPAddressList
        {
            get => _IPAddressList;
            set => _IPAddressList = value;
        }

        private string _CloudAlternateHostname;
        public string CloudAlternateHostname
        {
            get => _CloudAlternateHostname;
            set => _CloudAlternateHostname = value;
        }

        private string _Version;
        public string Version
        {
            get => _Version;
            set => _Version = value;
        }

        public InformationFenrevelServerStruct(ProtocolBuffer buffer) : base(buffer)
        {
            /* Members */
            _ComputerName = string.Empty;
            _IPAddressList = string.Empty;
            _CloudAlternateHostname = string.Empty;
            _Version = string.Empty;
        }

        /// <summary>
        /// Writes each string even when it is empty; unlike InformationStruct's Name, none of these
        /// fields is skipped.
        /// </summary>
        public override void To(ref bool success)
        {
            if (this != null)
            {
                Writer.PutValue(ref success, 0, ComputerName);
                Writer.PutValue(ref success, 1, IPAddressList);
                Writer.PutValue(ref success, 2, CloudAlternateHostname);
                Writer.PutValue(ref success, 3, Version);
            }
            else
            {
                success = false;
            }
        }

        /// <summary>
        /// Every index is read with the flag false and an empty-string fallback.
        /// </summary>
        public override void From(ref bool success)
        {
            if (this != null)
            {
                Reader.GetValue(ref success, 0, ref _ComputerName, false, "");
                Reader.GetValue(ref success, 1, ref _IPAddressList, false, "");
                Reader.GetValue(ref success, 2, ref _CloudAlternateHostname, false, "");
                Reader.GetValue(ref success, 3, ref _Version, false, "");
            }
            else
            {
                success = false;
            }
        }
    }
}
