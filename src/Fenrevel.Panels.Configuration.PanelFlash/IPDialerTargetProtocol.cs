/*
 * Protocol byte: 0 to 2 name known protocols, and 255 marks an unrecognized one.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum IPDialerTargetProtocol : byte
    {
        SiaDc09 = 0,
        SiaDc10,
        SiaIpCid,
        UnknownIPProtocol = 255,
    }
}
