/*
 * Defines fifteen message classes that move their fields to and from a ProtocolBuffer through the
 * base Message's Writer and Reader. Each class has its own MessageEnum, from 51 through 65, and
 * all of them use ProtocolVersion 20. Each class keeps its wire values in private fields and
 * exposes them as properties, with enum properties stored as ushort. To writes each field under a
 * numeric tag, and From reads the same tags back into the fields. Several To methods skip a field
 * while it holds its constructor default; the matching From call then passes true and that same
 * default. ServerConfigurationStruct and AudioServerConfigurationStruct nest an AddressingStruct
 * and an array of element messages behind tag markers, so their From must replay To's order and
 * rebuild the array from the count read first.
 */
using System;
using Fenrevel.RennoVex.Protocols.Runtime;
namespace Fenrevel.RennoVex.Network.FenrevelProtocol
{
  /// <summary>
  /// Carries a PanelSerialNumber string, an Lcd string and nine LED states. Every field is written
  /// on each To and read with false as the flag, because none of them is ever left out.
  /// </summary>
  public class AsyncRemoteDataStruct : Message
  {
    /// <summary>
    /// Each class in this file has a distinct MessageEnum, one for each value from 51 to 65.
    /// </summary>
    public const ushort MessageEnum = 51;
    public const uint ProtocolVersion = 20;
    private string _PanelSerialNumber;
    public string PanelSerialNumber
    {
      get
      {
          return _PanelSerialNumber;
      }

      set
      {
          _PanelSerialNumber = value;
      }
    }
    private string _Lcd;
    public string Lcd
    {
      get
      {
          return _Lcd;
      }

      set
      {
          _Lcd = value;
      }
    }
    /// <summary>
    /// All nine LED properties below share this enum, whose values run from 0 to 3.
    /// </summary>
    public enum LedStateEnum : int
    {
      /// <summary>
      ///  0x%01x  Off
      /// </summary>
      LS_OFF = 0,
      /// <summary>
      ///  0x%01x  On
      /// </summary>
      LS_ON = 1,
      /// <summary>
      ///  0x%01x  Flash
      /// </summary>
      LS_FLASH = 2,
      /// <summary>
      ///  0x%01x  Chirp
      /// </summary>
      LS_CHIRP = 3,
    }

    /// <summary>
    /// This field and the other eight LED fields hold the enum as the ushort that To writes and
    /// From fills. The getter casts any stored number back without checking it, so a received 7
    /// reads as (LedStateEnum)7, which is not a named member.
    /// </summary>
    private ushort _Sil;
    public LedStateEnum Sil
    {
      get
      {
          return (LedStateEnum)_Sil;
      }

      set
      {
          _Sil = (ushort)value;
      }
    }
    private ushort _Sup;
    public LedStateEnum Sup
    {
      get
      {
          return (LedStateEnum)_Sup;
      }

      set
      {
          _Sup = (ushort)value;
      }
    }
    private ushort _Alm;
    public LedStateEnum Alm
    {
      get
      {
          return (LedStateEnum)_Alm;
      }

      set
      {
          _Alm = (ushort)value;
      }
    }
    private ushort _Pwr;
    public LedStateEnum Pwr
    {
      get
      {
          return (LedStateEnum)_Pwr;
      }

      set
      {
          _Pwr = (ushort)value;
      }
    }
    private ushort _Rel;
    public LedStateEnum Rel
    {
      get
      {
          return (LedStateEnum)_Rel;
      }

      set
      {
          _Rel = (ushort)value;
      }
    }
    private ushort _Trb;
    public LedStateEnum Trb
    {
      get
      {
          return (LedStateEnum)_Trb;
      }

      set
      {
          _Trb = (ushort)value;
      }
    }
    private ushort _Pre;
    public LedStateEnum Pre
    {
      get
      {
          return (LedStateEnum)_Pre;
      }

      set
      {
          _Pre = (ushort)value;
      }
    }
    private ushort _Eth;
    public LedStateEnum Eth
    {
      get
      {
          return (LedStateEnum)_Eth;
      }

      set
      {
          _Eth = (ushort)value;
      }
    }
    private ushort _Pzt;
    public LedStateEnum Pzt
    {
      get
      {
          return (LedStateEnum)_Pzt;
      }

      set
      {
          _Pzt = (ushort)value;
      }
    }

    /// <summary>
    /// Starts both strings as empty and every LED at 0, which is LS_OFF. These are the same values
    /// From passes as its last arguments.
    /// </summary>
    public AsyncRemoteDataStruct(ProtocolBuffer buffer) : base(buffer)
    {
      _PanelSerialNumber = string.Empty;
      _Lcd = string.Empty;
      _Sil = 0;
      _Sup = 0;
      _Alm = 0;
      _Pwr = 0;
      _Rel = 0;
      _Trb = 0;
      _Pre = 0;
      _Eth = 0;
      _Pzt = 0;
    }

