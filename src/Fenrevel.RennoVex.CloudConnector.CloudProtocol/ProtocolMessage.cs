/*
 * Encodes and decodes an envelope message made of four header fields (token, transaction id, flags
 * and message type) followed by one payload message. The payload's class is picked from the
 * message type. Setting MessageType, or decoding, calls CreateData, which replaces the shared
 * _subClass field with a fresh payload object built on the same ProtocolBuffer, so header and
 * payload go through one buffer. The typed accessor properties expose that payload only when its
 * runtime type matches exactly. To and From mirror each other: header in indexes 0 to 3, then the
 * tag at index 4, then the payload.
 */
using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.RennoVex.CloudConnector.CloudProtocol;

public partial class ProtocolMessage(
  ProtocolBuffer buffer
) : Message(buffer)
{
  public const ushort MessageEnum = 1;
  public const uint ProtocolVersion = 4;

  /// <summary>
  /// Current payload. It is null until a known MessageType is set or decoded, and it is reset each
  /// time CreateData runs, so a payload built for an earlier type is dropped along with its field
  /// values.
  /// </summary>
  private Message _subClass;

  private string _Token = string.Empty;
  public string Token
  {
    get
    {
      return this._Token;
    }
    set
    {
      this._Token = value;
    }
  }

  private uint _Tid;
  public uint Tid
  {
    get
    {
      return this._Tid;
    }
    set
    {
      this._Tid = value;
    }
  }

  private uint _Flags;
  public uint Flags
  {
    get
    {
      return this._Flags;
    }
    set
    {
      this._Flags = value;
    }
  }

  private ushort _MessageType;
  public ushort MessageType
  {
    get
    {
      return this._MessageType;
    }
    set
    {
      this._MessageType = value;
      // Every assignment rebuilds the payload, even when the value is unchanged, and discards
      // payload fields already filled in. The success flag is local and ignored, so an unknown
      // type just leaves no payload rather than reporting failure.
      bool a = true;
      this.CreateData(ref a);
    }
  }

  public MessageAckStruct MessageAck
  {
    get
    {
      // The check uses exact type equality. For example, after MessageType = 2 only MessageAck
      // returns the object, and Heartbeat and every other accessor return null.
      if (this._subClass == null || this._subClass.GetType() != typeof(MessageAckStruct))
      {
        return null;
      }

      return (MessageAckStruct) this._subClass;
    }
  }

  public HeartbeatStruct Heartbeat
  {
    get
    {
      if (this._subClass == null || this._subClass.GetType() != typeof(HeartbeatStruct))
      {
        return null;
      }

      return (HeartbeatStruct) this._subClass;
    }
  }

  public RegistrationStruct Registration
  {
    get
    {
      if (this._subClass == null || this._subClass.GetType() != typeof(RegistrationStruct))
      {
        return null;
      }

      return (RegistrationStruct) this._subClass;
    }
  }

  public PanelDefinitionsStruct PanelDefinitions
  {
    get
    {
      if (this._subClass == null || this._subClass.GetType() != typeof(PanelDefinitionsStruct))
      {
        return null;
      }

      return (PanelDefinitionsStruct) this._subClass;
    }
  }

  public SignalStruct Signal
  {
    get
    {
      if (this._subClass == null || this._subClass.GetType() != typeof(SignalStruct))
      {
        return null;
      }

      return (SignalStruct) this._subClass;
    }
  }

  public SignalSetNormalStruct SignalSetNormal
  {
    get
    {
      if (this._subClass == null || this._subClass.GetType() != typeof(SignalSetNormalStruct))
      {
        return null;
      }

      return (SignalSetNormalStruct) this._subClass;
    }
  }

  public SignalClearStruct SignalClear
  {
    get
    {
      if (this._subClass == null || this._subClass.GetType() != typeof(SignalClearStruct))
      {
        return null;
      }

      return (SignalClearStruct) this._subClass;
    }
  }

  public SignalCurrentStatusStruct SignalCurrentStatus
  {
    get
    {
      if (this._subClass == null || this._subClass.GetType() != typeof(SignalCurrentStatusStruct))
      {
        return null;
      }

      return (SignalCurrentStatusStruct) this._subClass;
    }
  }

  public InformationStruct Information
  {
    get
    {
      if (this._subClass == null || this._subClass.GetType() != typeof(InformationStruct))
      {
        return null;
      }

      return (InformationStruct) this._subClass;
    }
  }

  public CommandStruct Command
  {
    get
    {
      if (this._subClass == null || this._subClass.GetType() != typeof(CommandStruct))
      {
        return null;
      }

      return (CommandStruct) this._subClass;
    }
  }

  public BlobStruct Blob
  {
    get
    {
      if (this._subClass == null || this._subClass.GetType() != typeof(BlobStruct))
      {
        return null;
      }

      return (BlobStruct) this._subClass;
    }
  }

  public MessageSegmentStruct MessageSegment
  {
    get
    {
      if (this._subClass == null || this._subClass.GetType() != typeof(MessageSegmentStruct))
      {
        return null;
      }

      return (MessageSegmentStruct) this._subClass;
    }
  }

  public BlobCancelRequestStruct BlobCancelRequest
  {
    get
    {
      if (this._subClass == null || this._subClass.GetType() != typeof(BlobCancelRequestStruct))
      {
        return null;
      }

      return (BlobCancelRequestStruct) this._subClass;
    }
  }

  public CommissionInfoStruct CommissionInfoMessage
  {
    get
    {
      if (this._subClass == null || this._subClass.GetType() != typeof(CommissionInfoStruct))
      {
        return null;
      }

      return (CommissionInfoStruct) this._subClass;
    }
  }

  public CommissionRequestStruct CommissionRequestMessage
  {
    get
    {
      if (this._subClass == null || this._subClass.GetType() != typeof(CommissionRequestStruct))
      {
        return null;
      }
      return (CommissionRequestStruct) this._subClass;
    }
  }

  /// <summary>
  /// Maps MessageType to a payload class, stores the new instance in _subClass and returns it. For
  /// example, 30 gives a BlobStruct. Values with no case, such as 0, 1 or 5, set success to false
  /// and return null. Both the MessageType setter and From depend on this mapping.
  /// </summary>
  public override Message CreateData(
    ref bool success
  )
  {
    // Cleared first so that a failed lookup never leaves the previous payload attached.
    this._subClass = null;
    var num = this.MessageType;
    switch (num)
    {
      case 2:
        return this._subClass = new MessageAckStruct(this.Buffer);
      case 3:
        return this._subClass = new HeartbeatStruct(this.Buffer);
      case 4:
        return this._subClass = new RegistrationStruct(this.Buffer);
      case 7:
        return this._subClass = new PanelDefinitionsStruct(this.Buffer);
      case 9:
        return this._subClass = new SignalStruct(this.Buffer);
      case 10:
        return this._subClass = new SignalSetNormalStruct(this.Buffer);
      case 11:
        return this._subClass = new SignalClearStruct(this.Buffer);
      case 12:
        return this._subClass = new SignalCurrentStatusStruct(this.Buffer);
      case 16:
        return this._subClass = new InformationStruct(this.Buffer);
      case 21:
        return this._subClass = new CommandStruct(this.Buffer);
      case 30:
        return this._subClass = new BlobStruct(this.Buffer);
      case 36:
        return this._subClass = new MessageSegmentStruct(this.Buffer);
      case 37:
        return this._subClass = new BlobCancelRequestStruct(this.Buffer);
      case 38:
        return this._subClass = new CommissionInfoStruct(this.Buffer);
      case 39:
        return this._subClass = new CommissionRequestStruct(this.Buffer);
      default:
        success = false;
        return null;
    }
  }

  public override void To(ref bool success)
  {
    if (this != null)
    {
      // Header values go to indexes 0 to 3, the same indexes From reads them from.
      this.Writer.PutValue(ref success, 0, this.Token);
      this.Writer.PutValue(ref success, 1, this.Tid);
      this.Writer.PutValue(ref success, 2, this.Flags);
      this.Writer.PutValue(ref success, 3, this.MessageType);
      // Tag 4 is written before the payload's own fields. When no payload exists, because the type
      // is unknown, the tag is still written but nothing follows it.
      this.Writer.PutTag(ref success, 4, true);
      this._subClass?.To(ref success);
    }
    else
      success = false;
  }

  public override void From(ref bool success)
  {
    if (this != null)
    {
      // Values are read straight into the backing fields. This bypasses the MessageType setter, so
      // the payload is created only once, by the CreateData call below.
      this.Reader.GetValue(ref success, 0, ref this._Token, false, string.Empty);
      this.Reader.GetValue(ref success, 1, ref this._Tid, false, 0U);
      this.Reader.GetValue(ref success, 2, ref this._Flags, false, 0U);
      this.Reader.GetValue(ref success, 3, ref this._MessageType, false, (ushort) 0);
      this.Reader.GetTag(ref success, 4, true);
      // The payload class is chosen from the type just decoded. An unknown type sets success to
      // false and skips payload decoding; a type-5 message, for example, yields only its header.
      if (this.CreateData(ref success) != null)
      {
        this._subClass.From(ref success);
      }
    }
    else
      success = false;
  }
}
