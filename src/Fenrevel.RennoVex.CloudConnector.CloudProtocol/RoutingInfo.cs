/*
 * Carries a source and a destination string, writing them in indexes 0 and 1 and reading them back
 * from the same indexes; both start as empty strings.
 */
using Fenrevel.RennoVex.Protocols.Runtime;

namespace Fenrevel.RennoVex.CloudConnector.CloudProtocol;

public class RoutingInfo(
  ProtocolBuffer buffer
) : Message(buffer)
{
  public const ushort MessageEnum = 1;
  public const uint ProtocolVersion = 4;

  private string _Source = string.Empty;
  public string Source
  {
    get
    {
      return this._Source;
    }
    set
    {
      this._Source = value;
    }
  }

  private string _Dest = string.Empty;
  public string Dest
  {
    get
    {
      return this._Dest;
    }
    set
    {
      this._Dest = value;
    }
  }

  public override void To(ref bool success)
  {
    if (this != null)
    {
      // Index 0 holds Source and index 1 holds Dest. From reads the same indexes, so a change on
      // one side must be matched on the other.
      this.Writer.PutValue(ref success, 0, this.Source);
      this.Writer.PutValue(ref success, 1, this.Dest);
    }
    else
      success = false;
  }

  public override void From(ref bool success)
  {
    if (this != null)
    {
      this.Reader.GetValue(ref success, 0, ref this._Source, false, string.Empty);
      this.Reader.GetValue(ref success, 1, ref this._Dest, false, string.Empty);
    }
    else
      success = false;
  }
}
