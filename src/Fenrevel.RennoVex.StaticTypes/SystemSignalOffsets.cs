/*
 * Offsets for system signal groups; notifications start 0x10000 above troubles, one step in bits
 * 16–23.
 */
namespace Fenrevel.RennoVex.StaticTypes;

internal static class SystemSignalOffsets
{
    internal const int Troubles = 0;

    internal const int Notifications = 0x10000;

    private enum SignalType
    {
        Notification = 1,
    }
}