    /// <summary>
    /// Writes the eleven fields under tags 0 to 10 in declaration order, casting each LED state to
    /// ushort. The same ref success flag goes into every call and comes back to the caller.
    /// </summary>
    public override void To(ref bool success)
    {
      if(this != null)
      {
        Writer.PutValue(ref success, 0, PanelSerialNumber);
        Writer.PutValue(ref success, 1, Lcd);
        Writer.PutValue(ref success, 2, (ushort)Sil);
        Writer.PutValue(ref success, 3, (ushort)Sup);
        Writer.PutValue(ref success, 4, (ushort)Alm);
        Writer.PutValue(ref success, 5, (ushort)Pwr);
        Writer.PutValue(ref success, 6, (ushort)Rel);
        Writer.PutValue(ref success, 7, (ushort)Trb);
        Writer.PutValue(ref success, 8, (ushort)Pre);
        Writer.PutValue(ref success, 9, (ushort)Eth);
        Writer.PutValue(ref success, 10, (ushort)Pzt);
      }
      else
        success = false;
    }

    /// <summary>
    /// Reads tags 0 to 10 straight into the backing fields without going through the property
    /// setters. The ushort fields take the raw numbers that the LED getters later cast back.
    /// </summary>
    public override void From(ref bool success)
    {
      if(this != null)
      {
        Reader.GetValue(ref success, 0, ref _PanelSerialNumber, false, ""); 
        Reader.GetValue(ref success, 1, ref _Lcd, false, ""); 
        Reader.GetValue(ref success, 2, ref _Sil, false, 0); 
        Reader.GetValue(ref success, 3, ref _Sup, false, 0); 
        Reader.GetValue(ref success, 4, ref _Alm, false, 0); 
        Reader.GetValue(ref success, 5, ref _Pwr, false, 0); 
        Reader.GetValue(ref success, 6, ref _Rel, false, 0); 
        Reader.GetValue(ref success, 7, ref _Trb, false, 0); 
        Reader.GetValue(ref success, 8, ref _Pre, false, 0); 
        Reader.GetValue(ref success, 9, ref _Eth, false, 0); 
        Reader.GetValue(ref success, 10, ref _Pzt, false, 0); 
      }
      else
        success = false;
    }
  }

  /// <summary>
  /// Has no fields, so its To and From make no Writer or Reader calls.
  /// </summary>
  public class BlobRequestStruct : Message
  {
    public const ushort MessageEnum = 52;
    public const uint ProtocolVersion = 20;
    public BlobRequestStruct(ProtocolBuffer buffer) : base(buffer)
    {
    }

    public override void To(ref bool success)
    {
      if(this != null)
      {
      }
      else
        success = false;
    }

    public override void From(ref bool success)
    {
      if(this != null)
      {
      }
      else
        success = false;
    }
  }

  public class BlobResponseStruct : Message
  {
    public const ushort MessageEnum = 53;
    public const uint ProtocolVersion = 20;
    /// <summary>
    /// Names the values that ResponseCode can report; they are stored in _ResponseCode as a ushort.
    /// </summary>
    public enum BlobResponseEnum : int
    {
      /// <summary>
      ///  0x%01x  OK
      /// </summary>
      BR_OK = 0,
      /// <summary>
      ///  0x%01x  ERROR
      /// </summary>
      BR_ERROR = 1,
    }

    private ushort _ResponseCode;
    public BlobResponseEnum ResponseCode
    {
      get
      {
          return (BlobResponseEnum)_ResponseCode;
      }

      set
      {
          _ResponseCode = (ushort)value;
      }
    }
    /// <summary>
    /// _Data and _DataLen together make up the payload. _DataLen, not _Data.Length, bounds the
    /// indexed accessors and is the length passed to the writer.
    /// </summary>
    private byte[] _Data;
    private int _DataLen; 
    /// <summary>
    /// Returns 0 instead of reading at or past _DataLen. For example, with _DataLen 4, Data(4)
    /// gives 0. After construction _DataLen is 0, so every non-negative index returns 0.
    /// </summary>
    public byte Data(int index)
    {
      return index < _DataLen ? _Data[index] : (byte)0;
    }
    /// <summary>
    /// Ignores writes at or past _DataLen, so the array must be sized with DataCreate before bytes
    /// can be stored.
    /// </summary>
    public void Data(int index, byte value)
    {
      if(index < _DataLen) _Data[index] = value;
    }
    /// <summary>
    /// Replaces any earlier array with a new zero-filled one of size bytes and sets the length to
    /// match. The setter above stores nothing until this has run.
    /// </summary>
    public void DataCreate(int size)
    {
      _Data = new byte[size];
      _DataLen = size;
    }
    /// <summary>
    /// Reports the count the accessors use, which can differ from the array's own Length if the
    /// reader sets them apart.
    /// </summary>
    public int DataLength()
    {
      return _DataLen;
    }
    /// <summary>
    /// Returns the backing array itself, which is null after construction.
    /// </summary>
    public byte[] Data()
    {
      return _Data;
    }


    /// <summary>
    /// Starts with response code 0 (BR_OK), a null array and length 0.
    /// </summary>
    public BlobResponseStruct(ProtocolBuffer buffer) : base(buffer)
    {
      _ResponseCode = 0;
      _Data = null;
      _DataLen = 0;
    }

