/*
 * Names the three services the manager can start or stop.
 */
namespace ServiceManager
{
    internal enum ServiceTarget
    {
        IntelliView,
        Bacnet,
        Modbus
    }
}
