/*
 * Single byte-sized timeout constant, StandardRelayWriteTime, with the value 12.
 */
namespace Fenrevel.Panels.Common;

public enum SlcTimeouts : byte
{
    StandardRelayWriteTime = 12
}