    /// <summary>
    /// Writes the response code under tag 0, then passes the array together with _DataLen under tag
    /// 1.
    /// </summary>
    public override void To(ref bool success)
    {
      if(this != null)
      {
        Writer.PutValue(ref success, 0, (ushort)ResponseCode);
        Writer.PutValue(ref success, 1, _Data, _DataLen);
      }
      else
        success = false;
    }

    public override void From(ref bool success)
    {
      if(this != null)
      {
        Reader.GetValue(ref success, 0, ref _ResponseCode, false, 0); 
        // Passes both _Data and _DataLen by ref so the reader can set them, with 1024 * 1024 *
        // 1024 = 1,073,741,824 passed as the size bound. The accessors then work from the received
        // length.
        Reader.GetValue(ref success, 1, ref _Data, ref _DataLen, 1024 * 1024 * 1024, false, 0); 
      }
      else
        success = false;
    }
  }

  /// <summary>
  /// Carries a single timestamp under tag 0.
  /// </summary>
  public class HeartbeatStruct : Message
  {
    public const ushort MessageEnum = 54;
    public const uint ProtocolVersion = 20;
    private DateTime _LocalTime;
    public DateTime LocalTime
    {
      get
      {
          return _LocalTime;
      }

      set
      {
          _LocalTime = value;
      }
    }
    public HeartbeatStruct(ProtocolBuffer buffer) : base(buffer)
    {
      // DateTime.FromBinary(0) gives tick 0 with unspecified kind, which equals DateTime.MinValue.
      _LocalTime = DateTime.FromBinary(0);
    }

    public override void To(ref bool success)
    {
      if(this != null)
      {
        // LocalTime is always written, including the tick-0 value if it was never set.
        Writer.PutValue(ref success, 0, LocalTime);
      }
      else
        success = false;
    }

    public override void From(ref bool success)
    {
      if(this != null)
      {
        // Passes DateTime.Now as the last argument, which differs from the constructor's tick-0
        // value.
        Reader.GetValue(ref success, 0, ref _LocalTime, false, DateTime.Now); 
      }
      else
        success = false;
    }
  }

  /// <summary>
  /// Reports a route condition as a numeric ResponseType, with an optional text.
  /// </summary>
  public class RoutingStateStruct : Message
  {
    public const ushort MessageEnum = 55;
    public const uint ProtocolVersion = 20;
    public enum ResponseTypeEnum : int
    {
      /// <summary>
      ///  0x%01x  Unknown Route
      /// </summary>
      RT_UNKNOWN_ROUTE = 0,
      /// <summary>
      ///  0x%01x  Invalid Route
      /// </summary>
      RT_INVALID_ROUTE = 1,
      /// <summary>
      ///  0x%01x  Route Down
      /// </summary>
      RT_ROUTE_DOWN = 2,
      /// <summary>
      ///  0x%01x  Invalid Protocol
      /// </summary>
      RT_INVALID_PROTOCOL = 3,
      /// <summary>
      ///  0x%01x  Unprocessed Message Type
      /// </summary>
      RT_UNPROCESSED_MESSAGE_TYPE = 4,
      /// <summary>
      ///  0x%01x  Route Went Offline
      /// </summary>
      RT_ROUTE_WENT_OFFLINE = 5,
      /// <summary>
      ///  0x%01x  Route Came Online
      /// </summary>
      RT_ROUTE_CAME_ONLINE = 6,
    }

    /// <summary>
    /// Stored as a ushort, so a received number outside 0 to 6 still casts back to the enum without
    /// a check.
    /// </summary>
    private ushort _ResponseType;
    public ResponseTypeEnum ResponseType
    {
      get
      {
          return (ResponseTypeEnum)_ResponseType;
      }

      set
      {
          _ResponseType = (ushort)value;
      }
    }
    private string _ResponseText;
    public string ResponseText
    {
      get
      {
          return _ResponseText;
      }

      set
      {
          _ResponseText = value;
      }
    }
    /// <summary>
    /// Starts with type 0 (RT_UNKNOWN_ROUTE) and empty text, which is also the value To leaves out.
    /// </summary>
    public RoutingStateStruct(ProtocolBuffer buffer) : base(buffer)
    {
      _ResponseType = 0;
      _ResponseText = string.Empty;
    }

    public override void To(ref bool success)
    {
      if(this != null)
      {
        Writer.PutValue(ref success, 0, (ushort)ResponseType);
        // The string != operator compares by value, so an empty text sends only the type under tag
        // 0.
        if (_ResponseText != string.Empty)
          Writer.PutValue(ref success, 1, ResponseText);
      }
      else
        success = false;
    }

    public override void From(ref bool success)
    {
      if(this != null)
      {
        Reader.GetValue(ref success, 0, ref _ResponseType, false, 0); 
        // The flag true here pairs with the conditional write in To, and string.Empty matches the
        // value To skips.
        Reader.GetValue(ref success, 1, ref _ResponseText, true, string.Empty); 
      }
      else
        success = false;
    }
  }

