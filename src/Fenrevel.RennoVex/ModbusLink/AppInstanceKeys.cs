/*
 * Exposes one fixed key string; it uses a block-scoped namespace.
 */
namespace Fenrevel.RennoVex.ModbusLink
{
    public static class AppInstanceKeys
    {
        public static string Link { get; } = "ModbusLink";
    }
}
