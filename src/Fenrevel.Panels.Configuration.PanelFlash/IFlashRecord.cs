/*
 * Contract for serializable records that carry a FlashHeader, which can be both read and set.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public interface IFlashRecord : IFlashSerializable
    {
        FlashHeader Header { get; set; }
    }
}