  /// <summary>
  /// Holds network settings as eight strings and a port. It is sent on its own, and it is also
  /// nested inside both server-configuration messages.
  /// </summary>
  public class AddressingStruct : Message
  {
    public const ushort MessageEnum = 57;
    public const uint ProtocolVersion = 20;
    private string _IPAddress;
    public string IPAddress
    {
      get
      {
          return _IPAddress;
      }

      set
      {
          _IPAddress = value;
      }
    }
    private string _SubnetMask;
    public string SubnetMask
    {
      get
      {
          return _SubnetMask;
      }

      set
      {
          _SubnetMask = value;
      }
    }
    private string _IPGateway;
    public string IPGateway
    {
      get
      {
          return _IPGateway;
      }

      set
      {
          _IPGateway = value;
      }
    }
    private uint _Port;
    public uint Port
    {
      get
      {
          return _Port;
      }

      set
      {
          _Port = value;
      }
    }
    private string _DNS1;
    public string DNS1
    {
      get
      {
          return _DNS1;
      }

      set
      {
          _DNS1 = value;
      }
    }
    private string _DNS2;
    public string DNS2
    {
      get
      {
          return _DNS2;
      }

      set
      {
          _DNS2 = value;
      }
    }
    private string _MacAddress;
    public string MacAddress
    {
      get
      {
          return _MacAddress;
      }

      set
      {
          _MacAddress = value;
      }
    }
    private string _DeviceName;
    public string DeviceName
    {
      get
      {
          return _DeviceName;
      }

      set
      {
          _DeviceName = value;
      }
    }
    private string _UriPrefix;
    public string UriPrefix
    {
      get
      {
          return _UriPrefix;
      }

      set
      {
          _UriPrefix = value;
      }
    }
    public AddressingStruct(ProtocolBuffer buffer) : base(buffer)
    {
      _IPAddress = string.Empty;
      _SubnetMask = string.Empty;
      _IPGateway = string.Empty;
      // Port starts at 32001, the value that To treats as the default and does not send.
      _Port = 32001;
      _DNS1 = string.Empty;
      _DNS2 = string.Empty;
      _MacAddress = string.Empty;
      _DeviceName = string.Empty;
      _UriPrefix = string.Empty;
    }

    /// <summary>
    /// Sends only the fields that differ from their constructor defaults, under tag 0 and then tags
    /// 101 to 108. For example, a struct with only IPAddress set and Port 8080 produces tags 0 and
    /// 103. A struct left at its defaults writes nothing.
    /// </summary>
    public override void To(ref bool success)
    {
      if(this != null)
      {
        if (_IPAddress != string.Empty)
          Writer.PutValue(ref success, 0, IPAddress);
        if (_SubnetMask != string.Empty)
          Writer.PutValue(ref success, 101, SubnetMask);
        if (_IPGateway != string.Empty)
          Writer.PutValue(ref success, 102, IPGateway);
        if (_Port != 32001)
          Writer.PutValue(ref success, 103, Port);
        if (_DNS1 != string.Empty)
          Writer.PutValue(ref success, 104, DNS1);
        if (_DNS2 != string.Empty)
          Writer.PutValue(ref success, 105, DNS2);
        if (_MacAddress != string.Empty)
          Writer.PutValue(ref success, 106, MacAddress);
        if (_DeviceName != string.Empty)
          Writer.PutValue(ref success, 107, DeviceName);
        if (_UriPrefix != string.Empty)
          Writer.PutValue(ref success, 108, UriPrefix);
      }
      else
        success = false;
    }

    /// <summary>
    /// Each read passes true and the same default that To skips on, tag for tag. A field added to
    /// To with a skip condition needs the same tag and default here.
    /// </summary>
    public override void From(ref bool success)
    {
      if(this != null)
      {
        Reader.GetValue(ref success, 0, ref _IPAddress, true, string.Empty); 
        Reader.GetValue(ref success, 101, ref _SubnetMask, true, string.Empty); 
        Reader.GetValue(ref success, 102, ref _IPGateway, true, string.Empty); 
        Reader.GetValue(ref success, 103, ref _Port, true, 32001); 
        Reader.GetValue(ref success, 104, ref _DNS1, true, string.Empty); 
        Reader.GetValue(ref success, 105, ref _DNS2, true, string.Empty); 
        Reader.GetValue(ref success, 106, ref _MacAddress, true, string.Empty); 
        Reader.GetValue(ref success, 107, ref _DeviceName, true, string.Empty);
        Reader.GetValue(ref success, 108, ref _UriPrefix, true, string.Empty);
      }
      else
        success = false;
    }
  }

