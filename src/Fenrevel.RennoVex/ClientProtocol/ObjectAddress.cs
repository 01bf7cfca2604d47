/*
 * Builds and renders object addresses, where a leading '#' marks an internal address. The From...
 * builders prepend that prefix, IsInternal detects it, and the display methods either strip it or
 * put the name in its place. For example, FromServerNumber(3) gives an address beginning '#Server
 * ', and ToInternalAddressDisplay turns '#Server 3' into 'Server 3'.
 */
namespace Fenrevel.RennoVex.ClientProtocol;

public static class ObjectAddress
{
    public static string ServerAddressPrefix { get; } = $"{InternalAddressPrefix}Server ";

    public static string BacnetServerAddressPrefix { get; } = $"{InternalAddressPrefix}BACnet Server ";

    public static string AudioServerAddressPrefix { get; } = $"{InternalAddressPrefix}Audio Server ";

    public static string IntelliViewPanelsAddressPrefix { get; } = $"{InternalAddressPrefix}IntelliView Panels ";

    public static string ZonePlaceholderAddress { get; } = $"{InternalAddressPrefix}Zone";

    public static string FromServerNumber(int number)
        => ServerAddressPrefix + number.ToStringInvariant();

    public static string FromBacnetServerNumber(int number)
        => BacnetServerAddressPrefix + number.ToStringInvariant();

    public static string FromAudioServerNumber(int number)
        => AudioServerAddressPrefix + number.ToStringInvariant();

    public static string FromIntelliViewPanelsNumber(int number)
        => IntelliViewPanelsAddressPrefix + number.ToStringInvariant();

    public static string FromDisplayName(string displayName)
        => InternalAddressPrefix + displayName;

    /// <summary>
    /// Expression-bodied rather than an initialized property, so the prefix properties above can
    /// read it during static initialization even though it is declared after them.
    /// </summary>
    public static string InternalAddressPrefix => "#";

    public static string ServerNameSuffix { get; } = $" Server";

    public static string BacnetServerNameSuffix { get; } = $" BACnet Server";

    public static string AudioServerNameSuffix { get; } = $" Audio Server";

    public static string IntelliViewPanelsNameSuffix { get; } = $" IntelliView Panels";

    /// <summary>
    /// Drops the first InternalAddressPrefix.Length characters without checking that the prefix is
    /// there, so callers should pass only addresses IsInternal accepts. A shorter string, such as
    /// an empty one, throws.
    /// </summary>
    public static string ToInternalAddressDisplay(string address)
        => address[InternalAddressPrefix.Length..];

    public static string ToAddressDisplay(string address)
        => ToAddressDisplay(string.Empty, address);

    public static string ToAddressDisplay(string name, string address)
        => IsInternal(address) ? name.GetDefaultIfEmpty(ToInternalAddressDisplay(address)) : address;
    
    public static string ToNameDisplay(string name, string address)
        => name.GetDefaultIfEmpty(ToAddressDisplay(name, address));

    /// <summary>
    /// AppendIf receives a condition that is true only for non-internal addresses;
    /// ToAddressNameDisplay passes the same condition to PrependIf.
    /// </summary>
    public static string ToNameAddressDisplay(string name, string address)
        => ToNameDisplay(name, address).AppendIf(" : " + address, () => ! IsInternal(address));
    
    public static string ToAddressNameDisplay(string name, string address)
        => ToNameDisplay(name, address).PrependIf(address + " : ", () => ! IsInternal(address));

    /// <summary>
    /// A null address yields false instead of throwing.
    /// </summary>
    public static bool IsInternal(string address)
        => address?.StartsWith(InternalAddressPrefix, StringComparison.InvariantCulture) ?? false;
}
