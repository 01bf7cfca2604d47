/*
 * Holds the message classes for command and blob traffic, each of which writes its fields to a
 * shared ProtocolBuffer through Writer in To and reads them back through Reader in From, passing
 * one success flag through every call. CommandStruct and BlobStruct are containers: they write a
 * type code as field 0 and a tag as field 1, then hand the rest to a sub-message that CreateData
 * builds from that code. On reading, the code comes first, CreateData then picks the sub-message
 * class, and that sub-message reads its own fields. Sub-messages are built with the container's
 * Buffer, so every part of one message uses the same buffer.
 */
using System;
using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.RennoVex.CloudConnector.CloudProtocol
{
	/// <summary>
	/// Carries no fields, so To and From move no data. When it sits inside CommandStruct, only the
	/// container's type code 23 marks which command was sent.
	/// </summary>
	public class CommandSilenceStruct : Message
	{
		/// <summary>
		/// Each class in this file has its own MessageEnum, and each one declares ProtocolVersion
		/// 4u.
		/// </summary>
		public const ushort MessageEnum = 23;
		public const uint ProtocolVersion = 4u;

		public CommandSilenceStruct(ProtocolBuffer buffer)
		: base(buffer)
		{

		}

		/// <summary>
		/// There is nothing to write, so success is left as the caller set it.
		/// </summary>
		public override void To(ref bool success)
		{
			if (this == null) {
				success = false;
			}
			else
			{
			}
		}

		public override void From(ref bool success)
		{
			if (this == null) {
				success = false;
			}
			else
			{
			}
		}
	}


	public class CommandResetStruct : Message
	{
		public const ushort MessageEnum = 24;
		public const uint ProtocolVersion = 4u;

		public CommandResetStruct(ProtocolBuffer buffer)
		: base(buffer)
		{

		}

		public override void To(ref bool success)
		{
			if (this == null) {
				success = false;
			}
			else
			{
			}
		}

		public override void From(ref bool success)
		{
			if (this == null) {
				success = false;
			}
			else
			{
			}
		}
	}


	/// <summary>
	/// Like Silence and Reset, it has no payload. Its type code is 25.
	/// </summary>
	public class CommandDrillStruct : Message
	{
		public const ushort MessageEnum = 25;
		public const uint ProtocolVersion = 4u;

		public CommandDrillStruct(ProtocolBuffer buffer)
		: base(buffer)
		{

		}

		public override void To(ref bool success)
		{
			if (this == null) {
				success = false;
			}
			else
			{
			}
		}

		public override void From(ref bool success)
		{
			if (this == null) {
				success = false;
			}
			else
			{
			}
		}
	}


	/// <summary>
	/// Two byte fields, written as field numbers 0 and 1. Both default to 0 until set.
	/// </summary>
	public class CommandDisableStruct : Message
	{
		public const ushort MessageEnum = 26;
		public const uint ProtocolVersion = 4u;
		byte _OffNormal;
		byte _ZoneSelector;

		public byte OffNormal
		{
			get { return _OffNormal; }
			set
			{
				_OffNormal = value;
			}
		}

		public byte ZoneSelector
		{
			get { return _ZoneSelector; }
			set
			{
				_ZoneSelector = value;
			}
		}

		public CommandDisableStruct(ProtocolBuffer buffer)
		: base(buffer)
		{
			_OffNormal = 0;
			_ZoneSelector = 0;
		}

		/// <summary>
		/// Field numbers 0 and 1 must match the numbers that From uses. Renumbering one side only
		/// would make each side pair values with the wrong field.
		/// </summary>
		public override void To(ref bool success)
		{
			if (this != null) {
				Writer.PutValue(ref success, 0, OffNormal);
				Writer.PutValue(ref success, 1, ZoneSelector);
			}
			else
			{
				success = false;
			}
		}

		/// <summary>
		/// Reads straight into the backing fields, in the same field order that To writes them.
		/// </summary>
		public override void From(ref bool success)
		{
			if (this != null) {
				Reader.GetValue(ref success, 0, ref _OffNormal, false, 0);
				Reader.GetValue(ref success, 1, ref _ZoneSelector, false, 0);
			}
			else
			{
				success = false;
			}
		}
	}


	/// <summary>
	/// Has a single byte field at number 0, with the same layout as the first field of
	/// CommandDisableStruct.
	/// </summary>
	public class CommandActivateStruct : Message
	{
		public const ushort MessageEnum = 27;
		public const uint ProtocolVersion = 4u;
		byte _OffNormal;

		public byte OffNormal
		{
			get { return _OffNormal; }
			set
			{
				_OffNormal = value;
			}
		}

		public CommandActivateStruct(ProtocolBuffer buffer)
		: base(buffer)
		{
			_OffNormal = 0;
		}

		public override void To(ref bool success)
		{
			if (this != null) {
				Writer.PutValue(ref success, 0, OffNormal);
			}
			else
			{
				success = false;
			}
		}

		public override void From(ref bool success)
		{
			if (this != null) {
				Reader.GetValue(ref success, 0, ref _OffNormal, false, 0);
			}
			else
			{
				success = false;
			}
		}
	}


	/// <summary>
	/// Pairs a numeric SignalType (field 0) with a string SignalId (field 1).
	/// </summary>
	public class CommandAckStruct : Message
	{
		public const ushort MessageEnum = 28;
		public const uint ProtocolVersion = 4u;
		uint _SignalType;
		string _SignalId;

		public uint SignalType
		{
			get { return _SignalType; }
			set
			{
				_SignalType = value;
			}
		}

		public string SignalId
		{
			get { return _SignalId; }
			set
			{
				_SignalId = value;
			}
		}

		public CommandAckStruct(ProtocolBuffer buffer)
		: base(buffer)
		{
			_SignalType = 0;
			_SignalId = String.Empty;
		}

		public override void To(ref bool success)
		{
			if (this != null) {
				Writer.PutValue(ref success, 0, SignalType);
				Writer.PutValue(ref success, 1, SignalId);
			}
			else
			{
				success = false;
			}
		}

		/// <summary>
		/// The "" passed for SignalId matches the String.Empty that the constructor sets, so an ack
		/// that has just been built and one whose string was read as empty hold the same value.
		/// </summary>
		public override void From(ref bool success)
		{
			if (this != null) {
				Reader.GetValue(ref success, 0, ref _SignalType, false, 0);
				Reader.GetValue(ref success, 1, ref _SignalId, false, "");
			}
			else
			{
				success = false;
			}
		}
	}


	/// <summary>
	/// Type code 29 and no fields. It is the last case that CommandStruct.CreateData handles.
	/// </summary>
	public class CommandBroadcastInformation : Message
	{
		public const ushort MessageEnum = 29;
		public const uint ProtocolVersion = 4u;

		public CommandBroadcastInformation(ProtocolBuffer buffer)
		: base(buffer)
		{

		}

		public override void To(ref bool success)
		{
			if (this == null) {
				success = false;
			}
			else
			{
			}
		}

		public override void From(ref bool success)
		{
			if (this == null) {
				success = false;
			}
			else
			{
			}
		}
	}


	public partial class CommandStruct : Message
	{
		/// <summary>
		/// Container for command sub-messages. Its own code is 21, and the sub-message codes it
		/// accepts run from 22 to 29.
		/// </summary>
		public const ushort MessageEnum = 21;
		public const uint ProtocolVersion = 4u;
		ushort _MessageType;
		/// <summary>
		/// Holds the sub-message for the current MessageType, or null if the type is unknown or was
		/// never set. The typed accessors below read only this field.
		/// </summary>
		Message _subClass;

		/// <summary>
		/// Setting the type at once rebuilds the sub-message, so any values already filled into the
		/// old one are lost. Setting the same value twice also gives a fresh, default-valued
		/// sub-message. The local success flag is thrown away, so an unknown type fails silently
		/// here.
		/// </summary>
		public ushort MessageType
		{
			get { return _MessageType; }
			set
			{
				_MessageType = value;
				bool success = true;
				CreateData(ref success);
			}
		}

		/// <summary>
		/// Each accessor returns the sub-message only when it is of that class, and null otherwise.
		/// For example, after MessageType = 26, Disable returns a CommandDisableStruct while
		/// Response, Ack and the others return null.
		/// </summary>
		public CommandResponseStruct Response
		{
			get
			{
				return _subClass is CommandResponseStruct ? (CommandResponseStruct)_subClass : null;
			}
		}

		public CommandSilenceStruct Silence
		{
			get
			{
				return _subClass is CommandSilenceStruct ? (CommandSilenceStruct)_subClass : null;
			}
		}

		public CommandResetStruct Reset
		{
			get
			{
				return _subClass is CommandResetStruct ? (CommandResetStruct)_subClass : null;
			}
		}

		public CommandDrillStruct Drill
		{
			get
			{
				return _subClass is CommandDrillStruct ? (CommandDrillStruct)_subClass : null;
			}
		}

		public CommandDisableStruct Disable
		{
			get
			{
				return _subClass is CommandDisableStruct ? (CommandDisableStruct)_subClass : null;
			}
		}

		public CommandActivateStruct Activate
		{
			get
			{
				return _subClass is CommandActivateStruct ? (CommandActivateStruct)_subClass : null;
			}
		}

		public CommandAckStruct Ack
		{
			get
			{
				return _subClass is CommandAckStruct ? (CommandAckStruct)_subClass : null;
			}
		}

		public CommandBroadcastInformation BroadcastInformation
		{
			get
			{
				return _subClass is CommandBroadcastInformation ? (CommandBroadcastInformation)_subClass : null;
			}
		}

		/// <summary>
		/// No sub-message exists until MessageType is set or From runs. Calling To at this point
		/// writes only the type code and the tag.
		/// </summary>
		public CommandStruct(ProtocolBuffer buffer)
		: base(buffer)
		{
			_MessageType = 0;
			_subClass = null;
		}

		/// <summary>
		/// Clears _subClass first, so a failed lookup never leaves the old sub-message behind. For
		/// codes 23 to 29 each case number equals the MessageEnum of the class it builds.
		/// </summary>
		public override Message CreateData(ref bool success)
		{
			_subClass = null;
			switch(MessageType)
			{
				// Each case stores the new instance and also returns it, so From can test the
				// return value while the accessors read the field.
				case 22:
					return _subClass = new CommandResponseStruct(Buffer);
				case 23:
					return _subClass = new CommandSilenceStruct(Buffer);
				case 24:
					return _subClass = new CommandResetStruct(Buffer);
				case 25:
					return _subClass = new CommandDrillStruct(Buffer);
				case 26:
					return _subClass = new CommandDisableStruct(Buffer);
				case 27:
					return _subClass = new CommandActivateStruct(Buffer);
				case 28:
					return _subClass = new CommandAckStruct(Buffer);
				case 29:
					return _subClass = new CommandBroadcastInformation(Buffer);
				// Any code outside 22 to 29, including the default 0, gives a null sub-message and
				// sets success to false.
				default:
					success = false;
					return null;
			}
		}

		/// <summary>
		/// Writes the type code, then the tag for field 1, then lets the sub-message write its own
		/// fields into the same buffer. These three steps must stay in this order to match From.
		/// </summary>
		public override void To(ref bool success)
		{
			if (this != null) {
				Writer.PutValue(ref success, 0, MessageType);
				((TagWriter)Writer).PutTag(ref success, 1, true, -1);
				// When the type was unknown, nothing follows the tag. The success flag still holds
				// whatever earlier calls gave it.
				if (_subClass != null) _subClass.To(ref success);
			}
			else
			{
				success = false;
			}
		}

		/// <summary>
		/// Reads in the same order that To writes, so a message written as type 27 with OffNormal 5
		/// comes back with an Activate sub-message whose OffNormal is 5.
		/// </summary>
		public override void From(ref bool success)
		{
			if (this != null) {
				// Reads into the field instead of the MessageType setter, so CreateData runs only
				// once, on the next line.
				Reader.GetValue(ref success, 0, ref _MessageType, false, 0);
				((TagReader)Reader).GetTag(ref success, 1, true, false);
				// For an unknown type, CreateData returns null, so no sub-message fields are read
				// and success stays false.
				if (CreateData(ref success) != null) {
					_subClass.From(ref success);
				}
			}
			else
			{
				success = false;
			}
		}
	}


	/// <summary>
	/// Asks for a blob of the kind given by RequestType and sends a User and a Password string
	/// along with it.
	/// </summary>
	public class BlobRequestStruct : Message
	{
		public enum BlobRequestTypeEnum
		{
			BRTE_CONFIG = 0,
			BRTE_FOO_TXT = 1,
			BRTE_DS_CSV = 2,
			BRTE_CANCEL_OPERATION = 3,
			BRTE_VERSION = 4
		}

		public const ushort MessageEnum = 31;
		public const uint ProtocolVersion = 4u;
		ushort _RequestType;
		string _User;
		string _Password;

		/// <summary>
		/// Stored on the wire as a ushort. A value read from the wire that is above 4 is cast back
		/// to the enum unchanged, so it will not match any named member.
		/// </summary>
		public BlobRequestTypeEnum RequestType
		{
			get { return (BlobRequestTypeEnum)_RequestType; }
			set
			{
				_RequestType = (ushort)value;
			}
		}

		public string User
		{
			get { return _User; }
			set
			{
				_User = value;
			}
		}

		public string Password
		{
			get { return _Password; }
			set
			{
				_Password = value;
			}
		}

		public BlobRequestStruct(ProtocolBuffer buffer)
		: base(buffer)
		{
			_RequestType = 0;
			_User = String.Empty;
			_Password = String.Empty;
		}

		/// <summary>
		/// Writes the raw ushort rather than the enum, so the field keeps its 16-bit size on the
		/// wire.
		/// </summary>
		public override void To(ref bool success)
		{
			if (this != null) {
				Writer.PutValue(ref success, 0, (ushort)_RequestType);
				Writer.PutValue(ref success, 1, _User);
				Writer.PutValue(ref success, 2, _Password);
			}
			else
			{
				success = false;
			}
		}

		public override void From(ref bool success)
		{
			if (this != null) {
				Reader.GetValue(ref success, 0, ref _RequestType, false, 0);
				Reader.GetValue(ref success, 1, ref _User, false, "");
				Reader.GetValue(ref success, 2, ref _Password, false, "");
			}
			else
			{
				success = false;
			}
		}
	}


	/// <summary>
	/// Returns a Status, the user fields, a VersionToken and a byte payload. Its Data is written as
	/// field 4 with an explicit length.
	/// </summary>
	public class BlobResponseStruct : Message
	{
		public enum BlobResponseStructEnum
		{
			BRSE_NOLOGIN = 0,
			BRSE_PANEL_NOT_ENABLED = 1,
			BRSE_WAITING = 2,
			BRSE_INPROGRESS = 3,
			BRSE_UNKNOWN = 4,
			BRSE_SUCCEEDED = 5,
			BRSE_FAILED = 6,
			BRSE_CANCELED = 7,
			BRSE_INVALIDPASSWORD = 8,
			BRSE_NO_AUDIO = 9
		}

		public const ushort MessageEnum = 32;
		public const uint ProtocolVersion = 4u;
		ushort _Status;
		string _User;
		string _Password;
		uint _VersionToken;
		byte[] _Data;
		int _DataLen;

		/// <summary>
		/// The numeric values 0 to 9 line up one-to-one with BlobAckStruct's enum, so casting the
		/// raw status between the two keeps the matching name.
		/// </summary>
		public BlobResponseStructEnum Status
		{
			get { return (BlobResponseStructEnum)_Status; }
			set
			{
				_Status = (ushort)value;
			}
		}

		public string User
		{
			get { return _User; }
			set
			{
				_User = value;
			}
		}

		public string Password
		{
			get { return _Password; }
			set
			{
				_Password = value;
			}
		}

		public uint VersionToken
		{
			get
			{
				return _VersionToken;
			}
			set
			{
				_VersionToken = value;
			}
		}

		/// <summary>
		/// An index at or past _DataLen reads as 0. Before DataCreate, _DataLen is 0, so a null
		/// _Data is never indexed for a non-negative index.
		/// </summary>
		public byte Data(int index)
		{
			return index < _DataLen ? _Data[index] : (byte)0;
		}

		/// <summary>
		/// A write at or past _DataLen is dropped without an error.
		/// </summary>
		public void Data(int index, byte value)
		{
			if (index < _DataLen) _Data[index] = value;
		}

		/// <summary>
		/// Replaces the array and the length together, so the two stay in step. The new bytes start
		/// at 0 and the old contents are discarded.
		/// </summary>
		public void DataCreate(int size)
		{
			_Data = new byte[size];
			_DataLen = size;
		}

		public int DataLength() { return _DataLen; }
		/// <summary>
		/// Returns the stored array itself, so changes made through it show up in the message.
		/// </summary>
		public byte[] Data() { return _Data; }

		public BlobResponseStruct(ProtocolBuffer buffer)
		: base(buffer)
		{
			_Status = 0;
			_User = String.Empty;
			_Password = String.Empty;
			_VersionToken = 0;
			_Data = null;
			_DataLen = 0;
		}

		/// <summary>
		/// Passing _DataLen with the array makes the length, not the array object, decide how many
		/// bytes are written.
		/// </summary>
		public override void To(ref bool success)
		{
			if (this != null) {
				Writer.PutValue(ref success, 0, (ushort)_Status);
				Writer.PutValue(ref success, 1, _User);
				Writer.PutValue(ref success, 2, _Password);
				Writer.PutValue(ref success, 3, _VersionToken);
				Writer.PutValue(ref success, 4, _Data, _DataLen);
			}
			else
			{
				success = false;
			}
		}

		public override void From(ref bool success)
		{
			if (this != null) {
				Reader.GetValue(ref success, 0, ref _Status, false, 0);
				Reader.GetValue(ref success, 1, ref _User, false, "");
				Reader.GetValue(ref success, 2, ref _Password, false, "");
				Reader.GetValue(ref success, 3, ref _VersionToken, false, 0);
				// The size argument here is 1 * 1024 * 1024 * 1024 = 1,073,741,824, while
				// MessageSegmentStruct passes 1 * 1024 * 1024 = 1,048,576 for its data.
				Reader.GetValue(ref success, 4, ref _Data, ref _DataLen, 1 * 1024 * 1024 * 1024, false, 0);
			}
			else
			{
				success = false;
			}
		}
	}


	/// <summary>
	/// Reports Status along with TotalBytes and CurrentBytes, written as fields 1 and 2 in that
	/// order.
	/// </summary>
	public class BlobAckStruct : Message
	{
		public enum BlobAckStructEnum
		{
			BASE_NOLOGIN = 0,
			BASE_PANEL_NOT_ENABLED = 1,
			BASE_WAITING = 2,
			BASE_INPROGRESS = 3,
			BASE_UNKNOWN = 4,
			BASE_SUCCEEDED = 5,
			BASE_FAILED = 6,
			BASE_CANCELED = 7,
			BASE_INVALIDPASSWORD = 8,
			BASE_NO_AUDIO = 9
		}

		public const ushort MessageEnum = 33;
		public const uint ProtocolVersion = 4u;
		ushort _Status;
		uint _TotalBytes;
		uint _CurrentBytes;

		public BlobAckStructEnum Status
		{
			get { return (BlobAckStructEnum)_Status; }
			set
			{
				_Status = (ushort)value;
			}
		}

		public uint TotalBytes
		{
			get { return _TotalBytes; }
			set
			{
				_TotalBytes = value;
			}
		}

		public uint CurrentBytes
		{
			get { return _CurrentBytes; }
			set
			{
				_CurrentBytes = value;
			}
		}

		public BlobAckStruct(ProtocolBuffer buffer)
		: base(buffer)
		{
			_Status = 0;
			_TotalBytes = 0;
			_CurrentBytes = 0;
		}

		public override void To(ref bool success)
		{
			if (this != null) {
				Writer.PutValue(ref success, 0, (ushort)_Status);
				Writer.PutValue(ref success, 1, _TotalBytes);
				Writer.PutValue(ref success, 2, _CurrentBytes);
			}
			else
			{
				success = false;
			}
		}

		public override void From(ref bool success)
		{
			if (this != null) {
				Reader.GetValue(ref success, 0, ref _Status, false, 0);
				Reader.GetValue(ref success, 1, ref _TotalBytes, false, 0);
				Reader.GetValue(ref success, 2, ref _CurrentBytes, false, 0);
			}
			else
			{
				success = false;
			}
		}
	}


	/// <summary>
	/// Has no payload. The container's type code 34 alone carries the request.
	/// </summary>
	public class BlobRequestStatusStruct : Message
	{
		public const ushort MessageEnum = 34;
		public const uint ProtocolVersion = 4u;

		public BlobRequestStatusStruct(ProtocolBuffer buffer)
		: base(buffer)
		{

		}

		public override void To(ref bool success)
		{
			if (this == null) {
				success = false;
			}
			else
			{
			}
		}

		public override void From(ref bool success)
		{
			if (this == null) {
				success = false;
			}
			else
			{
			}
		}
	}


	/// <summary>
	/// Pairs a numeric VersionToken with a Hash string. BlobResponseStruct also carries a
	/// VersionToken field.
	/// </summary>
	public class BlobAsyncVersionTokenStruct : Message
	{
		public const ushort MessageEnum = 35;
		public const uint ProtocolVersion = 4u;
		uint _VersionToken;
		string _Hash;

		public uint VersionToken
		{
			get { return _VersionToken; }
			set
			{
				_VersionToken = value;
			}
		}

		public string Hash
		{
			get { return _Hash; }
			set
			{
				_Hash = value;
			}
		}

		public BlobAsyncVersionTokenStruct(ProtocolBuffer buffer)
		: base(buffer)
		{
			_VersionToken = 0;
			_Hash = String.Empty;
		}

		public override void To(ref bool success)
		{
			if (this != null) {
				Writer.PutValue(ref success, 0, _VersionToken);
				Writer.PutValue(ref success, 1, _Hash);
			}
			else
			{
				success = false;
			}
		}

		public override void From(ref bool success)
		{
			if (this != null) {
				Reader.GetValue(ref success, 0, ref _VersionToken, false, 0);
				Reader.GetValue(ref success, 1, ref _Hash, false, "");
			}
			else
			{
				success = false;
			}
		}
	}


	public partial class BlobStruct : Message
	{
		/// <summary>
		/// Container for blob sub-messages. Its own code is 30, and it builds the sub-messages for
		/// codes 31 to 35, each matching the class's MessageEnum.
		/// </summary>
		public const ushort MessageEnum = 30;
		public const uint ProtocolVersion = 4u;
		ushort _MessageType;
		Message _subClass;

		/// <summary>
		/// As with CommandStruct, setting the type discards the current sub-message and builds a
		/// new default one, or null if the code is unknown.
		/// </summary>
		public ushort MessageType
		{
			get { return _MessageType; }
			set
			{
				_MessageType = value;
				bool success = true;
				CreateData(ref success);
			}
		}

		public BlobRequestStruct Request
		{
			get
			{
				return _subClass is BlobRequestStruct ? (BlobRequestStruct)_subClass : null;
			}
		}

		public BlobResponseStruct Response
		{
			get
			{
				return _subClass is BlobResponseStruct ? (BlobResponseStruct)_subClass : null;
			}
		}

		public BlobAckStruct Ack
		{
			get
			{
				return _subClass is BlobAckStruct ? (BlobAckStruct)_subClass : null;
			}
		}

		public BlobRequestStatusStruct RequestStatus
		{
			get
			{
				return _subClass is BlobRequestStatusStruct ? (BlobRequestStatusStruct)_subClass : null;
			}
		}

		public BlobAsyncVersionTokenStruct AsyncVersionToken
		{
			get
			{
				return _subClass is BlobAsyncVersionTokenStruct ? (BlobAsyncVersionTokenStruct)_subClass : null;
			}
		}

		public BlobStruct(ProtocolBuffer buffer)
		: base(buffer)
		{
			_MessageType = 0;
			_subClass = null;
		}

		/// <summary>
		/// Clears the old sub-message before the switch, so a failed lookup leaves _subClass null
		/// instead of keeping a stale one.
		/// </summary>
		public override Message CreateData(ref bool success)
		{
			_subClass = null;
			switch(MessageType)
			{
				case 31:
					return _subClass = new BlobRequestStruct(Buffer);
				case 32:
					return _subClass = new BlobResponseStruct(Buffer);
				case 33:
					return _subClass = new BlobAckStruct(Buffer);
				case 34:
					return _subClass = new BlobRequestStatusStruct(Buffer);
				case 35:
					return _subClass = new BlobAsyncVersionTokenStruct(Buffer);
				// MessageSegmentStruct (36) and BlobCancelRequestStruct (37) have no case here. A
				// code of 36 or 37 lands in default and sets success to false.
				default:
					success = false;
					return null;
			}
		}

		/// <summary>
		/// Writes the type code, the tag and then the sub-message's fields, in the same order that
		/// From reads them.
		/// </summary>
		public override void To(ref bool success)
		{
			if (this != null) {
				Writer.PutValue(ref success, 0, MessageType);
				((TagWriter)Writer).PutTag(ref success, 1, true, -1);
				if (_subClass != null) _subClass.To(ref success);
			}
			else
			{
				success = false;
			}
		}

		/// <summary>
		/// Uses the code it has just read to choose the sub-message class, then fills that instance
		/// from the same buffer.
		/// </summary>
		public override void From(ref bool success)
		{
			if (this != null) {
				Reader.GetValue(ref success, 0, ref _MessageType, false, 0);
				((TagReader)Reader).GetTag(ref success, 1, true, false);
				if (CreateData(ref success) != null) {
					_subClass.From(ref success);
				}
			}
			else
			{
				success = false;
			}
		}
	}


	/// <summary>
	/// Carries one slice of a longer payload: SegmentSize, Offset and TotalLength describe the
	/// slice, and Data holds its bytes. It stands alone and has no case in the BlobStruct switch.
	/// </summary>
	public class MessageSegmentStruct : Message
	{
		public const ushort MessageEnum = 36;
		public const uint ProtocolVersion = 4u;
		uint _SegmentSize;
		uint _Offset;
		uint _TotalLength;
		byte[] _Data;
		int _DataLen;

		public uint SegmentSize
		{
			get { return _SegmentSize; }
			set
			{
				_SegmentSize = value;
			}
		}

		public uint Offset
		{
			get { return _Offset; }
			set
			{
				_Offset = value;
			}
		}

		public uint TotalLength
		{
			get { return _TotalLength; }
			set
			{
				_TotalLength = value;
			}
		}

		public byte Data(int index)
		{
			return index < _DataLen ? _Data[index] : (byte)0;
		}

		public void Data(int index, byte value)
		{
			if (index < _DataLen) _Data[index] = value;
		}

		public void DataCreate(int size)
		{
			_Data = new byte[size];
			_DataLen = size;
		}

		public int DataLength() { return _DataLen; }
		public byte[] Data() { return _Data; }

		public MessageSegmentStruct(ProtocolBuffer buffer)
		: base(buffer)
		{
			_SegmentSize = 0;
			_Offset = 0;
			_TotalLength = 0;
			_Data = null;
			_DataLen = 0;
		}

		public override void To(ref bool success)
		{
			if (this != null) {
				Writer.PutValue(ref success, 0, _SegmentSize);
				Writer.PutValue(ref success, 1, _Offset);
				Writer.PutValue(ref success, 2, _TotalLength);
				Writer.PutValue(ref success, 3, _Data, _DataLen);
			}
			else
			{
				success = false;
			}
		}

		public override void From(ref bool success)
		{
			if (this != null) {
				Reader.GetValue(ref success, 0, ref _SegmentSize, false, 0);
				Reader.GetValue(ref success, 1, ref _Offset, false, 0);
				Reader.GetValue(ref success, 2, ref _TotalLength, false, 0);
				// Passes 1 * 1024 * 1024 = 1,048,576 as the size argument for the segment's data.
				Reader.GetValue(ref success, 3, ref _Data, ref _DataLen, 1 * 1024 * 1024, false, 0);
			}
			else
			{
				success = false;
			}
		}
	}


	/// <summary>
	/// Has no fields, type code 37. It is separate from the BRTE_CANCEL_OPERATION request type in
	/// BlobRequestStruct.
	/// </summary>
	public class BlobCancelRequestStruct : Message
	{
		public const ushort MessageEnum = 37;
		public const uint ProtocolVersion = 4u;

		public BlobCancelRequestStruct(ProtocolBuffer buffer)
		: base(buffer)
		{

		}

		public override void To(ref bool success)
		{
			if (this == null) {
				success = false;
			}
			else
			{
			}
		}

		public override void From(ref bool success)
		{
			if (this == null) {
				success = false;
			}
			else
			{
			}
		}
	}


	/// <summary>
	/// Reports a SerialNumber, a byte CanCommission and a TimeLeft count, written as fields 0 to 2.
	/// </summary>
	public class CommissionInfoStruct : Message
	{
		public const ushort MessageEnum = 38;
		public const uint ProtocolVersion = 4u;
		string _SerialNumber;
		byte _CanCommission;
		uint _TimeLeft;

		public string SerialNumber
		{
			get { return _SerialNumber; }
			set
			{
				_SerialNumber = value;
			}
		}

		public byte CanCommission
		{
			get { return _CanCommission; }
			set
			{
				_CanCommission = value;
			}
		}

		public uint TimeLeft
		{
			get { return _TimeLeft; }
			set
			{
				_TimeLeft = value;
			}
		}

		public CommissionInfoStruct(ProtocolBuffer buffer)
		: base(buffer)
		{
			_SerialNumber = String.Empty;
			_CanCommission = 0;
			_TimeLeft = 0;
		}

		public override void To(ref bool success)
		{
			if (this != null) {
				Writer.PutValue(ref success, 0, _SerialNumber);
				Writer.PutValue(ref success, 1, _CanCommission);
				Writer.PutValue(ref success, 2, _TimeLeft);
			}
			else
			{
				success = false;
			}
		}

		public override void From(ref bool success)
		{
			if (this != null) {
				Reader.GetValue(ref success, 0, ref _SerialNumber, false, "");
				Reader.GetValue(ref success, 1, ref _CanCommission, false, 0);
				Reader.GetValue(ref success, 2, ref _TimeLeft, false, 0);
			}
			else
			{
				success = false;
			}
		}
	}


	/// <summary>
	/// Sends a SerialNumber, an Enabled byte and three walk-test values, written as fields 0 to 4
	/// in the order they are declared.
	/// </summary>
	public class CommissionRequestStruct : Message
	{
		public const ushort MessageEnum = 39;
		public const uint ProtocolVersion = 4u;
		string _SerialNumber;
		byte _Enabled;
		byte _WalkTestEnable;
		uint _WalkTestFlags;
		uint _WalkTestOutputActivationDuration;

		public string SerialNumber
		{
			get { return _SerialNumber; }
			set
			{
				_SerialNumber = value;
			}
		}

		public byte Enabled
		{
			get { return _Enabled; }
			set
			{
				_Enabled = value;
			}
		}

		public byte WalkTestEnable
		{
			get { return _WalkTestEnable; }
			set
			{
				_WalkTestEnable = value;
			}
		}

		public uint WalkTestFlags
		{
			get { return _WalkTestFlags; }
			set
			{
				_WalkTestFlags = value;
			}
		}

		public uint WalkTestOutputActivationDuration
		{
			get { return _WalkTestOutputActivationDuration; }
			set
			{
				_WalkTestOutputActivationDuration = value;
			}
		}

		public CommissionRequestStruct(ProtocolBuffer buffer)
		: base(buffer)
		{
			_SerialNumber = String.Empty;
			_Enabled = 0;
			_WalkTestEnable = 0;
			_WalkTestFlags = 0;
			_WalkTestOutputActivationDuration = 0;
		}

		/// <summary>
		/// The string goes first, at field 0. The reader below must keep this order field for
		/// field.
		/// </summary>
		public override void To(ref bool success)
		{
			if (this != null) {
				Writer.PutValue(ref success, 0, _SerialNumber);
				Writer.PutValue(ref success, 1, _Enabled);
				Writer.PutValue(ref success, 2, _WalkTestEnable);
				Writer.PutValue(ref success, 3, _WalkTestFlags);
				Writer.PutValue(ref success, 4, _WalkTestOutputActivationDuration);
			}
			else
			{
				success = false;
			}
		}

		public override void From(ref bool success)
		{
			if (this != null) {
				Reader.GetValue(ref success, 0, ref _SerialNumber, false, "");
				Reader.GetValue(ref success, 1, ref _Enabled, false, 0);
				Reader.GetValue(ref success, 2, ref _WalkTestEnable, false, 0);
				Reader.GetValue(ref success, 3, ref _WalkTestFlags, false, 0);
				Reader.GetValue(ref success, 4, ref _WalkTestOutputActivationDuration, false, 0);
			}
			else
			{
				success = false;
			}
		}
	}
}