  /// <summary>
  /// Describes one routing entry: a numeric Type, credentials, a host given as IP or NetBios name,
  /// a port and a URI prefix. It is used as the element type of ServerConfigurationStruct's list.
  /// </summary>
  public class RoutingListStruct : Message
  {
    public const ushort MessageEnum = 58;
    public const uint ProtocolVersion = 20;
    private uint _Type;
    public uint Type
    {
      get
      {
          return _Type;
      }

      set
      {
          _Type = value;
      }
    }
    private string _Username;
    public string Username
    {
      get
      {
          return _Username;
      }

      set
      {
          _Username = value;
      }
    }
    private string _Password;
    public string Password
    {
      get
      {
          return _Password;
      }

      set
      {
          _Password = value;
      }
    }
    private string _IPOrNetBiosName;
    public string IPOrNetBiosName
    {
      get
      {
          return _IPOrNetBiosName;
      }

      set
      {
          _IPOrNetBiosName = value;
      }
    }
    private uint _Port;
    public uint Port
    {
      get
      {
          return _Port;
      }

      set
      {
          _Port = value;
      }
    }
    private string _UriPrefix;
    public string UriPrefix
    {
      get
      {
          return _UriPrefix;
      }

      set
      {
          _UriPrefix = value;
      }
    }
    public RoutingListStruct(ProtocolBuffer buffer) : base(buffer)
    {
      _Type = 0;
      _Username = string.Empty;
      _Password = string.Empty;
      _IPOrNetBiosName = string.Empty;
      // Port defaults to 32000 here, not AddressingStruct's 32001. Both To's skip test and From's
      // last argument use 32000.
      _Port = 32000;
      _UriPrefix = string.Empty;
    }

    /// <summary>
    /// Type (tag 0) and UriPrefix (tag 5) are always written. Tags 1 to 4 are written only when
    /// they differ from their constructor defaults.
    /// </summary>
    public override void To(ref bool success)
    {
      if(this != null)
      {
        Writer.PutValue(ref success, 0, Type);
        if (_Username != string.Empty)
          Writer.PutValue(ref success, 1, Username);
        if (_Password != string.Empty)
          Writer.PutValue(ref success, 2, Password);
        if (_IPOrNetBiosName != string.Empty)
          Writer.PutValue(ref success, 3, IPOrNetBiosName);
        if (_Port != 32000)
          Writer.PutValue(ref success, 4, Port);
        Writer.PutValue(ref success, 5, UriPrefix);
      }
      else
        success = false;
    }

    public override void From(ref bool success)
    {
      if(this != null)
      {
        // Type is read with false because To always writes it.
        Reader.GetValue(ref success, 0, ref _Type, false, 0); 
        Reader.GetValue(ref success, 1, ref _Username, true, string.Empty); 
        Reader.GetValue(ref success, 2, ref _Password, true, string.Empty); 
        Reader.GetValue(ref success, 3, ref _IPOrNetBiosName, true, string.Empty); 
        Reader.GetValue(ref success, 4, ref _Port, true, 32000); 
        // UriPrefix is read with false because To writes it unconditionally, even when it is
        // empty.
        Reader.GetValue(ref success, 5, ref _UriPrefix, false, ""); 
      }
      else
        success = false;
    }
  }

  /// <summary>
  /// Combines a Set number, a DBVersion, the nested addressing settings, a list of routing entries
  /// and three optional strings into one message.
  /// </summary>
  public class ServerConfigurationStruct : Message
  {
    public const ushort MessageEnum = 56;
    public const uint ProtocolVersion = 20;
    private uint _Set;
    public uint Set
    {
      get
      {
          return _Set;
      }

      set
      {
          _Set = value;
      }
    }
    private string _DBVersion;
    public string DBVersion
    {
      get
      {
          return _DBVersion;
      }

      set
      {
          _DBVersion = value;
      }
    }
    /// <summary>
    /// A read-only property. The nested AddressingStruct is created in the constructor and filled
    /// in place by From, never replaced, so callers set its fields through this reference.
    /// </summary>
    private AddressingStruct _Addressing;
    public AddressingStruct Addressing
    {
      get
      {
          return _Addressing;
      }

    }
    /// <summary>
    /// _RoutingList and _RoutingListLen stay null and 0 until RoutingListCreate runs; From calls it
    /// on every read.
    /// </summary>
    private RoutingListStruct[] _RoutingList; 
    private int _RoutingListLen; 
    /// <summary>
    /// An index at or past the length returns element 0 instead of the requested one. For example,
    /// with length 2, RoutingList(5) gives the first entry.
    /// </summary>
    public RoutingListStruct RoutingList(int index)
    {
      return index < _RoutingListLen ? _RoutingList[index] : _RoutingList[0];
    }
    /// <summary>
    /// Discards any existing list and builds size new RoutingListStruct instances over this
    /// message's Buffer property. It sets the length to match, which keeps the array and its count
    /// in step for the To and From loops.
    /// </summary>
    public void RoutingListCreate(int size, ProtocolBuffer buffer)
    {
      _RoutingList = new RoutingListStruct[size];
      for (int i = 0; i < size; i++)
        _RoutingList[i] = new RoutingListStruct(Buffer); 
      _RoutingListLen = size;
    }
    public int RoutingListLength()
    {
      return _RoutingListLen;
    }
    private string _CloudUserName;
    public string CloudUserName
    {
      get
      {
          return _CloudUserName;
      }

      set
      {
          _CloudUserName = value;
      }
    }
    private string _CloudPassword;
    public string CloudPassword
    {
      get
      {
          return _CloudPassword;
      }

      set
      {
          _CloudPassword = value;
      }
    }
    private string _PanelDatabasePassword;
    public string PanelDatabasePassword
    {
      get
      {
          return _PanelDatabasePassword;
      }

      set
      {
          _PanelDatabasePassword = value;
      }
    }
    public ServerConfigurationStruct(ProtocolBuffer buffer) : base(buffer)
    {
      _Set = 0;
      _DBVersion = string.Empty;
      // The nested AddressingStruct is built on the same buffer that was passed to this message.
      _Addressing = new AddressingStruct(buffer);
      _RoutingList = null;
      _RoutingListLen = 0;
      _CloudUserName = string.Empty;
      _CloudPassword = string.Empty;
      _PanelDatabasePassword = string.Empty;
    }

