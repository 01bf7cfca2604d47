/*
 * Two remote access levels; Limited is 0 and so is the default.
 */
namespace Fenrevel.Panels.Common;

public enum RemoteMode
{
    Limited,
    Unlimited
}
