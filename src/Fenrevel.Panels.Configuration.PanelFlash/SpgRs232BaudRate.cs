/*
 * Byte codes 1 to 7 for baud rates. Default is an alias for Baud9600, which is code 3.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum SpgRs232BaudRate : byte
    {
        Baud1200 = 1,
        Baud2400,
        Baud9600,
        Baud19200,
        Baud38400,
        Baud57600,
        Baud115200,

        Default = Baud9600,
    }
}
