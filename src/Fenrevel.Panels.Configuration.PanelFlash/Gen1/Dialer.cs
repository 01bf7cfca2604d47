/*
 * Holds a dialer device's flash record: a device header, then a table of 20 reporting entries,
 * then settings for 2 phone lines. Serialize and Deserialize walk these three parts in the same
 * order and with the same counts, so those counts are part of the stream layout and must agree on
 * both sides. Init gives a blank record with both arrays allocated at full size.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash.Gen1;

internal sealed class Dialer : IFlashDeviceRecord
{
    // number of entries in the table for reporting numeric pager, WinMag (TM), SIA
    private const int DialerTableEntries = 20;
    // Dialer has 2 phone lines
    private const int PhoneLineMaximum = 2;

    /// <summary>
    /// Header and DeviceHeader both go through this field, so it must be non-null before Header is
    /// used; Deserialize always replaces it with a newly read instance.
    /// </summary>
    private PDeviceFlashHeader _deviceHeader;
    private DialerTableEntry[] _dialerTables;
    private PhoneLineConfiguration[] _lineConfigurations;

    public FlashHeader Header
    {
        get => _deviceHeader.Header;
        set => _deviceHeader.Header = value;
    }

    public PDeviceFlashHeader DeviceHeader
    {
        get => _deviceHeader;
        set => _deviceHeader = value;
    }

    public DialerTableEntry[] DialerTables
    {
        get => _dialerTables;
        set => _dialerTables = value;
    }

    public PhoneLineConfiguration[] LineConfigurations
    {
        get => _lineConfigurations;
        set => _lineConfigurations = value;
    }

    public void Serialize(Stream stream)
    {
        _deviceHeader.Serialize(stream);
        // The constant 20 is passed rather than the array's length, so the table size in the
        // stream does not depend on the array.
        Structure.SerializeArray(stream, _dialerTables, DialerTableEntries);
        Structure.SerializeArray(stream, _lineConfigurations, PhoneLineMaximum);
    }

    public void Deserialize(Stream stream)
    {
        _deviceHeader = new PDeviceFlashHeader();
        _deviceHeader.Deserialize(stream);
        _dialerTables = Structure.DeserializeArray<DialerTableEntry>(
            stream, DialerTableEntries);
        _lineConfigurations = Structure.DeserializeArray<PhoneLineConfiguration>(
            stream, PhoneLineMaximum);
    }

    public void Init()
    {
        Structure.InitFields(this);

        // Assigned after InitFields, so these full-size arrays are what Init leaves in place.
        DialerTables = Structure.NewArray<DialerTableEntry>(DialerTableEntries);
        LineConfigurations =
            Structure.NewArray<PhoneLineConfiguration>(PhoneLineMaximum);
    }
}
