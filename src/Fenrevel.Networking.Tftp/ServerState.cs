/*
 * Server state enumeration with only the Initial value.
 */
namespace Fenrevel.Networking.Tftp;

internal enum ServerState
{
    Initial,
}
