/*
 * Defines the messages of a cloud connector protocol as Message subclasses. Each class holds typed
 * fields and serializes them by fixed field index: To writes them through the inherited Writer and
 * From reads them back through Reader, both on a shared ProtocolBuffer. Three container classes
 * (RegistrationStruct, SignalCurrentStatusStruct, InformationStruct) write a MessageType code,
 * then a tag, then one nested message. On read, CreateData picks that nested message by matching
 * the code against the nested classes' MessageEnum constants. List-bearing classes write an
 * element count tag followed by each element, and rebuild their arrays from that count on read.
 * Every Put and Get call receives the same success flag by reference, so one flag reports the
 * whole message.
 */
using System;
using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.RennoVex.CloudConnector.CloudProtocol
{
    // MessageAckStruct

    public class MessageAckStruct : Message
    {
        /// <summary>
        /// Container CreateData switches compare their MessageType against these constants. The
        /// values 2 to 22 used in this file are all distinct, and any new message needs a code not
        /// already taken.
        /// </summary>
        public const ushort MessageEnum = 2;
        public const uint ProtocolVersion = 4;

        public MessageAckStruct(ProtocolBuffer buffer) : base(buffer)
        {
        }

        /// <summary>
        /// With no fields, To and From write and read nothing. The only step is the null check,
        /// which leaves success as the caller passed it.
        /// </summary>
        public override void To(ref Boolean success)
        {
            if (this is null) success = false;
        }

        public override void From(ref Boolean success)
        {
            if (this is null) success = false;
        }
    }

    // HeartbeatStruct

    public class HeartbeatStruct : Message
    {
        public const ushort MessageEnum = 3;
        public const uint ProtocolVersion = 4;

        private String _ComputerName;

        public String ComputerName
        {
            get { return _ComputerName; }
            set { _ComputerName = value; }
        }

        private String _IPAddressList;

        public String IPAddressList
        {
            get { return _IPAddressList; }
            set { _IPAddressList = value; }
        }

        private String _CloudAlternateHostname;

        public String CloudAlternateHostname
        {
            get { return _CloudAlternateHostname; }
            set { _CloudAlternateHostname = value; }
        }

        private String _Version;

        public String Version
        {
            get { return _Version; }
            set { _Version = value; }
        }

        private UInt32 _FeatureLevel;

        public UInt32 FeatureLevel
        {
            get { return _FeatureLevel; }
            set { _FeatureLevel = value; }
        }

        /// <summary>
        /// Strings start as empty strings rather than null and FeatureLevel starts at 0, so To on
        /// an untouched message writes empty values at every index.
        /// </summary>
        public HeartbeatStruct(ProtocolBuffer buffer) : base(buffer)
        {
            _ComputerName         = string.Empty;
            _IPAddressList        = string.Empty;
            _CloudAlternateHostname = string.Empty;
            _Version              = string.Empty;
            _FeatureLevel         = default;
        }

        /// <summary>
        /// Fields go out in index order 0 to 4, and From reads the same indexes with the same
        /// types. A new field needs the next free index in both methods, or the reader and the
        /// writer disagree.
        /// </summary>
        public override void To(ref Boolean success)
        {
            if (this is not null)
            {
                Writer.PutValue(ref success, 0, ComputerName);
                Writer.PutValue(ref success, 1, IPAddressList);
                Writer.PutValue(ref success, 2, CloudAlternateHostname);
                Writer.PutValue(ref success, 3, Version);
                Writer.PutValue(ref success, 4, FeatureLevel);
            }
            else success = false;
        }

        public override void From(ref Boolean success)
        {
            if (this is not null)
            {
                // Each read passes false in the flag position that the conditionally written
                // fields elsewhere in this file pass as true. The last argument is the empty value
                // of the field's own type.
                Reader.GetValue(ref success, 0, ref _ComputerName,         false, "");
                Reader.GetValue(ref success, 1, ref _IPAddressList,        false, "");
                Reader.GetValue(ref success, 2, ref _CloudAlternateHostname, false, "");
                Reader.GetValue(ref success, 3, ref _Version,              false, "");
                Reader.GetValue(ref success, 4, ref _FeatureLevel,         false, (uint)0);
            }
            else success = false;
        }
    }

    // RegistrationRequestStruct

    public class RegistrationRequestStruct : Message
    {
        public const ushort MessageEnum = 5;
        public const uint ProtocolVersion = 4;

        private UInt32 _Type;

        public UInt32 Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        private String _Name;

        public String Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private String _UserName;

        public String UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        private String _Password;

        public String Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        /// <summary>
        /// Type starts at 0 and the three strings start empty, so an unfilled request still writes
        /// four values.
        /// </summary>
        public RegistrationRequestStruct(ProtocolBuffer buffer) : base(buffer)
        {
            _Type     = default;
            _Name     = string.Empty;
            _UserName = string.Empty;
            _Password = string.Empty;
        }

        /// <summary>
        /// Type is written first as a UInt32 at index 0, and From reads index 0 into a UInt32 as
        /// well; changing either type alone would desynchronize the two ends.
        /// </summary>
        public override void To(ref Boolean success)
        {
            if (this is not null)
            {
                Writer.PutValue(ref success, 0, Type);
                Writer.PutValue(ref success, 1, Name);
                Writer.PutValue(ref success, 2, UserName);
                // Password is carried as an ordinary string at index 3, written and read exactly
                // like Name and UserName.
                Writer.PutValue(ref success, 3, Password);
            }
            else success = false;
        }

        public override void From(ref Boolean success)
        {
            if (this is not null)
            {
                Reader.GetValue(ref success, 0, ref _Type,     false, (UInt32)0);
                Reader.GetValue(ref success, 1, ref _Name,     false, "");
                Reader.GetValue(ref success, 2, ref _UserName, false, "");
                Reader.GetValue(ref success, 3, ref _Password, false, "");
            }
            else success = false;
        }
    }

    // RegistrationResponseStruct

    public partial class RegistrationResponseStruct : Message
    {
        public const ushort MessageEnum = 6;
        public const uint ProtocolVersion = 4;

        private UInt32 _Result;

        public UInt32 Result
        {
            get { return _Result; }
            set { _Result = value; }
        }

        private String _Token;

        public String Token
        {
            get { return _Token; }
            set { _Token = value; }
        }

        private String _Host;

        public String Host
        {
            get { return _Host; }
            set { _Host = value; }
        }

        /// <summary>
        /// Result starts at 0 and Token and Host start empty until From or the caller fills them.
        /// </summary>
        public RegistrationResponseStruct(ProtocolBuffer buffer) : base(buffer)
        {
            _Result = default;
            _Token  = string.Empty;
            _Host   = string.Empty;
        }

        /// <summary>
        /// Result, Token and Host occupy indexes 0 to 2, matching the three reads in From.
        /// </summary>
        public override void To(ref Boolean success)
        {
            if (this is not null)
            {
                Writer.PutValue(ref success, 0, Result);
                Writer.PutValue(ref success, 1, Token);
                Writer.PutValue(ref success, 2, Host);
            }
            else success = false;
        }

        public override void From(ref Boolean success)
        {
            if (this is not null)
            {
                Reader.GetValue(ref success, 0, ref _Result, false, (UInt32)0);
                Reader.GetValue(ref success, 1, ref _Token,  false, "");
                Reader.GetValue(ref success, 2, ref _Host,   false, "");
            }
            else success = false;
        }
    }

    // RegistrationStruct

    public partial class RegistrationStruct : Message
    {
        public const ushort MessageEnum = 4;
        public const uint ProtocolVersion = 4;

        private UInt16 _MessageType;

        public UInt16 MessageType
        {
            get { return _MessageType; }
            // Setting MessageType at once calls CreateData, which discards the current sub-message
            // and builds a fresh, empty one for the new code. With an unknown code the sub-message
            // becomes null, and the local success flag that reports it is dropped. Set MessageType
            // before filling Request or Response, because setting it again, even to the same
            // value, replaces their contents.
            set { bool success = true; _MessageType = value; CreateData(ref success); }
        }

        /// <summary>
        /// Holds the single nested message for the current MessageType; Request and Response expose
        /// it with its concrete type.
        /// </summary>
        private Message _subClass;

        public RegistrationRequestStruct Request
        {
            get
            {
                // Compares the exact runtime type, so this returns null when MessageType selected
                // the response or an unknown code.
                return _subClass is not null && _subClass.GetType() == typeof(RegistrationRequestStruct) ? (RegistrationRequestStruct)_subClass : null;
            }
        }

        public RegistrationResponseStruct Response
        {
            get
            {
                return _subClass is not null && _subClass.GetType() == typeof(RegistrationResponseStruct) ? (RegistrationResponseStruct)_subClass : null;
            }
        }

        /// <summary>
        /// Starts with MessageType 0 and no sub-message. Until MessageType is set, To writes only
        /// the code and the tag.
        /// </summary>
        public RegistrationStruct(ProtocolBuffer buffer) : base(buffer)
        {
            _MessageType = default;
            _subClass    = null;
        }

        /// <summary>
        /// Example: MessageType 5 builds a RegistrationRequestStruct and 6 builds a
        /// RegistrationResponseStruct, both on this container's Buffer. Any other value, including
        /// the default 0, clears success and returns null.
        /// </summary>
        public override Message CreateData(ref Boolean success)
        {
            // Clearing first means an unknown code never leaves an older sub-message in place.
            _subClass = null;
            switch (MessageType)
            {
                case RegistrationRequestStruct.MessageEnum:
                    return _subClass = new RegistrationRequestStruct(Buffer);
                case RegistrationResponseStruct.MessageEnum:
                    return _subClass = new RegistrationResponseStruct(Buffer);
                default:
                    success = false;
                    return null;
            }
        }

        /// <summary>
        /// Writes MessageType at index 0, then a tag at index 1 with -1 where list writers pass an
        /// element count, then the nested message's own fields. When there is no sub-message,
        /// nothing follows the tag and this step leaves success as it is.
        /// </summary>
        public override void To(ref Boolean success)
        {
            if (this is not null)
            {
                Writer.PutValue(ref success, 0, MessageType);
                Writer.PutTag(ref success, 1, true, -1);
                _subClass?.To(ref success);
            }
            else success = false;
        }

        public override void From(ref Boolean success)
        {
            if (this is not null)
            {
                // The code must be read before CreateData runs, because CreateData switches on
                // MessageType. For an unknown code, success is cleared and the nested body is not
                // read.
                Reader.GetValue(ref success, 0, ref _MessageType, false, (ushort)0);
                Reader.GetTag(ref success, 1, true, false);
                if (CreateData(ref success) is not null)
                    _subClass.From(ref success);
            }
            else success = false;
        }
    }

    // PanelDefinitionsDataStruct

    public class PanelDefinitionsDataStruct : Message
    {
        public const ushort MessageEnum = 8;
        public const uint ProtocolVersion = 4;

        private String _Uri;

        public String Uri
        {
            get { return _Uri; }
            set { _Uri = value; }
        }

        /// <summary>
        /// Uri starts empty, so an element created by the parent's DataCreate writes an empty
        /// string until it is filled.
        /// </summary>
        public PanelDefinitionsDataStruct(ProtocolBuffer buffer) : base(buffer)
        {
            _Uri = string.Empty;
        }

        public override void To(ref Boolean success)
        {
            if (this is not null)
            {
                Writer.PutValue(ref success, 0, Uri);
            }
            else success = false;
        }

        public override void From(ref Boolean success)
        {
            if (this is not null)
            {
                Reader.GetValue(ref success, 0, ref _Uri, false, "");
            }
            else success = false;
        }
    }

    // PanelDefinitionsStruct

    public class PanelDefinitionsStruct : Message
    {
        public const ushort MessageEnum = 7;
        public const uint ProtocolVersion = 4;

        /// <summary>
        /// _Data and _DataLen are kept in step by DataCreate. To and From loop over _DataLen rather
        /// than the array's Length.
        /// </summary>
        private PanelDefinitionsDataStruct[] _Data;

        public PanelDefinitionsDataStruct Data(int index)
        {
            if (index < _DataLen)
                return _Data[index];
            return _Data[0];
        }

        /// <summary>
        /// Replaces any existing elements with size new, empty elements on this message's Buffer
        /// and records size as the length. Fill the elements afterwards through Data(i). A size of
        /// 0 gives an empty array.
        /// </summary>
        public void DataCreate(int size, ProtocolBuffer buffer)
        {
            _Data = new PanelDefinitionsDataStruct[size];
            for (int i = 0; i < size; i++)
                _Data[i] = new PanelDefinitionsDataStruct(Buffer);
            _DataLen = size;
        }

        public int DataLength() { return _DataLen; }

        private Int32 _DataLen;

        public PanelDefinitionsStruct(ProtocolBuffer buffer) : base(buffer)
        {
            _Data   = null;
            _DataLen = default;
        }

        public override void To(ref Boolean success)
        {
            if (this is not null)
            {
                // The count goes in the tag at index 0, followed directly by each element. Each
                // element writes its Uri at its own index 0, so two entries produce a tag carrying
                // 2 and then two index-0 strings.
                Writer.PutTag(ref success, 0, true, _DataLen);
                for (int i = 0; i < _DataLen; i++)
                    _Data[i].To(ref success);
            }
            else success = false;
        }

        public override void From(ref Boolean success)
        {
            if (this is not null)
            {
                // The count read here sizes a new array through DataCreate, discarding any
                // elements set before From. A count of 0 yields an empty array and no element
                // reads.
                Reader.GetTag(ref success, 0, true, ref _DataLen, 65535, false);
                DataCreate(_DataLen, Buffer);
                for (int i = 0; i < _DataLen; i++)
                    _Data[i].From(ref success);
            }
            else success = false;
        }
    }

    // SignalStruct

    public class SignalStruct : Message
    {
        public const ushort MessageEnum = 9;
        public const uint ProtocolVersion = 4;

        private UInt32 _ObjectType;

        public UInt32 ObjectType
        {
            get { return _ObjectType; }
            set { _ObjectType = value; }
        }

        private String _ObjectName;

        public String ObjectName
        {
            get { return _ObjectName; }
            set { _ObjectName = value; }
        }

        private UInt32 _SignalType;

        public UInt32 SignalType
        {
            get { return _SignalType; }
            set { _SignalType = value; }
        }

        private String _SignalId;

        public String SignalId
        {
            get { return _SignalId; }
            set { _SignalId = value; }
        }

        private String _SignalName;

        public String SignalName
        {
            get { return _SignalName; }
            set { _SignalName = value; }
        }

        private DateTime _SignalTime;

        public DateTime SignalTime
        {
            get { return _SignalTime; }
            set { _SignalTime = value; }
        }

        private Byte _OffNormal;

        public byte OffNormal
        {
            get { return _OffNormal; }
            set { _OffNormal = value; }
        }

        private Byte _PanelAck;

        public byte PanelAck
        {
            get { return _PanelAck; }
            set { _PanelAck = value; }
        }

        private Byte _InWalkTest;

        public byte InWalkTest
        {
            get { return _InWalkTest; }
            set { _InWalkTest = value; }
        }

        public SignalStruct(ProtocolBuffer buffer) : base(buffer)
        {
            _ObjectType = default;
            _ObjectName = string.Empty;
            _SignalType = default;
            _SignalId = string.Empty;
            _SignalName = string.Empty;
            // DateTime.FromBinary(0) is the zero-tick DateTime (equal to DateTime.MinValue) with
            // unspecified kind, so an unset SignalTime is written as that value.
            _SignalTime = DateTime.FromBinary(0L);
            _OffNormal  = default;
            _PanelAck   = default;
            _InWalkTest = default;
        }

        /// <summary>
        /// Indexes 0 to 7 are always written, in declaration order; only index 8 depends on the
        /// data.
        /// </summary>
        public override void To(ref Boolean success)
        {
            if (this is not null)
            {
                Writer.PutValue(ref success, 0, ObjectType);
                Writer.PutValue(ref success, 1, ObjectName);
                Writer.PutValue(ref success, 2, SignalType);
                Writer.PutValue(ref success, 3, SignalId);
                Writer.PutValue(ref success, 4, SignalName);
                Writer.PutValue(ref success, 5, SignalTime);
                Writer.PutValue(ref success, 6, OffNormal);
                Writer.PutValue(ref success, 7, PanelAck);
                // InWalkTest is written only when nonzero, so a zero value leaves index 8 out of
                // the stream. From reads index 8 with the flag set to true, unlike the
                // always-written fields, and passes 0 as its value.
                if (InWalkTest != 0)
                    Writer.PutValue(ref success, 8, InWalkTest);
            }
            else success = false;
        }

        public override void From(ref Boolean success)
        {
            if (this is not null)
            {
                Reader.GetValue(ref success, 0, ref _ObjectType, false, (UInt32)0);
                Reader.GetValue(ref success, 1, ref _ObjectName, false, "");
                Reader.GetValue(ref success, 2, ref _SignalType, false, (UInt32)0);
                Reader.GetValue(ref success, 3, ref _SignalId,   false, "");
                Reader.GetValue(ref success, 4, ref _SignalName, false, "");
                Reader.GetValue(ref success, 5, ref _SignalTime, false, DateTime.Now);
                Reader.GetValue(ref success, 6, ref _OffNormal,  false, (Byte)0);
                Reader.GetValue(ref success, 7, ref _PanelAck,   false, (Byte)0);
                Reader.GetValue(ref success, 8, ref _InWalkTest, true,  (Byte)0);
            }
            else success = false;
        }
    }

    // SignalSetNormalStruct

    public class SignalSetNormalStruct : Message
    {
        public const ushort MessageEnum = 10;
        public const uint ProtocolVersion = 4;

        private UInt16 _Scope;

        public enum SignalSetNormalScopeEnum
        {
            SSNS_NORMAL  = 0,
            SSNS_CASCADE = 1
        };

        public SignalSetNormalScopeEnum Scope
        { 
            // _Scope is a ushort cast to and from the enum, so a stream value outside 0 and 1 does
            // not fail. A read value of 2, for example, becomes (SignalSetNormalScopeEnum)2.
            get { return (SignalSetNormalScopeEnum)_Scope; }
            set { _Scope = (ushort)value; }
        }

        public SignalSetNormalStruct(ProtocolBuffer buffer) : base(buffer)
        {
            _Scope = default;
        }

        public override void To(ref Boolean success)
        {
            if (this is not null)
            {
                // Casting to ushort writes the same 16-bit type that From reads into _Scope.
                Writer.PutValue(ref success, 0, (ushort)Scope);
            }
            else success = false;
        }

        public override void From(ref Boolean success)
        {
            if (this is not null)
            {
                Reader.GetValue(ref success, 0, ref _Scope, false, (ushort)0);
            }
            else success = false;
        }
    }

    // SignalClearStruct

    public class SignalClearStruct : Message
    {
        public const ushort MessageEnum = 11;
        public const uint ProtocolVersion = 4;

        private UInt16 _Scope;

        public enum SignalClearScopeEnum
        {
            SCS_NORMAL  = 0,
            SCS_CASCADE = 1
        };

        public SignalClearScopeEnum Scope
        { 
            // The same ushort-to-enum cast as in SignalSetNormalStruct applies, so a read value
            // outside 0 and 1 is kept as an undefined enum value.
            get { return (SignalClearScopeEnum)_Scope; }
            set { _Scope = (ushort)value; }
        }

        private UInt32 _SignalType;

        public UInt32 SignalType
        {
            get { return _SignalType; }
            set { _SignalType = value; }
        }

        private String _SignalId;

        public String SignalId
        {
            get { return _SignalId; }
            set { _SignalId = value; }
        }

        public SignalClearStruct(ProtocolBuffer buffer) : base(buffer)
        {
            _Scope      = default;
            _SignalType = default;
            _SignalId   = string.Empty;
        }

        /// <summary>
        /// Scope goes out as a ushort at index 0, followed by SignalType and SignalId at 1 and 2.
        /// From reads them in that order with matching types.
        /// </summary>
        public override void To(ref Boolean success)
        {
            if (this is not null)
            {
                Writer.PutValue(ref success, 0, (ushort)Scope);
                Writer.PutValue(ref success, 1, SignalType);
                Writer.PutValue(ref success, 2, SignalId);
            }
            else success = false;
        }

        public override void From(ref Boolean success)
        {
            if (this is not null)
            {
                Reader.GetValue(ref success, 0, ref _Scope,      false, (ushort)0);
                Reader.GetValue(ref success, 1, ref _SignalType, false, (UInt32)0);
                Reader.GetValue(ref success, 2, ref _SignalId,   false, "");
            }
            else success = false;
        }
    }

    // SignalCurrentStatusRequestStruct

    public class SignalCurrentStatusRequestStruct : Message
    {
        public const ushort MessageEnum = 13;
        public const uint ProtocolVersion = 4;

        public SignalCurrentStatusRequestStruct(ProtocolBuffer buffer) : base(buffer)
        {
        }

        /// <summary>
        /// Like the other fieldless messages, this one writes and reads nothing; the enclosing
        /// SignalCurrentStatusStruct's MessageType alone says it is a request.
        /// </summary>
        public override void To(ref Boolean success)
        {
            if (this is null) success = false;
        }

        public override void From(ref Boolean success)
        {
            if (this is null) success = false;
        }
    }

    // SignalCurrentStatusStartStruct

    public class SignalCurrentStatusStartStruct : Message
    {
        public const ushort MessageEnum = 14;
        public const uint ProtocolVersion = 4;

        private UInt16 _Scope;

        public enum SignalCurrentStatusStartScopeEnum
        {
            SCSSS_NORMAL  = 0,
            SCSSS_CASCADE = 1
        };

        public SignalCurrentStatusStartScopeEnum Scope
        { 
            // _Scope is stored as a ushort, and casting to the enum keeps unknown stream values
            // rather than rejecting them.
            get { return (SignalCurrentStatusStartScopeEnum)_Scope; }
            set { _Scope = (ushort)value; }
        }

        public SignalCurrentStatusStartStruct(ProtocolBuffer buffer) : base(buffer)
        {
            _Scope = default;
        }

        public override void To(ref Boolean success)
        {
            if (this is not null)
            {
                Writer.PutValue(ref success, 0, (ushort)Scope);
            }
            else success = false;
        }

        public override void From(ref Boolean success)
        {
            if (this is not null)
            {
                Reader.GetValue(ref success, 0, ref _Scope, false, (ushort)0);
            }
            else success = false;
        }
    }

    // SignalCurrentStatusEndStruct

    public class SignalCurrentStatusEndStruct : Message
    {
        public const ushort MessageEnum = 15;
        public const uint ProtocolVersion = 4;

        public SignalCurrentStatusEndStruct(ProtocolBuffer buffer) : base(buffer)
        {
        }

        /// <summary>
        /// Fieldless, like the request: only the enclosing MessageType 15 marks the end, and To and
        /// From move no data.
        /// </summary>
        public override void To(ref Boolean success)
        {
            if (this is null) success = false;
        }

        public override void From(ref Boolean success)
        {
            if (this is null) success = false;
        }
    }

    // SignalCurrentStatusStruct

    public partial class SignalCurrentStatusStruct : Message
    {
        public const ushort MessageEnum = 12;
        public const uint ProtocolVersion = 4;

        private UInt16 _MessageType;

        public UInt16 MessageType
        {
            get { return _MessageType; }
            // As in RegistrationStruct, setting MessageType rebuilds the sub-message through
            // CreateData and drops the success result. Set it first, and only once, before filling
            // Start.
            set { bool success = true; _MessageType = value; CreateData(ref success); }
        }

        /// <summary>
        /// Holds the nested request, start or end message. Request, Start and End each return it
        /// only when its exact runtime type matches.
        /// </summary>
        private Message _subClass;

        public SignalCurrentStatusRequestStruct Request
        {
            get
            {
                return _subClass is not null && _subClass.GetType() == typeof(SignalCurrentStatusRequestStruct) ? (SignalCurrentStatusRequestStruct)_subClass : null;
            }
        }

        public SignalCurrentStatusStartStruct Start
        {
            get
            {
                return _subClass is not null && _subClass.GetType() == typeof(SignalCurrentStatusStartStruct) ? (SignalCurrentStatusStartStruct)_subClass : null;
            }
        }

        public SignalCurrentStatusEndStruct End
        {
            get
            {
                return _subClass is not null && _subClass.GetType() == typeof(SignalCurrentStatusEndStruct) ? (SignalCurrentStatusEndStruct)_subClass : null;
            }
        }

        public SignalCurrentStatusStruct(ProtocolBuffer buffer) : base(buffer)
        {
            _MessageType = default;
            _subClass    = null;
        }

        /// <summary>
        /// Example: 13 builds a request, 14 a start and 15 an end message. Any other code,
        /// including 0 and this container's own 12, clears success and returns null.
        /// </summary>
        public override Message CreateData(ref Boolean success)
        {
            _subClass = null;
            switch (MessageType)
            {
                case SignalCurrentStatusRequestStruct.MessageEnum:
                    return _subClass = new SignalCurrentStatusRequestStruct(Buffer);
                case SignalCurrentStatusStartStruct.MessageEnum:
                    return _subClass = new SignalCurrentStatusStartStruct(Buffer);
                case SignalCurrentStatusEndStruct.MessageEnum:
                    return _subClass = new SignalCurrentStatusEndStruct(Buffer);
                default:
                    success = false;
                    return null;
            }
        }

        /// <summary>
        /// Same layout as the other containers: code at index 0, tag at index 1, then the nested
        /// message's fields. Request and End add nothing after the tag.
        /// </summary>
        public override void To(ref Boolean success)
        {
            if (this is not null)
            {
                Writer.PutValue(ref success, 0, MessageType);
                Writer.PutTag(ref success, 1, true, -1);
                _subClass?.To(ref success);
            }
            else success = false;
        }

        public override void From(ref Boolean success)
        {
            if (this is not null)
            {
                // MessageType must be read before CreateData so the switch sees the incoming code.
                // For an unknown code, success is cleared and no nested body is read.
                Reader.GetValue(ref success, 0, ref _MessageType, false, (ushort)0);
                Reader.GetTag(ref success, 1, true, false);
                if (CreateData(ref success) is not null)
                    _subClass.From(ref success);
            }
            else success = false;
        }
    }

    // InformationRequestStruct

    public class InformationRequestStruct : Message
    {
        public const ushort MessageEnum = 17;
        public const uint ProtocolVersion = 4;

        /// <summary>
        /// IncludeChildren is a byte rather than a bool and is carried as a byte at index 0.
        /// </summary>
        private Byte _IncludeChildren;

        public byte IncludeChildren
        {
            get { return _IncludeChildren; }
            set { _IncludeChildren = value; }
        }

        public InformationRequestStruct(ProtocolBuffer buffer) : base(buffer)
        {
            _IncludeChildren = default;
        }

        public override void To(ref Boolean success)
        {
            if (this is not null)
            {
                Writer.PutValue(ref success, 0, IncludeChildren);
            }
            else success = false;
        }

        public override void From(ref Boolean success)
        {
            if (this is not null)
            {
                Reader.GetValue(ref success, 0, ref _IncludeChildren, false, (Byte)0);
            }
            else success = false;
        }
    }

    // InformationResponsePropertyDataStruct

    public class InformationResponsePropertyDataStruct : Message
    {
        public const ushort MessageEnum = 20;
        public const uint ProtocolVersion = 4;

        private String _Key;

        public String Key
        {
            get { return _Key; }
            set { _Key = value; }
        }

        private String _Name;

        public String Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        private String _Data;

        public String Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        /// <summary>
        /// All three strings start empty; these entries are created in bulk by PropertyDataCreate
        /// on the parent.
        /// </summary>
        public InformationResponsePropertyDataStruct(ProtocolBuffer buffer) : base(buffer)
        {
            _Key  = string.Empty;
            _Name = string.Empty;
            _Data = string.Empty;
        }

        /// <summary>
        /// Key, Name and Data take indexes 0 to 2 within each entry. These indexes restart for
        /// every entry in the parent's list.
        /// </summary>
        public override void To(ref Boolean success)
        {
            if (this is not null)
            {
                Writer.PutValue(ref success, 0, Key);
                Writer.PutValue(ref success, 1, Name);
                Writer.PutValue(ref success, 2, Data);
            }
            else success = false;
        }

        public override void From(ref Boolean success)
        {
            if (this is not null)
            {
                Reader.GetValue(ref success, 0, ref _Key,  false, "");
                Reader.GetValue(ref success, 1, ref _Name, false, "");
                Reader.GetValue(ref success, 2, ref _Data, false, "");
            }
            else success = false;
        }
    }

    // InformationResponseDataStruct

    public class InformationResponseDataStruct : Message
    {
        public const ushort MessageEnum = 19;
        public const uint ProtocolVersion = 4;

        private String _ChildUri;

        public String ChildUri
        {
            get { return _ChildUri; }
            set { _ChildUri = value; }
        }

        private UInt32 _Type;

        public UInt32 Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        private String _Name;

        public String Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// _PropertyData and _PropertyDataLen are set together by PropertyDataCreate; To and From
        /// loop over _PropertyDataLen.
        /// </summary>
        private InformationResponsePropertyDataStruct[] _PropertyData;

        public InformationResponsePropertyDataStruct PropertyData(int index)
        {
            if (index < _PropertyDataLen)
                return _PropertyData[index];
            return _PropertyData[0];
        }

        /// <summary>
        /// Replaces any existing entries with size new, empty ones on this message's Buffer. Fill
        /// them afterwards through PropertyData(i).
        /// </summary>
        public void PropertyDataCreate(int size, ProtocolBuffer buffer)
        {
            _PropertyData = new InformationResponsePropertyDataStruct[size];
            for (int i = 0; i < size; i++)
                _PropertyData[i] = new InformationResponsePropertyDataStruct(Buffer);
            _PropertyDataLen = size;
        }

        public int PropertyDataLength() { return _PropertyDataLen; }

        private Int32 _PropertyDataLen;

        public InformationResponseDataStruct(ProtocolBuffer buffer) : base(buffer)
        {
            _ChildUri     = string.Empty;
            _Type         = default;
            _Name         = string.Empty;
            _PropertyData = null;
            _PropertyDataLen = default;
        }

        public override void To(ref Boolean success)
        {
            if (this is not null)
            {
                Writer.PutValue(ref success, 0, ChildUri);
                Writer.PutValue(ref success, 1, Type);
                // Name at index 2 is written only when it differs from the empty string, and From
                // reads it with the flag true and string.Empty as its value. The property count
                // tag still follows at index 3 either way.
                if (_Name != string.Empty)
                    Writer.PutValue(ref success, 2, Name);
                Writer.PutTag(ref success, 3, true, _PropertyDataLen);
                // For one element with a name and one property, the stream holds ChildUri, Type,
                // Name, a tag carrying 1, then that property's Key, Name and Data.
                for (int i = 0; i < _PropertyDataLen; i++)
                    _PropertyData[i].To(ref success);
            }
            else success = false;
        }

        public override void From(ref Boolean success)
        {
            if (this is not null)
            {
                Reader.GetValue(ref success, 0, ref _ChildUri, false, "");
                Reader.GetValue(ref success, 1, ref _Type,     false, (UInt32)0);
                Reader.GetValue(ref success, 2, ref _Name,     true,  string.Empty);
                // The count read at index 3 sizes the property array through PropertyDataCreate,
                // replacing earlier entries. A count of 0 leaves the array empty.
                Reader.GetTag(ref success, 3, true, ref _PropertyDataLen, 1000, false);
                PropertyDataCreate(_PropertyDataLen, Buffer);
                for (int i = 0; i < _PropertyDataLen; i++)
                    _PropertyData[i].From(ref success);
            }
            else success = false;
        }
    }

    // InformationResponseStruct

    public class InformationResponseStruct : Message
    {
        public const ushort MessageEnum = 18;
        public const uint ProtocolVersion = 4;

        /// <summary>
        /// Each element carries its own property list, so this array is the outer level of a
        /// two-level list.
        /// </summary>
        private InformationResponseDataStruct[] _Data;

        public InformationResponseDataStruct Data(int index)
        {
            if (index < _DataLen)
                return _Data[index];
            return _Data[0];
        }

        /// <summary>
        /// Replaces all elements with size new, empty InformationResponseDataStruct instances on
        /// this message's Buffer and sets the length used by To and From.
        /// </summary>
        public void DataCreate(int size, ProtocolBuffer buffer)
        {
            _Data = new InformationResponseDataStruct[size];
            for (int i = 0; i < size; i++)
                _Data[i] = new InformationResponseDataStruct(Buffer);
            _DataLen = size;
        }

        public int DataLength() { return _DataLen; }

        private Int32 _DataLen;

        public InformationResponseStruct(ProtocolBuffer buffer) : base(buffer)
        {
            _Data   = null;
            _DataLen = default;
        }

        public override void To(ref Boolean success)
        {
            if (this is not null)
            {
                // The stream nests: this count tag, then for each element its fields and its own
                // count tag and property entries, one element after another.
                Writer.PutTag(ref success, 0, true, _DataLen);
                for (int i = 0; i < _DataLen; i++)
                    _Data[i].To(ref success);
            }
            else success = false;
        }

        public override void From(ref Boolean success)
        {
            if (this is not null)
            {
                // The element count sizes a new array through DataCreate. Each element's From then
                // reads its own property count and entries before the next element starts.
                Reader.GetTag(ref success, 0, true, ref _DataLen, 10000, false);
                DataCreate(_DataLen, Buffer);
                for (int i = 0; i < _DataLen; i++)
                    _Data[i].From(ref success);
            }
            else success = false;
        }
    }

    // InformationStruct

    public partial class InformationStruct : Message
    {
        public const ushort MessageEnum = 16;
        public const uint ProtocolVersion = 4;

        private UInt16 _MessageType;

        public UInt16 MessageType
        {
            get { return _MessageType; }
            // Setting MessageType rebuilds the sub-message through CreateData, discarding Request
            // or Response contents already filled, and the success result is dropped.
            set { bool success = true; _MessageType = value; CreateData(ref success); }
        }

        /// <summary>
        /// Holds either the InformationRequestStruct or the InformationResponseStruct. Request and
        /// Response check the exact runtime type before returning it.
        /// </summary>
        private Message _subClass;

        public InformationRequestStruct Request
        {
            get
            {
                return _subClass is not null && _subClass.GetType() == typeof(InformationRequestStruct) ? (InformationRequestStruct)_subClass : null;
            }
        }

        public InformationResponseStruct Response
        {
            get
            {
                return _subClass is not null && _subClass.GetType() == typeof(InformationResponseStruct) ? (InformationResponseStruct)_subClass : null;
            }
        }

        public InformationStruct(ProtocolBuffer buffer) : base(buffer)
        {
            _MessageType = default;
            _subClass    = null;
        }

        /// <summary>
        /// Example: 17 builds an InformationRequestStruct and 18 an InformationResponseStruct. Any
        /// other code, including 0, clears success and returns null.
        /// </summary>
        public override Message CreateData(ref Boolean success)
        {
            _subClass = null;
            switch (MessageType)
            {
                case InformationRequestStruct.MessageEnum:
                    return _subClass = new InformationRequestStruct(Buffer);
                case InformationResponseStruct.MessageEnum:
                    return _subClass = new InformationResponseStruct(Buffer);
                default:
                    success = false;
                    return null;
            }
        }

        /// <summary>
        /// Writes the code at index 0 and the tag at index 1, then the nested request or response.
        /// A response brings in its whole nested list structure after the tag.
        /// </summary>
        public override void To(ref Boolean success)
        {
            if (this is not null)
            {
                Writer.PutValue(ref success, 0, MessageType);
                Writer.PutTag(ref success, 1, true, -1);
                _subClass?.To(ref success);
            }
            else success = false;
        }

        public override void From(ref Boolean success)
        {
            if (this is not null)
            {
                // The code is read first so that CreateData builds the matching nested type before
                // its body is read.
                Reader.GetValue(ref success, 0, ref _MessageType, false, (ushort)0);
                Reader.GetTag(ref success, 1, true, false);
                if (CreateData(ref success) is not null)
                    _subClass.From(ref success);
            }
            else success = false;
        }
    }

    // CommandResponseStruct

    public class CommandResponseStruct : Message
    {
        public const ushort MessageEnum = 22;
        public const uint ProtocolVersion = 4;

        /// <summary>
        /// This Success byte is message data at index 0; it is separate from the ref success flag
        /// passed through To and From.
        /// </summary>
        private Byte _Success;

        public byte Success
        {
            get { return _Success; }
            set { _Success = value; }
        }

        public CommandResponseStruct(ProtocolBuffer buffer) : base(buffer)
        {
            _Success = default;
        }

        public override void To(ref Boolean success)
        {
            if (this is not null)
            {
                // Written as a byte at index 0 and read back into _Success with the same type in
                // From.
                Writer.PutValue(ref success, 0, Success);
            }
            else success = false;
        }

        public override void From(ref Boolean success)
        {
            if (this is not null)
            {
                Reader.GetValue(ref success, 0, ref _Success, false, (Byte)0);
            }
            else success = false;
        }
    }
}
