/*
 * Record contract that adds a device header on top of the flash header and the serialization
 * members.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public interface IFlashDeviceRecord : IFlashRecord, IFlashSerializable
    {
        PDeviceFlashHeader DeviceHeader { get; set; }
    }
}
