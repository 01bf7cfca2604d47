/*
 * Defines one message class per kind of protocol message. Each class derives from the runtime
 * Message type and is bound to the ProtocolBuffer given to its constructor. Each class has a
 * MessageEnum number and ProtocolVersion 20 and keeps its data in private fields. To hands each
 * field to Writer under a fixed small index, and From reads the same indexes back from Reader,
 * with one bool passed by reference through every call. ObjectListStruct wraps one of three nested
 * messages chosen by its MessageType, and ObjectListResponseStruct writes an element count in a
 * tag, followed by that many entry messages.
 */
using System ;

namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
	// FenrevelProtocol.InitialStruct
	public class InitialStruct : Fenrevel.RennoVex.Protocols.Runtime.Message
	{
		/// <summary>
		/// The MessageEnum values are distinct across the classes here (2 to 9, 11 to 17, 19 and
		/// 20); ObjectListStruct.CreateData switches on three of them, so those three must stay
		/// different.
		/// </summary>
		public const ushort MessageEnum = 2 ;
		/// <summary>
		/// Every class here declares ProtocolVersion 20.
		/// </summary>
		public const uint ProtocolVersion = 20 ;

		/// <summary>
		/// Fields start at "" or 0, so To writes defined values even if no property was ever set;
		/// the password array is allocated at its declaration, not here.
		/// </summary>
		public InitialStruct( Fenrevel.RennoVex.Protocols.Runtime.ProtocolBuffer buffer ) : base( buffer )
		{
			_UriPrefix = "" ;
			_Type = 0 ;
			_Name = "" ;
			_Flags = 0 ;
		}
		private string _UriPrefix ;
		public string UriPrefix
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InitialStruct
			{
				return _UriPrefix ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InitialStruct
			{
				_UriPrefix = value ;
			}
		}
		private uint _Type ;
		public uint Type
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InitialStruct
			{
				return _Type ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InitialStruct
			{
				_Type = value ;
			}
		}
		private string _Name ;
		public string Name
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InitialStruct
			{
				return _Name ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InitialStruct
			{
				_Name = value ;
			}
		}
		/// <summary>
		/// Fixed length of 32: To passes 32 as the element count and From passes 32 as its limit.
		/// </summary>
		private byte[] _Password = new byte[ 32 ];
		/// <summary>
		/// Reads one byte, relying only on the array's own bounds, so an index outside 0 to 31
		/// throws IndexOutOfRangeException instead of returning a default.
		/// </summary>
		public byte Password(int index)
		{
			return _Password[index] ;
		}
		/// <summary>
		/// Overwrites one byte in place; the same 0 to 31 range applies, and there is no length
		/// field to keep in step.
		/// </summary>
		public void Password(int index, byte value)
		{
			_Password[index] = value ;
		}
		private byte _Flags ;
		public byte Flags
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InitialStruct
			{
				return _Flags ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InitialStruct
			{
				_Flags = value ;
			}
		}

		/// <summary>
		/// Writes the five fields under indexes 0 to 4; each index must match the one From uses for
		/// that field, or values land in the wrong field on reading.
		/// </summary>
		public override void To(ref bool success)
		{
			if( this != null )
			{
				Writer.PutValue( ref success, 0, UriPrefix ) ;
				Writer.PutValue( ref success, 1, Type ) ;
				Writer.PutValue( ref success, 2, Name ) ;
				// The password goes out as an array with an explicit count of 32, the array's full
				// length.
				Writer.PutValue( ref success, 3, _Password, 32 ) ;
				Writer.PutValue( ref success, 4, Flags ) ;
			}
			else
				success = false ;
		}
		public override void From(ref bool success)
		{
			if( this != null )
			{
				// Holds the element count for the array overload of GetValue, which takes it by
				// reference alongside the limit of 32.
				int arrayLength = 0 ;
				// Each read uses the same index as the matching write in To, and its trailing
				// argument ("" or 0) equals the constructor's initial value for that field.
				Reader.GetValue( ref success, 0, ref _UriPrefix, false, "" ) ;
				Reader.GetValue( ref success, 1, ref _Type, false, 0 ) ;
				Reader.GetValue( ref success, 2, ref _Name, false, "" ) ;
				Reader.GetValue( ref success, 3, ref _Password, ref arrayLength, 32, false, 0 ) ;
				// Flags is a byte in this class, so the byte overload of GetValue is the one
				// selected here.
				Reader.GetValue( ref success, 4, ref _Flags, false, 0 ) ;
			}
			else
				success = false ;
		}
	}

	// FenrevelProtocol.FinalStruct
	public class FinalStruct : Fenrevel.RennoVex.Protocols.Runtime.Message
	{
		/// <summary>
		/// Carries no fields, so To and From neither write nor read anything through Writer or
		/// Reader.
		/// </summary>
		public const ushort MessageEnum = 3 ;
		public const uint ProtocolVersion = 20 ;

		public FinalStruct( Fenrevel.RennoVex.Protocols.Runtime.ProtocolBuffer buffer ) : base( buffer )
		{
		}
		public override void To(ref bool success)
		{
			if( this == null )
				success = false ;
		}
		public override void From(ref bool success)
		{
			if( this == null )
				success = false ;
		}
	}

	// FenrevelProtocol.ObjectListRequestStruct
	public class ObjectListRequestStruct : Fenrevel.RennoVex.Protocols.Runtime.Message
	{
		/// <summary>
		/// Field-less request. ObjectListStruct.CreateData builds it when MessageType is 5.
		/// </summary>
		public const ushort MessageEnum = 5 ;
		public const uint ProtocolVersion = 20 ;

		public ObjectListRequestStruct( Fenrevel.RennoVex.Protocols.Runtime.ProtocolBuffer buffer ) : base( buffer )
		{
		}
		public override void To(ref bool success)
		{
			if( this == null )
				success = false ;
		}
		public override void From(ref bool success)
		{
			if( this == null )
				success = false ;
		}
	}

	// FenrevelProtocol.ObjectListErrorStruct
	public class ObjectListErrorStruct : Fenrevel.RennoVex.Protocols.Runtime.Message
	{
		/// <summary>
		/// Error codes kept as a ushort on the wire. They start at 0, so a freshly constructed
		/// message reports DER_NODB.
		/// </summary>
		public enum ObjectListErrorResponseEnum
		{
            DER_NODB = 0,
			DER_NOTSUPPORTED = 1,
			DER_INVALIDURI = 2
		}
		/// <summary>
		/// Number 6 selects this class in ObjectListStruct.CreateData.
		/// </summary>
		public const ushort MessageEnum = 6 ;
		public const uint ProtocolVersion = 20 ;

		public ObjectListErrorStruct( Fenrevel.RennoVex.Protocols.Runtime.ProtocolBuffer buffer ) : base( buffer )
		{
			_Error = 0 ;
		}
		/// <summary>
		/// Stored as a ushort, the type handed to Writer and Reader, and cast by the property each
		/// way. A received value with no named member, such as 7, comes back as
		/// (ObjectListErrorResponseEnum)7 without any error.
		/// </summary>
		private ushort _Error ;
		public ObjectListErrorStruct.ObjectListErrorResponseEnum Error
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.ObjectListErrorStruct
			{
				return (Fenrevel.RennoVex.Network.FenrevelProtocol.ObjectListErrorStruct.ObjectListErrorResponseEnum)_Error ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.ObjectListErrorStruct
			{
				// The cast keeps the enum's numeric value, so the named members 0 to 2 round-trip
				// unchanged through the ushort field.
				_Error = (ushort)value ;
			}
		}

		public override void To(ref bool success)
		{
			if( this != null )
			{
				// Sent under index 0 as its plain number rather than as an enum.
				Writer.PutValue( ref success, 0, ( ushort )Error ) ;
			}
			else
				success = false ;
		}
		public override void From(ref bool success)
		{
			if( this != null )
			{
				// Reads straight into the ushort field, bypassing the enum property, so no range
				// check happens on the way in.
				Reader.GetValue( ref success, 0, ref _Error, false, 0 ) ;
			}
			else
				success = false ;
		}
	}

	// FenrevelProtocol.ObjectListEntryStruct
	public class ObjectListEntryStruct : Fenrevel.RennoVex.Protocols.Runtime.Message
	{
		/// <summary>
		/// ObjectListStruct.CreateData never builds entries; ObjectListResponseStruct creates them
		/// as list elements and calls their To and From itself.
		/// </summary>
		public const ushort MessageEnum = 8 ;
		public const uint ProtocolVersion = 20 ;

		/// <summary>
		/// It has the same three values as InitialStruct's first three, but under different
		/// indexes: Type is index 0 here and 1 there, and UriPrefix is 1 here and 0 there.
		/// </summary>
		public ObjectListEntryStruct( Fenrevel.RennoVex.Protocols.Runtime.ProtocolBuffer buffer ) : base( buffer )
		{
			_Type = 0 ;
			_UriPrefix = "" ;
			_Name = "" ;
		}
		private uint _Type ;
		public uint Type
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.ObjectListEntryStruct
			{
				return _Type ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.ObjectListEntryStruct
			{
				_Type = value ;
			}
		}
		private string _UriPrefix ;
		public string UriPrefix
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.ObjectListEntryStruct
			{
				return _UriPrefix ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.ObjectListEntryStruct
			{
				_UriPrefix = value ;
			}
		}
		private string _Name ;
		public string Name
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.ObjectListEntryStruct
			{
				return _Name ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.ObjectListEntryStruct
			{
				_Name = value ;
			}
		}

		public override void To(ref bool success)
		{
			if( this != null )
			{
				// Written with no tag of its own; ObjectListResponseStruct calls this once per
				// element, after the count tag it writes.
				Writer.PutValue( ref success, 0, Type ) ;
				Writer.PutValue( ref success, 1, UriPrefix ) ;
				Writer.PutValue( ref success, 2, Name ) ;
			}
			else
				success = false ;
		}
		public override void From(ref bool success)
		{
			if( this != null )
			{
				// Reads the indexes To wrote, in the same order. ObjectListResponseStruct.From
				// calls it once per element it has just created.
				Reader.GetValue( ref success, 0, ref _Type, false, 0 ) ;
				Reader.GetValue( ref success, 1, ref _UriPrefix, false, "" ) ;
				Reader.GetValue( ref success, 2, ref _Name, false, "" ) ;
			}
			else
				success = false ;
		}
	}

	// FenrevelProtocol.ObjectListResponseStruct
	public class ObjectListResponseStruct : Fenrevel.RennoVex.Protocols.Runtime.Message
	{
		/// <summary>
		/// Number 7 selects this class in ObjectListStruct.CreateData.
		/// </summary>
		public const ushort MessageEnum = 7 ;
		public const uint ProtocolVersion = 20 ;

		/// <summary>
		/// The list starts absent, with a null array and length 0, so To writes a count of 0 and
		/// loops over nothing until ObjectListInfoCreate runs.
		/// </summary>
		public ObjectListResponseStruct( Fenrevel.RennoVex.Protocols.Runtime.ProtocolBuffer buffer ) : base( buffer )
		{
			_ObjectListInfo = null ;
			_ObjectListInfoLen = 0 ;
		}
		/// <summary>
		/// The array is kept together with _ObjectListInfoLen. Both are set in
		/// ObjectListInfoCreate, and To and From loop on the stored length, not on the array's
		/// Length.
		/// </summary>
		private Fenrevel.RennoVex.Network.FenrevelProtocol.ObjectListEntryStruct[] _ObjectListInfo ;
		private int _ObjectListInfoLen ;
		/// <summary>
		/// Returns the stored entry when index is below the stored length.
		/// </summary>
		public Fenrevel.RennoVex.Network.FenrevelProtocol.ObjectListEntryStruct ObjectListInfo(int index)
		{
			if( index < _ObjectListInfoLen )
				return _ObjectListInfo[index] ;
			return _ObjectListInfo[0] ;
		}
		/// <summary>
		/// Replaces any existing list with size new blank entries, each constructed with this
		/// message's Buffer, then records size as the length. For example, size 3 gives entries 0
		/// to 2 and length 3, and size 0 gives an empty array with length 0. A negative size makes
		/// the array allocation throw OverflowException before the length changes.
		/// </summary>
		public void ObjectListInfoCreate(int size, Fenrevel.RennoVex.Protocols.Runtime.ProtocolBuffer buffer)
		{
			_ObjectListInfo = new Fenrevel.RennoVex.Network.FenrevelProtocol.ObjectListEntryStruct[size] ;
			for( int i = 0; i < size; ++i )
			{
				_ObjectListInfo[i] = new Fenrevel.RennoVex.Network.FenrevelProtocol.ObjectListEntryStruct( Buffer ) ;
			}
			_ObjectListInfoLen = size ;
		}
		/// <summary>
		/// Reports the stored count, which is the value To sends as the element count.
		/// </summary>
		public int ObjectListInfoLength()
		{
			return _ObjectListInfoLen ;
		}

		public override void To(ref bool success)
		{
			if( this != null )
			{
				(( Fenrevel.RennoVex.Protocols.Runtime.TagWriter )Writer).PutTag( ref success, 0, true, _ObjectListInfoLen ) ;
				// PutTag above writes index 0 with the element count. Each entry then writes its
				// own three fields in turn, so the count sent must equal the number of entries
				// that follow it.
				for( int i = 0; i < _ObjectListInfoLen; ++i )
				{
					_ObjectListInfo[i].To(ref success) ;
				}
			}
			else
				success = false ;
		}
		public override void From(ref bool success)
		{
			if( this != null )
			{
				(( Fenrevel.RennoVex.Protocols.Runtime.TagReader )Reader).GetTag( ref success, 0, true, ref _ObjectListInfoLen, 100000, false ) ;
				// GetTag above reads the count into _ObjectListInfoLen, with 100000 passed as its
				// limit. ObjectListInfoCreate then builds that many blank entries, resetting the
				// length to the same value, so the loop below and the array agree before each
				// entry reads its fields.
				ObjectListInfoCreate( _ObjectListInfoLen, Buffer ) ;
				for( int i = 0; i < _ObjectListInfoLen; ++i )
				{
					_ObjectListInfo[i].From(ref success) ;
				}
			}
			else
				success = false ;
		}
	}
	// FenrevelProtocol.ObjectListStruct
	public class ObjectListStruct : Fenrevel.RennoVex.Protocols.Runtime.Message
	{
		/// <summary>
		/// Envelope for the object-list exchange. MessageType names the nested message it carries:
		/// 5 is a request, 6 an error and 7 a response.
		/// </summary>
		public const ushort MessageEnum = 4 ;
		public const uint ProtocolVersion = 20 ;

		/// <summary>
		/// _subClass starts null, so To writes only the type and the tag until MessageType is set
		/// to one of the three known values.
		/// </summary>
		public ObjectListStruct( Fenrevel.RennoVex.Protocols.Runtime.ProtocolBuffer buffer ) : base( buffer )
		{
			_MessageType = 0 ;
			_subClass = null ;
		}
		private ushort _MessageType ;
		public ushort MessageType
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.ObjectListStruct
			{
				return _MessageType ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.ObjectListStruct
			{
				_MessageType = value ;
				// Setting the type at once discards any nested message and builds a new empty one
				// of the matching kind. With an unrecognised value _subClass stays null, and the
				// local flag that CreateData clears is not passed back to the caller.
				bool success = true ;
				CreateData( ref success ) ;
			}
		}
		/// <summary>
		/// Holds at most one nested message and is assigned only in CreateData, so its runtime type
		/// always corresponds to the MessageType that was current when CreateData last ran.
		/// </summary>
		private Fenrevel.RennoVex.Protocols.Runtime.Message _subClass ;
		/// <summary>
		/// Each of the three getters returns the nested message only when its exact runtime type
		/// matches, and null otherwise. Example: after MessageType = 7, Request and Error give null
		/// and Response gives the new ObjectListResponseStruct.
		/// </summary>
		public ObjectListRequestStruct Request
		{
			get
			{
				if( _subClass == null || _subClass.GetType() != typeof( ObjectListRequestStruct ) )
					return null;
				return ( ObjectListRequestStruct )_subClass ;
			}
		}
		/// <summary>
		/// Non-null only while the nested message is an ObjectListErrorStruct, which is the case
		/// after MessageType 6.
		/// </summary>
		public ObjectListErrorStruct Error
		{
			get
			{
				if( _subClass == null || _subClass.GetType() != typeof( ObjectListErrorStruct ) )
					return null;
				return ( ObjectListErrorStruct )_subClass ;
			}
		}
		/// <summary>
		/// Non-null only while the nested message is an ObjectListResponseStruct, which is the case
		/// after MessageType 7.
		/// </summary>
		public ObjectListResponseStruct Response
		{
			get
			{
				if( _subClass == null || _subClass.GetType() != typeof( ObjectListResponseStruct ) )
					return null;
				return ( ObjectListResponseStruct )_subClass ;
			}
		}

		/// <summary>
		/// Clears the nested message first, so a type with no case leaves null rather than a stale
		/// message of another kind. Example: MessageType 6 builds a fresh ObjectListErrorStruct on
		/// this Buffer and returns it, while MessageType 9 matches no case, so success becomes
		/// false and null is returned.
		/// </summary>
		public override Fenrevel.RennoVex.Protocols.Runtime.Message CreateData(ref bool success)
		{
			_subClass = null ;
			switch( MessageType )
			{
				case ObjectListRequestStruct.MessageEnum:
					return _subClass = new ObjectListRequestStruct( Buffer ) ;
				case ObjectListErrorStruct.MessageEnum:
					return _subClass = new ObjectListErrorStruct( Buffer ) ;
				case ObjectListResponseStruct.MessageEnum:
					return _subClass = new ObjectListResponseStruct( Buffer ) ;
				default:
					break ;
			}
			success = false ;
			return null ;
		}
		public override void To(ref bool success)
		{
			if( this != null )
			{
				// The type goes first under index 0 because From must read it before CreateData
				// can pick the nested class whose fields follow.
				Writer.PutValue( ref success, 0, MessageType ) ;
				(( Fenrevel.RennoVex.Protocols.Runtime.TagWriter )Writer).PutTag( ref success, 1, true, -1 ) ;
				// PutTag above marks index 1 with -1, where ObjectListResponseStruct passes an
				// element count. The nested message's fields come next, and the null-conditional
				// call writes nothing further when no nested message exists.
				_subClass?.To(ref success) ;
			}
			else
				success = false ;
		}
		public override void From(ref bool success)
		{
			if( this != null )
			{
				// Reads the type straight into the field, bypassing the setter, so no nested
				// message is built until after the tag is consumed.
				Reader.GetValue( ref success, 0, ref _MessageType, false, 0 ) ;
				(( Fenrevel.RennoVex.Protocols.Runtime.TagReader )Reader).GetTag( ref success, 1, true, false ) ;
				// GetTag above consumes the index-1 tag. CreateData then builds the nested message
				// for the type just read, and only a non-null result goes on to read its fields;
				// an unrecognised type clears success and nothing is read after the tag.
				if( CreateData( ref success ) != null )
					_subClass.From( ref success ) ;
			}
			else
				success = false ;
		}
	}

	// FenrevelProtocol.RequestInformationStruct
	public class RequestInformationStruct : Fenrevel.RennoVex.Protocols.Runtime.Message
	{
		/// <summary>
		/// Kept and sent as a ushort. A new message defaults to 0, which is RIS_SINGLE.
		/// </summary>
		public enum RequestTypeEnum
		{
			RIS_SINGLE = 0,
			RIS_MULTIPLE = 1
		}
		/// <summary>
		/// Number 9 identifies this message.
		/// </summary>
		public const ushort MessageEnum = 9 ;
		public const uint ProtocolVersion = 20 ;

		public RequestInformationStruct( Fenrevel.RennoVex.Protocols.Runtime.ProtocolBuffer buffer ) : base( buffer )
		{
			_RequestType = 0 ;
		}
		/// <summary>
		/// Same pattern as the other enum-backed fields: a ushort store with casts in the property,
		/// so unnamed values such as 2 pass through unchanged.
		/// </summary>
		private ushort _RequestType ;
		public RequestInformationStruct.RequestTypeEnum RequestType
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.RequestInformationStruct
			{
				return (Fenrevel.RennoVex.Network.FenrevelProtocol.RequestInformationStruct.RequestTypeEnum)_RequestType ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.RequestInformationStruct
			{
				_RequestType = (ushort)value ;
			}
		}

		public override void To(ref bool success)
		{
			if( this != null )
			{
				// Sent under index 0 as a plain ushort.
				Writer.PutValue( ref success, 0, ( ushort )RequestType ) ;
			}
			else
				success = false ;
		}
		public override void From(ref bool success)
		{
			if( this != null )
			{
				// Reads into the ushort field directly, skipping the enum property.
				Reader.GetValue( ref success, 0, ref _RequestType, false, 0 ) ;
			}
			else
				success = false ;
		}
	}

	// FenrevelProtocol.InformationErrorStruct
	public class InformationErrorStruct : Fenrevel.RennoVex.Protocols.Runtime.Message
	{
		/// <summary>
		/// Six codes from 0 to 5. A fresh message reports IER_NODB because _Error starts at 0.
		/// </summary>
		public enum InformationErrorResponseEnum
		{
            IER_NODB = 0,
			IER_INVALIDURI = 1,
			IER_INVALIDBOARDTYPE = 2,
			IER_INVALIDBOARDADDRESS = 3,
			IER_INVALIDPOINTADDRESS = 4,
			IER_BADCHANGEINFO = 5
		}
		/// <summary>
		/// Number 11 identifies this message.
		/// </summary>
		public const ushort MessageEnum = 11 ;
		public const uint ProtocolVersion = 20 ;

		public InformationErrorStruct( Fenrevel.RennoVex.Protocols.Runtime.ProtocolBuffer buffer ) : base( buffer )
		{
			_Error = 0 ;
		}
		/// <summary>
		/// Stored as a ushort. A received value above 5 reads back through the property as an
		/// unnamed enum value rather than failing.
		/// </summary>
		private ushort _Error ;
		public InformationErrorStruct.InformationErrorResponseEnum Error
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationErrorStruct
			{
				return (Fenrevel.RennoVex.Network.FenrevelProtocol.InformationErrorStruct.InformationErrorResponseEnum)_Error ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationErrorStruct
			{
				_Error = (ushort)value ;
			}
		}

		public override void To(ref bool success)
		{
			if( this != null )
			{
				// Sent under index 0 as its numeric value.
				Writer.PutValue( ref success, 0, ( ushort )Error ) ;
			}
			else
				success = false ;
		}
		public override void From(ref bool success)
		{
			if( this != null )
			{
				// Reads into the ushort field directly, skipping the enum property.
				Reader.GetValue( ref success, 0, ref _Error, false, 0 ) ;
			}
			else
				success = false ;
		}
	}

	// FenrevelProtocol.WriteSuccessStruct
	public class WriteSuccessStruct : Fenrevel.RennoVex.Protocols.Runtime.Message
	{
		/// <summary>
		/// Carries no fields, so To and From neither write nor read anything through Writer or
		/// Reader.
		/// </summary>
		public const ushort MessageEnum = 12 ;
		public const uint ProtocolVersion = 20 ;

		public WriteSuccessStruct( Fenrevel.RennoVex.Protocols.Runtime.ProtocolBuffer buffer ) : base( buffer )
		{
		}
		public override void To(ref bool success)
		{
			if( this == null )
				success = false ;
		}
		public override void From(ref bool success)
		{
			if( this == null )
				success = false ;
		}
	}

	// FenrevelProtocol.InformationNoneStruct
	public class InformationNoneStruct : Fenrevel.RennoVex.Protocols.Runtime.Message
	{
		/// <summary>
		/// Carries no fields, so To and From neither write nor read anything through Writer or
		/// Reader.
		/// </summary>
		public const ushort MessageEnum = 13 ;
		public const uint ProtocolVersion = 20 ;

		public InformationNoneStruct( Fenrevel.RennoVex.Protocols.Runtime.ProtocolBuffer buffer ) : base( buffer )
		{
		}
		public override void To(ref bool success)
		{
			if( this == null )
				success = false ;
		}
		public override void From(ref bool success)
		{
			if( this == null )
				success = false ;
		}
	}

	// FenrevelProtocol.ClientInformationStruct
	public class ClientInformationStruct : Fenrevel.RennoVex.Protocols.Runtime.Message
	{
		/// <summary>
		/// Number 14 identifies this message.
		/// </summary>
		public const ushort MessageEnum = 14 ;
		public const uint ProtocolVersion = 20 ;

		/// <summary>
		/// String fields start as "", Type as 0, and the license counts as absent, with a null
		/// array and length 0.
		/// </summary>
		public ClientInformationStruct( Fenrevel.RennoVex.Protocols.Runtime.ProtocolBuffer buffer ) : base( buffer )
		{
			_Name = "" ;
			_Type = 0 ;
			_DatabaseRevision = "" ;
			_DatabaseServerClientUri = "" ;
			_DatabaseServerClientIP = "" ;
			_LicenseObjectCount = null ;
			_LicenseObjectCountLen = 0 ;
		}
		private string _Name ;
		public string Name
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.ClientInformationStruct
			{
				return _Name ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.ClientInformationStruct
			{
				_Name = value ;
			}
		}
		private uint _Type ;
		public uint Type
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.ClientInformationStruct
			{
				return _Type ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.ClientInformationStruct
			{
				_Type = value ;
			}
		}
		private string _DatabaseRevision ;
		public string DatabaseRevision
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.ClientInformationStruct
			{
				return _DatabaseRevision ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.ClientInformationStruct
			{
				_DatabaseRevision = value ;
			}
		}
		private string _DatabaseServerClientUri ;
		public string DatabaseServerClientUri
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.ClientInformationStruct
			{
				return _DatabaseServerClientUri ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.ClientInformationStruct
			{
				_DatabaseServerClientUri = value ;
			}
		}
		private string _DatabaseServerClientIP ;
		public string DatabaseServerClientIP
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.ClientInformationStruct
			{
				return _DatabaseServerClientIP ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.ClientInformationStruct
			{
				_DatabaseServerClientIP = value ;
			}
		}
		/// <summary>
		/// The array is kept together with _LicenseObjectCountLen. The length is set in
		/// LicenseObjectCountCreate and is passed by reference to the array read in From, so both
		/// can change there.
		/// </summary>
		private uint[] _LicenseObjectCount ;
		private int _LicenseObjectCountLen ;
		/// <summary>
		/// Any index at or past the length returns 0 instead of throwing, and with no array (length
		/// 0) every non-negative index gives 0. Example: after LicenseObjectCountCreate(2), index 1
		/// reads the stored value and index 2 reads 0.
		/// </summary>
		public uint LicenseObjectCount(int index)
		{
			if( index < _LicenseObjectCountLen )
				return _LicenseObjectCount[index] ;
			return 0 ;
		}
		/// <summary>
		/// Writes at or past the length are ignored, so LicenseObjectCountCreate must run first;
		/// setting index 0 on a fresh message changes nothing.
		/// </summary>
		public void LicenseObjectCount(int index, uint value)
		{
			if( index < _LicenseObjectCountLen )
				_LicenseObjectCount[index] = value ;
		}
		/// <summary>
		/// Replaces any earlier values with a new array of size elements, all 0, and sets the
		/// length to match, so previously stored counts are lost.
		/// </summary>
		public void LicenseObjectCountCreate(int size)
		{
			_LicenseObjectCount = new uint[size] ;
			_LicenseObjectCountLen = size ;
		}
		public int LicenseObjectCountLength()
		{
			return _LicenseObjectCountLen ;
		}

		public override void To(ref bool success)
		{
			if( this != null )
			{
				Writer.PutValue( ref success, 0, Name ) ;
				Writer.PutValue( ref success, 1, Type ) ;
				Writer.PutValue( ref success, 2, DatabaseRevision ) ;
				Writer.PutValue( ref success, 3, DatabaseServerClientUri ) ;
				Writer.PutValue( ref success, 4, DatabaseServerClientIP ) ;
				// The array is written with _LicenseObjectCountLen as its count, not the array's
				// Length.
				Writer.PutValue( ref success, 5, _LicenseObjectCount, _LicenseObjectCountLen ) ;
			}
			else
				success = false ;
		}
		public override void From(ref bool success)
		{
			if( this != null )
			{
				Reader.GetValue( ref success, 0, ref _Name, false, "" ) ;
				Reader.GetValue( ref success, 1, ref _Type, false, 0 ) ;
				Reader.GetValue( ref success, 2, ref _DatabaseRevision, false, "" ) ;
				Reader.GetValue( ref success, 3, ref _DatabaseServerClientUri, false, "" ) ;
				Reader.GetValue( ref success, 4, ref _DatabaseServerClientIP, false, "" ) ;
				// The array read at index 5 passes 64 as its size limit and takes both the array
				// and its length by reference; InitialStruct's password uses the same overload
				// with 32.
				Reader.GetValue( ref success, 5, ref _LicenseObjectCount, ref _LicenseObjectCountLen, 64, false, 0 ) ;
			}
			else
				success = false ;
		}
	}

	// FenrevelProtocol.InformationPanelStruct
	public class InformationPanelStruct : Fenrevel.RennoVex.Protocols.Runtime.Message
	{
		/// <summary>
		/// Number 15 identifies this message.
		/// </summary>
		public const ushort MessageEnum = 15 ;
		public const uint ProtocolVersion = 20 ;

		/// <summary>
		/// Thirteen fields. Every string starts as "" and every number as 0, and To and From use
		/// indexes 0 to 12 in declaration order.
		/// </summary>
		public InformationPanelStruct( Fenrevel.RennoVex.Protocols.Runtime.ProtocolBuffer buffer ) : base( buffer )
		{
			_IPAddress = "" ;
			_Port = 0 ;
			_UserCode = "" ;
			_Version = "" ;
			_DBVersion = "" ;
			_IsNetworked = 0 ;
			_NetworkID = 0 ;
			_PanelID = 0 ;
			_DisplayPanelName = "" ;
			_BuildingAssignment = 0 ;
			_BuildingName = "" ;
			_UDPServerPort = 0 ;
			_UDPClientPort = 0 ;
		}
		/// <summary>
		/// Held as text and passed through unchanged; nothing here parses or checks the address
		/// format.
		/// </summary>
		private string _IPAddress ;
		public string IPAddress
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				return _IPAddress ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				_IPAddress = value ;
			}
		}
		/// <summary>
		/// Kept as a uint, so values above 65535 can be stored and sent; nothing here limits the
		/// range.
		/// </summary>
		private uint _Port ;
		public uint Port
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				return _Port ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				_Port = value ;
			}
		}
		private string _UserCode ;
		public string UserCode
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				return _UserCode ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				_UserCode = value ;
			}
		}
		private string _Version ;
		public string Version
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				return _Version ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				_Version = value ;
			}
		}
		private string _DBVersion ;
		public string DBVersion
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				return _DBVersion ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				_DBVersion = value ;
			}
		}
		/// <summary>
		/// Kept as a uint rather than a bool, and written and read through the uint overloads like
		/// the other numbers.
		/// </summary>
		private uint _IsNetworked ;
		public uint IsNetworked
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				return _IsNetworked ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				_IsNetworked = value ;
			}
		}
		private uint _NetworkID ;
		public uint NetworkID
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				return _NetworkID ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				_NetworkID = value ;
			}
		}
		private uint _PanelID ;
		public uint PanelID
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				return _PanelID ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				_PanelID = value ;
			}
		}
		private string _DisplayPanelName ;
		public string DisplayPanelName
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				return _DisplayPanelName ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				_DisplayPanelName = value ;
			}
		}
		private uint _BuildingAssignment ;
		public uint BuildingAssignment
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				return _BuildingAssignment ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				_BuildingAssignment = value ;
			}
		}
		private string _BuildingName ;
		public string BuildingName
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				return _BuildingName ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				_BuildingName = value ;
			}
		}
		private uint _UDPServerPort ;
		public uint UDPServerPort
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				return _UDPServerPort ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				_UDPServerPort = value ;
			}
		}
		private uint _UDPClientPort ;
		public uint UDPClientPort
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				return _UDPClientPort ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPanelStruct
			{
				_UDPClientPort = value ;
			}
		}

		public override void To(ref bool success)
		{
			if( this != null )
			{
				// Indexes follow declaration order from 0 to 12. The read in From with the same
				// index must target the same field.
				Writer.PutValue( ref success, 0, IPAddress ) ;
				Writer.PutValue( ref success, 1, Port ) ;
				Writer.PutValue( ref success, 2, UserCode ) ;
				Writer.PutValue( ref success, 3, Version ) ;
				Writer.PutValue( ref success, 4, DBVersion ) ;
				Writer.PutValue( ref success, 5, IsNetworked ) ;
				Writer.PutValue( ref success, 6, NetworkID ) ;
				Writer.PutValue( ref success, 7, PanelID ) ;
				Writer.PutValue( ref success, 8, DisplayPanelName ) ;
				Writer.PutValue( ref success, 9, BuildingAssignment ) ;
				Writer.PutValue( ref success, 10, BuildingName ) ;
				Writer.PutValue( ref success, 11, UDPServerPort ) ;
				Writer.PutValue( ref success, 12, UDPClientPort ) ;
			}
			else
				success = false ;
		}
		public override void From(ref bool success)
		{
			if( this != null )
			{
				// Each read mirrors one write in To. The trailing "" or 0 equals the constructor's
				// initial value for that field.
				Reader.GetValue( ref success, 0, ref _IPAddress, false, "" ) ;
				Reader.GetValue( ref success, 1, ref _Port, false, 0 ) ;
				Reader.GetValue( ref success, 2, ref _UserCode, false, "" ) ;
				Reader.GetValue( ref success, 3, ref _Version, false, "" ) ;
				Reader.GetValue( ref success, 4, ref _DBVersion, false, "" ) ;
				Reader.GetValue( ref success, 5, ref _IsNetworked, false, 0 ) ;
				Reader.GetValue( ref success, 6, ref _NetworkID, false, 0 ) ;
				Reader.GetValue( ref success, 7, ref _PanelID, false, 0 ) ;
				Reader.GetValue( ref success, 8, ref _DisplayPanelName, false, "" ) ;
				Reader.GetValue( ref success, 9, ref _BuildingAssignment, false, 0 ) ;
				Reader.GetValue( ref success, 10, ref _BuildingName, false, "" ) ;
				Reader.GetValue( ref success, 11, ref _UDPServerPort, false, 0 ) ;
				Reader.GetValue( ref success, 12, ref _UDPClientPort, false, 0 ) ;
			}
			else
				success = false ;
		}
	}

    // FenrevelProtocol.InformationModuleStruct
	public class InformationModuleStruct : Fenrevel.RennoVex.Protocols.Runtime.Message
	{
		/// <summary>
		/// Number 16 identifies this message.
		/// </summary>
		public const ushort MessageEnum = 16 ;
		public const uint ProtocolVersion = 20 ;

		public InformationModuleStruct( Fenrevel.RennoVex.Protocols.Runtime.ProtocolBuffer buffer ) : base( buffer )
		{
			_Address = 0 ;
			_Flags = 0 ;
		}
		/// <summary>
		/// A single byte, so the address is limited to 0 to 255 by its type alone.
		/// </summary>
		private byte _Address ;
		public byte Address
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationModuleStruct
			{
				return _Address ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationModuleStruct
			{
				_Address = value ;
			}
		}
		/// <summary>
		/// A uint here, wider than InitialStruct's byte Flags; the Writer and Reader overloads are
		/// selected by the field's declared type.
		/// </summary>
		private uint _Flags ;
		public uint Flags
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationModuleStruct
			{
				return _Flags ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationModuleStruct
			{
				_Flags = value ;
			}
		}

		public override void To(ref bool success)
		{
			if( this != null )
			{
				// Address at index 0 and Flags at index 1, the same layout InformationVm1000Struct
				// starts with.
				Writer.PutValue( ref success, 0, Address ) ;
				Writer.PutValue( ref success, 1, Flags ) ;
			}
			else
				success = false ;
		}
		public override void From(ref bool success)
		{
			if( this != null )
			{
				// Reads mirror the writes, with 0 as the trailing argument for both numeric
				// fields.
				Reader.GetValue( ref success, 0, ref _Address, false, 0 ) ;
				Reader.GetValue( ref success, 1, ref _Flags, false, 0 ) ;
			}
			else
				success = false ;
		}
	}

    // FenrevelProtocol.InformationVm1000Struct
	public class InformationVm1000Struct : Fenrevel.RennoVex.Protocols.Runtime.Message
	{
		/// <summary>
		/// Number 17 identifies this message.
		/// </summary>
		public const ushort MessageEnum = 17 ;
		public const uint ProtocolVersion = 20 ;

		/// <summary>
		/// Address and Flags sit at indexes 0 and 1, as in InformationModuleStruct, followed by
		/// five more fields at indexes 2 to 6.
		/// </summary>
		public InformationVm1000Struct( Fenrevel.RennoVex.Protocols.Runtime.ProtocolBuffer buffer ) : base( buffer )
		{
			_Address = 0 ;
			_Flags = 0 ;
			_Sb24Mask = 0 ;
			_NetBiosName = "" ;
			_LocalIp = "" ;
			_Gateway = "" ;
			_SubnetMask = "" ;
		}
		private byte _Address ;
		public byte Address
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationVm1000Struct
			{
				return _Address ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationVm1000Struct
			{
				_Address = value ;
			}
		}
		private uint _Flags ;
		public uint Flags
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationVm1000Struct
			{
				return _Flags ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationVm1000Struct
			{
				_Flags = value ;
			}
		}
		/// <summary>
		/// Sent and read as a whole uint; no bits are split out or checked here.
		/// </summary>
		private uint _Sb24Mask ;
		public uint Sb24Mask
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationVm1000Struct
			{
				return _Sb24Mask ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationVm1000Struct
			{
				_Sb24Mask = value ;
			}
		}
		private string _NetBiosName ;
		public string NetBiosName
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationVm1000Struct
			{
				return _NetBiosName ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationVm1000Struct
			{
				_NetBiosName = value ;
			}
		}
		/// <summary>
		/// Network settings are carried as plain strings and are not parsed or validated in this
		/// class.
		/// </summary>
		private string _LocalIp ;
		public string LocalIp
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationVm1000Struct
			{
				return _LocalIp ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationVm1000Struct
			{
				_LocalIp = value ;
			}
		}
		private string _Gateway ;
		public string Gateway
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationVm1000Struct
			{
				return _Gateway ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationVm1000Struct
			{
				_Gateway = value ;
			}
		}
		private string _SubnetMask ;
		public string SubnetMask
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationVm1000Struct
			{
				return _SubnetMask ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationVm1000Struct
			{
				_SubnetMask = value ;
			}
		}

		public override void To(ref bool success)
		{
			if( this != null )
			{
				// Written at indexes 0 to 6 in declaration order; From must use the same index for
				// each field.
				Writer.PutValue( ref success, 0, Address ) ;
				Writer.PutValue( ref success, 1, Flags ) ;
				Writer.PutValue( ref success, 2, Sb24Mask ) ;
				Writer.PutValue( ref success, 3, NetBiosName ) ;
				Writer.PutValue( ref success, 4, LocalIp ) ;
				Writer.PutValue( ref success, 5, Gateway ) ;
				Writer.PutValue( ref success, 6, SubnetMask ) ;
			}
			else
				success = false ;
		}
		public override void From(ref bool success)
		{
			if( this != null )
			{
				// Each read mirrors one write in To, with 0 or "" as the trailing argument,
				// matching the constructor's initial values.
				Reader.GetValue( ref success, 0, ref _Address, false, 0 ) ;
				Reader.GetValue( ref success, 1, ref _Flags, false, 0 ) ;
				Reader.GetValue( ref success, 2, ref _Sb24Mask, false, 0 ) ;
				Reader.GetValue( ref success, 3, ref _NetBiosName, false, "" ) ;
				Reader.GetValue( ref success, 4, ref _LocalIp, false, "" ) ;
				Reader.GetValue( ref success, 5, ref _Gateway, false, "" ) ;
				Reader.GetValue( ref success, 6, ref _SubnetMask, false, "" ) ;
			}
			else
				success = false ;
		}
	}

	// FenrevelProtocol.InformationPointPhotoStruct
	public class InformationPointPhotoStruct : Fenrevel.RennoVex.Protocols.Runtime.Message
	{
		/// <summary>
		/// Number 19 identifies this message.
		/// </summary>
		public const ushort MessageEnum = 19 ;
		public const uint ProtocolVersion = 20 ;

		/// <summary>
		/// All eight readings are strings, so any number formatting or units travel as text and are
		/// not parsed here.
		/// </summary>
		public InformationPointPhotoStruct( Fenrevel.RennoVex.Protocols.Runtime.ProtocolBuffer buffer ) : base( buffer )
		{
			_Current = "" ;
			_Peak = "" ;
			_DaySensitivity = "" ;
			_NightSensitivity = "" ;
			_Drift = "" ;
			_DriftLimit = "" ;
			_DriftAlert = "" ;
			_NFPACompliant = "" ;
		}
		private string _Current ;
		public string Current
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointPhotoStruct
			{
				return _Current ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointPhotoStruct
			{
				_Current = value ;
			}
		}
		private string _Peak ;
		public string Peak
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointPhotoStruct
			{
				return _Peak ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointPhotoStruct
			{
				_Peak = value ;
			}
		}
		private string _DaySensitivity ;
		public string DaySensitivity
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointPhotoStruct
			{
				return _DaySensitivity ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointPhotoStruct
			{
				_DaySensitivity = value ;
			}
		}
		private string _NightSensitivity ;
		public string NightSensitivity
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointPhotoStruct
			{
				return _NightSensitivity ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointPhotoStruct
			{
				_NightSensitivity = value ;
			}
		}
		private string _Drift ;
		public string Drift
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointPhotoStruct
			{
				return _Drift ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointPhotoStruct
			{
				_Drift = value ;
			}
		}
		private string _DriftLimit ;
		public string DriftLimit
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointPhotoStruct
			{
				return _DriftLimit ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointPhotoStruct
			{
				_DriftLimit = value ;
			}
		}
		private string _DriftAlert ;
		public string DriftAlert
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointPhotoStruct
			{
				return _DriftAlert ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointPhotoStruct
			{
				_DriftAlert = value ;
			}
		}
		private string _NFPACompliant ;
		public string NFPACompliant
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointPhotoStruct
			{
				return _NFPACompliant ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointPhotoStruct
			{
				_NFPACompliant = value ;
			}
		}

		public override void To(ref bool success)
		{
			if( this != null )
			{
				// Written at indexes 0 to 7 in declaration order.
				Writer.PutValue( ref success, 0, Current ) ;
				Writer.PutValue( ref success, 1, Peak ) ;
				Writer.PutValue( ref success, 2, DaySensitivity ) ;
				Writer.PutValue( ref success, 3, NightSensitivity ) ;
				Writer.PutValue( ref success, 4, Drift ) ;
				Writer.PutValue( ref success, 5, DriftLimit ) ;
				Writer.PutValue( ref success, 6, DriftAlert ) ;
				Writer.PutValue( ref success, 7, NFPACompliant ) ;
			}
			else
				success = false ;
		}
		public override void From(ref bool success)
		{
			if( this != null )
			{
				// Reads mirror the writes index for index, each with "" as the trailing argument.
				Reader.GetValue( ref success, 0, ref _Current, false, "" ) ;
				Reader.GetValue( ref success, 1, ref _Peak, false, "" ) ;
				Reader.GetValue( ref success, 2, ref _DaySensitivity, false, "" ) ;
				Reader.GetValue( ref success, 3, ref _NightSensitivity, false, "" ) ;
				Reader.GetValue( ref success, 4, ref _Drift, false, "" ) ;
				Reader.GetValue( ref success, 5, ref _DriftLimit, false, "" ) ;
				Reader.GetValue( ref success, 6, ref _DriftAlert, false, "" ) ;
				Reader.GetValue( ref success, 7, ref _NFPACompliant, false, "" ) ;
			}
			else
				success = false ;
		}
	}

	// FenrevelProtocol.InformationPointHeatStruct
	public class InformationPointHeatStruct : Fenrevel.RennoVex.Protocols.Runtime.Message
	{
		/// <summary>
		/// Number 20 identifies this message.
		/// </summary>
		public const ushort MessageEnum = 20 ;
		public const uint ProtocolVersion = 20 ;

		/// <summary>
		/// Six string fields at indexes 0 to 5. Current and Peak use indexes 0 and 1, as in
		/// InformationPointPhotoStruct.
		/// </summary>
		public InformationPointHeatStruct( Fenrevel.RennoVex.Protocols.Runtime.ProtocolBuffer buffer ) : base( buffer )
		{
			_Current = "" ;
			_Peak = "" ;
			_AlarmSetPoint = "" ;
			_LowSetPoint = "" ;
			_LowPeak = "" ;
			_RORPeak = "" ;
		}
		private string _Current ;
		public string Current
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointHeatStruct
			{
				return _Current ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointHeatStruct
			{
				_Current = value ;
			}
		}
		private string _Peak ;
		public string Peak
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointHeatStruct
			{
				return _Peak ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointHeatStruct
			{
				_Peak = value ;
			}
		}
		private string _AlarmSetPoint ;
		public string AlarmSetPoint
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointHeatStruct
			{
				return _AlarmSetPoint ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointHeatStruct
			{
				_AlarmSetPoint = value ;
			}
		}
		private string _LowSetPoint ;
		public string LowSetPoint
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointHeatStruct
			{
				return _LowSetPoint ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointHeatStruct
			{
				_LowSetPoint = value ;
			}
		}
		private string _LowPeak ;
		public string LowPeak
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointHeatStruct
			{
				return _LowPeak ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointHeatStruct
			{
				_LowPeak = value ;
			}
		}
		private string _RORPeak ;
		public string RORPeak
		{
			get // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointHeatStruct
			{
				return _RORPeak ;
			}
			set // parent class is Fenrevel.RennoVex.Network.FenrevelProtocol.InformationPointHeatStruct
			{
				_RORPeak = value ;
			}
		}

		public override void To(ref bool success)
		{
			if( this != null )
			{
				// Written at indexes 0 to 5 in declaration order.
				Writer.PutValue( ref success, 0, Current ) ;
				Writer.PutValue( ref success, 1, Peak ) ;
				Writer.PutValue( ref success, 2, AlarmSetPoint ) ;
				Writer.PutValue( ref success, 3, LowSetPoint ) ;
				Writer.PutValue( ref success, 4, LowPeak ) ;
				Writer.PutValue( ref success, 5, RORPeak ) ;
			}
			else
				success = false ;
		}
		public override void From(ref bool success)
		{
			if( this != null )
			{
				// Reads mirror the writes index for index, each with "" as the trailing argument,
				// matching the constructor's initial values.
				Reader.GetValue( ref success, 0, ref _Current, false, "" ) ;
				Reader.GetValue( ref success, 1, ref _Peak, false, "" ) ;
				Reader.GetValue( ref success, 2, ref _AlarmSetPoint, false, "" ) ;
				Reader.GetValue( ref success, 3, ref _LowSetPoint, false, "" ) ;
				Reader.GetValue( ref success, 4, ref _LowPeak, false, "" ) ;
				Reader.GetValue( ref success, 5, ref _RORPeak, false, "" ) ;
			}
			else
				success = false ;
		}
	}
}
