/*
 * One row of the dialer reporting table: a panel id, an event mask, then a primary and a secondary
 * dialer target, written and read in that fixed order. Deserialize creates new target objects
 * before reading into them, while Init relies on InitFields alone.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash.Gen1;

internal sealed class DialerTableEntry :
    IFlashSerializable
{

    private byte _panelId;
    private DialerTableEventMask _eventMask;
    private DialerTarget _primaryTarget;
    private DialerTarget _secondaryTarget;

    public byte PanelId
    {
        get => _panelId;
        set => _panelId = value;
    }

    public DialerTableEventMask EventMask
    {
        get => _eventMask;
        set => _eventMask = value;
    }

    public DialerTarget PrimaryTarget
    {
        get => _primaryTarget;
        set => _primaryTarget = value;
    }

    public DialerTarget SecondaryTarget
    {
        get => _secondaryTarget;
        set => _secondaryTarget = value;
    }

    public void Serialize(Stream stream)
    {
        Structure.SerializeInt(
            stream,
            _panelId,
            typeof(byte));
        // The enum mask is passed with byte width, the same width Deserialize uses to read it
        // back.
        Structure.SerializeInt(
            stream,
            _eventMask,
            typeof(byte));
        // Primary goes before secondary; Deserialize reads them in this order, so swapping either
        // side mixes the two targets up.
        _primaryTarget.Serialize(stream);
        _secondaryTarget.Serialize(stream);
    }

    public void Deserialize(Stream stream)
    {
        _panelId = Structure.DeserializeInt<byte>(stream, typeof(byte));
        _eventMask =
            Structure.DeserializeInt<DialerTableEventMask>(stream, typeof(byte));
        // New targets are created, so a deserialized entry never reuses target objects it held
        // before.
        _primaryTarget = new DialerTarget();
        _primaryTarget.Deserialize(stream);
        _secondaryTarget = new DialerTarget();
        _secondaryTarget.Deserialize(stream);
    }

    public void Init()
    {
        Structure.InitFields(this);
    }
}
