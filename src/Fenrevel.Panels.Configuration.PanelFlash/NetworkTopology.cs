/*
 * Byte topology code: 0 is ClassN, 1 is ClassB and 2 is ClassA.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum NetworkTopology : byte
    {
        ClassN = 0,
        ClassB = 1,
        ClassA = 2,
    }
}
