/*
 * Port speed byte: 0 is Auto, and 1 to 4 each fix a speed and duplex pair.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum PortSpeed : byte
    {
        Auto = 0,
        T100FullDuplex,
        T100HalfDuplex,
        T10FullDuplex,
        T10HalfDuplex,
    }
}
