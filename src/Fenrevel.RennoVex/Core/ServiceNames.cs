/*
 * Three link service names stored as static read-only strings. The BACnet name differs in case
 * from the BacnetLink key in AppInstanceKeys.
 */
namespace Fenrevel.RennoVex.Core;

public static class ServiceNames
{
    public static readonly string IntelliViewLink = "IntelliViewLink";

    public static readonly string BacnetLink = "BACnetLink";

    public static readonly string ModbusLink = "ModbusLink";
}