    /// <summary>
    /// Writes, in this order: tag 0, tag 1, a tag-2 marker with -1 followed by the Addressing
    /// fields, a tag-3 marker carrying the element count followed by each RoutingListStruct's own
    /// tags, and then the three optional strings. For example, two routes give PutTag(3, ..., 2)
    /// followed by two element writes.
    /// </summary>
    public override void To(ref bool success)
    {
      if(this != null)
      {
        Writer.PutValue(ref success, 0, Set);
        Writer.PutValue(ref success, 1, DBVersion);
        ((TagWriter)Writer).PutTag(ref success, 2, true, -1);
        if (Addressing != null)
          Addressing.To(ref success);
        ((TagWriter)Writer).PutTag(ref success, 3, true, _RoutingListLen);
        // Runs _RoutingListLen times over _RoutingList, so the array must hold at least that many
        // entries. RoutingListCreate guarantees this; an array assigned any other way must match.
        for (int i = 0; i < _RoutingListLen; i++)
        {
          _RoutingList[i].To(ref success);
        }
        if (_CloudUserName != string.Empty)
          Writer.PutValue(ref success, 4, CloudUserName);
        if (_CloudPassword != string.Empty)
          Writer.PutValue(ref success, 5, CloudPassword);
        if (_PanelDatabasePassword != string.Empty)
          Writer.PutValue(ref success, 6, PanelDatabasePassword);
      }
      else
        success = false;
    }

    /// <summary>
    /// Replays the order of To. It reads the tag-2 marker before filling Addressing, and the tag-3
    /// count (with 1024 passed as its bound) before building and filling the list.
    /// </summary>
    public override void From(ref bool success)
    {
      if(this != null)
      {
        Reader.GetValue(ref success, 0, ref _Set, false, 0); 
        Reader.GetValue(ref success, 1, ref _DBVersion, false, ""); 
        ((TagReader)Reader).GetTag(ref success, 2, true, false); 
        // Fills the nested struct that the constructor created, reading its tags 0 and 101 to 108
        // as AddressingStruct.From does on its own.
        _Addressing.From(ref success);
        ((TagReader)Reader).GetTag(ref success, 3, true, ref _RoutingListLen, 1024, false); 
        // Rebuilds the list from the count just read, so any earlier entries are discarded before
        // the element reads. A count of 0 leaves an empty array and skips the loop.
        RoutingListCreate(_RoutingListLen, Buffer);
        for (int i = 0; i < _RoutingListLen; i++)
        {
          _RoutingList[i].From(ref success);
        }
        // The three strings are read with true because To sends them only when they are non-empty.
        Reader.GetValue(ref success, 4, ref _CloudUserName, true, string.Empty); 
        Reader.GetValue(ref success, 5, ref _CloudPassword, true, string.Empty); 
        Reader.GetValue(ref success, 6, ref _PanelDatabasePassword, true, string.Empty); 
      }
      else
        success = false;
    }
  }

  /// <summary>
  /// Asks for server configuration in one of three modes; Mode is the only field, under tag 0.
  /// </summary>
  public class ServerConfigurationRequestStruct : Message
  {
    public const ushort MessageEnum = 59;
    public const uint ProtocolVersion = 20;
    public enum ModeEnum : int
    {
      /// <summary>
      ///  0x%01x  Addressing
      /// </summary>
      M_ADDRESSING = 0,
      /// <summary>
      ///  0x%01x  Routing
      /// </summary>
      M_ROUTING = 1,
      /// <summary>
      ///  0x%01x  All
      /// </summary>
      M_ALL = 2,
    }

    /// <summary>
    /// Stored as a ushort and cast back, so an unlisted number such as 9 comes back as (ModeEnum)9.
    /// </summary>
    private ushort _Mode;
    public ModeEnum Mode
    {
      get
      {
          return (ModeEnum)_Mode;
      }

      set
      {
          _Mode = (ushort)value;
      }
    }
    public ServerConfigurationRequestStruct(ProtocolBuffer buffer) : base(buffer)
    {
      _Mode = 0;
    }

    public override void To(ref bool success)
    {
      if(this != null)
      {
        Writer.PutValue(ref success, 0, (ushort)Mode);
      }
      else
        success = false;
    }

    public override void From(ref bool success)
    {
      if(this != null)
      {
        Reader.GetValue(ref success, 0, ref _Mode, false, 0); 
      }
      else
        success = false;
    }
  }

