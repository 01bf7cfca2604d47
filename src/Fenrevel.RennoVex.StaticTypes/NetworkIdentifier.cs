/*
 * Packs and unpacks a 32-bit identifier: bits 24–31 hold the network type, bits 16–23 the table
 * and bits 0–15 the value. For example, 0x01020003 splits into type 1, table 2 and value 3, and
 * packing those three parts gives 0x01020003 back.
 */
namespace Fenrevel.RennoVex.StaticTypes;

public sealed class NetworkIdentifier
{
    private NetworkIdentifier(uint value)
        : this((NetworkTypeId)(value >> 24), (value >> 16) & 0xff, value & 0xffff)
    {
    }
  
    private NetworkIdentifier(NetworkTypeId networkTypeId, uint table, uint value)
    {
        NetworkTypeId = networkTypeId;
        Table = table;
        Value = value;
    }

    public NetworkTypeId NetworkTypeId { get; }

    public uint Table { get; }

    public uint Value { get; }

    public static implicit operator uint(NetworkIdentifier networkIdentifier)
        => networkIdentifier.Create();

    public static implicit operator NetworkIdentifier(uint identifier)
        => NetworkIdentifier.Create(identifier);

    public static uint Create(NetworkTypeId networkTypeId, uint table, uint value)
        => new NetworkIdentifier(networkTypeId, table, value).Create();

    public static NetworkIdentifier Create(uint identifier)
        => new NetworkIdentifier(identifier);

    /// <summary>
    /// Shifts the parts back into place without masking them, so a round trip holds only while
    /// Table fits in 8 bits and Value fits in 16.
    /// </summary>
    private uint Create()
        => ((uint) NetworkTypeId << 24) | (Table << 16) | Value;
}
