/*
 * Flash record holding a header and an array of panel references whose serialized length is fixed
 * at ReferenceCount, which is 1. Serialize writes the header and then the array, Deserialize reads
 * them in the same order, and Init allocates a one-element array.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash;

public sealed class ZonePanelReference :
    IFlashRecord,
    IFlashSerializable
{
    /// <summary>
    /// Used for writing, reading and allocation, so changing it changes both the record layout and
    /// the array Init creates.
    /// </summary>
    public static readonly int ReferenceCount = 1;

    private FlashHeader _header;
    private PanelReference[] _panelReferences;

    public FlashHeader Header
    {
        get => _header;
        set => _header = value;
    }

    public PanelReference[] PanelReferences
    {
        get => _panelReferences;
        set => _panelReferences = value;
    }

    public void Serialize(Stream stream)
    {
        _header.Serialize(stream);
        Structure.SerializeArray(
            stream,
            _panelReferences,
            ReferenceCount);
    }

    public void Deserialize(Stream stream)
    {
        _header = new FlashHeader();
        _header.Deserialize(stream);
        _panelReferences = Structure.DeserializeArray<PanelReference>(
            stream,
            ReferenceCount);
    }

    public void Init()
    {
        Structure.InitFields(this);
        PanelReferences = Structure.NewArray<PanelReference>(ReferenceCount);
    }
}