  /// <summary>
  /// Answers with OK or Error as a ushort under tag 0, which is always written.
  /// </summary>
  public class ServerConfigurationResponseStruct : Message
  {
    public const ushort MessageEnum = 60;
    public const uint ProtocolVersion = 20;
    public enum ResponseTypeEnum : int
    {
      /// <summary>
      ///  0x%01x  OK
      /// </summary>
      RT_OK = 0,
      /// <summary>
      ///  0x%01x  Error
      /// </summary>
      RT_ERROR = 1,
    }

    private ushort _ResponseType;
    public ResponseTypeEnum ResponseType
    {
      get
      {
          return (ResponseTypeEnum)_ResponseType;
      }

      set
      {
          _ResponseType = (ushort)value;
      }
    }
    public ServerConfigurationResponseStruct(ProtocolBuffer buffer) : base(buffer)
    {
      _ResponseType = 0;
    }

    public override void To(ref bool success)
    {
      if(this != null)
      {
        Writer.PutValue(ref success, 0, (ushort)ResponseType);
      }
      else
        success = false;
    }

    public override void From(ref bool success)
    {
      if(this != null)
      {
        Reader.GetValue(ref success, 0, ref _ResponseType, false, 0); 
      }
      else
        success = false;
    }
  }

  /// <summary>
  /// The element type of AudioServerConfigurationStruct's connection array. All three strings are
  /// always written under tags 0 to 2 and read with false.
  /// </summary>
  public class SIPConnectionsStruct : Message
  {
    public const ushort MessageEnum = 62;
    public const uint ProtocolVersion = 20;
    private string _Route;
    public string Route
    {
      get
      {
          return _Route;
      }

      set
      {
          _Route = value;
      }
    }
    private string _Name;
    public string Name
    {
      get
      {
          return _Name;
      }

      set
      {
          _Name = value;
      }
    }
    private string _IPAddress;
    public string IPAddress
    {
      get
      {
          return _IPAddress;
      }

      set
      {
          _IPAddress = value;
      }
    }
    public SIPConnectionsStruct(ProtocolBuffer buffer) : base(buffer)
    {
      _Route = string.Empty;
      _Name = string.Empty;
      _IPAddress = string.Empty;
    }

    public override void To(ref bool success)
    {
      if(this != null)
      {
        Writer.PutValue(ref success, 0, Route);
        Writer.PutValue(ref success, 1, Name);
        Writer.PutValue(ref success, 2, IPAddress);
      }
      else
        success = false;
    }

    public override void From(ref bool success)
    {
      if(this != null)
      {
        Reader.GetValue(ref success, 0, ref _Route, false, ""); 
        Reader.GetValue(ref success, 1, ref _Name, false, ""); 
        Reader.GetValue(ref success, 2, ref _IPAddress, false, ""); 
      }
      else
        success = false;
    }
  }

  /// <summary>
  /// Sends a DBVersion, the nested addressing settings, a SIP port and a list of SIP connections,
  /// using the same marker-and-count layout as ServerConfigurationStruct.
  /// </summary>
  public class AudioServerConfigurationStruct : Message
  {
    public const ushort MessageEnum = 61;
    public const uint ProtocolVersion = 20;
    private string _DBVersion;
    public string DBVersion
    {
      get
      {
          return _DBVersion;
      }

      set
      {
          _DBVersion = value;
      }
    }
    /// <summary>
    /// A read-only property: the nested struct is created once in the constructor and filled in
    /// place by From.
    /// </summary>
    private AddressingStruct _Addressing;
    public AddressingStruct Addressing
    {
      get
      {
          return _Addressing;
      }

    }
    private int _SIPPort;
    public int SIPPort
    {
      get
      {
          return _SIPPort;
      }

      set
      {
          _SIPPort = value;
      }
    }
    /// <summary>
    /// _SIPConnections and _SIPConnectionsLen are null and 0 until SIPConnectionsCreate runs.
    /// </summary>
    private SIPConnectionsStruct[] _SIPConnections; 
    private int _SIPConnectionsLen; 
    /// <summary>
    /// An index at or past the length returns element 0 instead of the requested one.
    /// </summary>
    public SIPConnectionsStruct SIPConnections(int index)
    {
      return index < _SIPConnectionsLen ? _SIPConnections[index] : _SIPConnections[0];
    }
    /// <summary>
    /// Replaces any existing array with size new SIPConnectionsStruct instances over the Buffer
    /// property and sets the matching length.
    /// </summary>
    public void SIPConnectionsCreate(int size, ProtocolBuffer buffer)
    {
      _SIPConnections = new SIPConnectionsStruct[size];
      for (int i = 0; i < size; i++)
        _SIPConnections[i] = new SIPConnectionsStruct(Buffer); 
      _SIPConnectionsLen = size;
    }
    public int SIPConnectionsLength()
    {
      return _SIPConnectionsLen;
    }
    public AudioServerConfigurationStruct(ProtocolBuffer buffer) : base(buffer)
    {
      _DBVersion = string.Empty;
      _Addressing = new AddressingStruct(buffer);
      // SIPPort starts at 5060, but From passes 0 as its last argument. Because To always writes
      // it, 5060 goes out unless it is changed.
      _SIPPort = 5060;
      _SIPConnections = null;
      _SIPConnectionsLen = 0;
    }

