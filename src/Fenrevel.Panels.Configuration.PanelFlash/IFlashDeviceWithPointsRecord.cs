/*
 * Extends the device record contract with a settable array of per-point data.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public interface IFlashDeviceWithPointsRecord : IFlashDeviceRecord, IFlashRecord, IFlashSerializable
    {
        PointData[] Points { get; set; }
    }
}
