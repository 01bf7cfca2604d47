/*
 * Register numbers: Status is 4 and Output is 5.
 */
namespace Fenrevel.Panels.Common;

public enum SlcRegisters
{
    Status = 4,
    Output = 5
}