    /// <summary>
    /// Writes tag 0, a tag-1 marker with -1 followed by the Addressing fields, tag 2, and then a
    /// tag-3 marker with the connection count followed by each connection's tags 0 to 2.
    /// </summary>
    public override void To(ref bool success)
    {
      if(this != null)
      {
        Writer.PutValue(ref success, 0, DBVersion);
        ((TagWriter)Writer).PutTag(ref success, 1, true, -1);
        if (Addressing != null)
          Addressing.To(ref success);
        Writer.PutValue(ref success, 2, SIPPort);
        ((TagWriter)Writer).PutTag(ref success, 3, true, _SIPConnectionsLen);
        for (int i = 0; i < _SIPConnectionsLen; i++)
        {
          _SIPConnections[i].To(ref success);
        }
      }
      else
        success = false;
    }

    /// <summary>
    /// Reads in the same order as To writes. The connection count under tag 3 is passed a bound of
    /// 500, while routing entries in ServerConfigurationStruct get 1024.
    /// </summary>
    public override void From(ref bool success)
    {
      if(this != null)
      {
        Reader.GetValue(ref success, 0, ref _DBVersion, false, ""); 
        ((TagReader)Reader).GetTag(ref success, 1, true, false); 
        _Addressing.From(ref success);
        Reader.GetValue(ref success, 2, ref _SIPPort, false, 0); 
        ((TagReader)Reader).GetTag(ref success, 3, true, ref _SIPConnectionsLen, 500, false); 
        // Rebuilds the array from the count just read, discarding earlier connections before the
        // element reads fill the new instances.
        SIPConnectionsCreate(_SIPConnectionsLen, Buffer);
        for (int i = 0; i < _SIPConnectionsLen; i++)
        {
          _SIPConnections[i].From(ref success);
        }
      }
      else
        success = false;
    }
  }

  /// <summary>
  /// Requests the audio server configuration. Its ModeEnum has the single member M_ALL = 0, which
  /// is also the constructor value.
  /// </summary>
  public class AudioServerConfigurationRequestStruct : Message
  {
    public const ushort MessageEnum = 63;
    public const uint ProtocolVersion = 20;
    public enum ModeEnum : int
    {
      /// <summary>
      ///  0x%01x  All
      /// </summary>
      M_ALL = 0,
    }

    private ushort _Mode;
    public ModeEnum Mode
    {
      get
      {
          return (ModeEnum)_Mode;
      }

      set
      {
          _Mode = (ushort)value;
      }
    }
    public AudioServerConfigurationRequestStruct(ProtocolBuffer buffer) : base(buffer)
    {
      _Mode = 0;
    }

    public override void To(ref bool success)
    {
      if(this != null)
      {
        Writer.PutValue(ref success, 0, (ushort)Mode);
      }
      else
        success = false;
    }

    public override void From(ref bool success)
    {
      if(this != null)
      {
        Reader.GetValue(ref success, 0, ref _Mode, false, 0); 
      }
      else
        success = false;
    }
  }

  /// <summary>
  /// Answers with OK or Error as a ushort under tag 0, which is always written.
  /// </summary>
  public class AudioServerConfigurationResponseStruct : Message
  {
    public const ushort MessageEnum = 64;
    public const uint ProtocolVersion = 20;
    public enum ResponseTypeEnum : int
    {
      /// <summary>
      ///  0x%01x  OK
      /// </summary>
      RT_OK = 0,
      /// <summary>
      ///  0x%01x  Error
      /// </summary>
      RT_ERROR = 1,
    }

    private ushort _ResponseType;
    public ResponseTypeEnum ResponseType
    {
      get
      {
          return (ResponseTypeEnum)_ResponseType;
      }

      set
      {
          _ResponseType = (ushort)value;
      }
    }
    public AudioServerConfigurationResponseStruct(ProtocolBuffer buffer) : base(buffer)
    {
      _ResponseType = 0;
    }

    public override void To(ref bool success)
    {
      if(this != null)
      {
        Writer.PutValue(ref success, 0, (ushort)ResponseType);
      }
      else
        success = false;
    }

    public override void From(ref bool success)
    {
      if(this != null)
      {
        Reader.GetValue(ref success, 0, ref _ResponseType, false, 0); 
      }
      else
        success = false;
    }
  }

  /// <summary>
  /// Has no fields, so like BlobRequestStruct its To and From make no Writer or Reader calls.
  /// </summary>
  public class VersionRequestStruct : Message
  {
    public const ushort MessageEnum = 65;
    public const uint ProtocolVersion = 20;
    public VersionRequestStruct(ProtocolBuffer buffer) : base(buffer)
    {
    }

    public override void To(ref bool success)
    {
      if(this != null)
      {
      }
      else
        success = false;
    }

    public override void From(ref bool success)
    {
      if(this != null)
      {
      }
      else
        success = false;
    }
  }

}
