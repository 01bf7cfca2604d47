/*
 * Silence levels; Unsilenced is 0, so an unset value reads as unsilenced.
 */
namespace Fenrevel.Panels.Common;

public enum SilenceState
{
    Unsilenced, 
    Partial, 
    Full
}
