/*
 * Reads and writes exactly MaximumPsn1000Eols (8) ushort resistor values. Init allocates all eight
 * as zero, so Serialize has a full array even before any value is set.
 */
namespace Fenrevel.Panels.Configuration.PanelFlash;

public sealed class EolPoints : IFlashSerializable
{
    public static readonly int MaximumPsn1000Eols = 8;

    private ushort[] _eolResistorValues;

    public ushort[] EolResistorValues
    {
        get => _eolResistorValues;
        set => _eolResistorValues = value;
    }

    public void Serialize(Stream stream)
    {
        Structure.SerializeIntArray(stream, _eolResistorValues, MaximumPsn1000Eols, typeof(ushort));
    }

    public void Deserialize(Stream stream)
    {
        _eolResistorValues = Structure.DeserializeIntArray<ushort>(stream, MaximumPsn1000Eols, typeof(ushort));
    }

    public void Init()
    {
        Structure.InitFields(this);

        EolResistorValues = new ushort[MaximumPsn1000Eols];
    }
}
