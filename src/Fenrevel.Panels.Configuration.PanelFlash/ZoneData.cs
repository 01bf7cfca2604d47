/*
 * Settings for one zone: a fixed-length name, then styles, flags, a count, several sensitivity
 * bytes, timers and two output patterns. Serialize writes them in declaration order and
 * Deserialize reads them back in the same order with no markers between fields, so each field's
 * position depends on the widths of the fields before it. Counting one byte per byte-width call
 * and two per ushort call, the numeric fields after the 21-character name come to 22 bytes: twelve
 * byte fields (12), a ushort (2), two bytes (2), two ushorts (4) and two pattern bytes (2).
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash;

public sealed class ZoneData :
    IFlashSerializable
{
    /// <summary>
    /// Character length used for Name on both write and read.
    /// </summary>
    public static readonly int StandardTextLength = 21;
    /// <summary>
    /// Bounds and default for low-temperature sensitivity, available to callers. Nothing in this
    /// class checks them, so LowTempHeatSensitivity and Deserialize accept any byte from 0 to 255.
    /// </summary>
    public static readonly byte MinLowTempSensitivity = 0;
    public static readonly byte MaxLowTempSensitivity = 135;
    public static readonly byte DefaultLowTempSensitivity = 40;

    private string _name;
    private ZoneStyle _zoneStyle;
    private AbortSwitchStyle _abortSwitchStyle;
    private ZoneFlags _flags;
    private byte _alarmCount;
    private byte _daySensitivity;
    private byte _nightSensitivity;
    private byte _heatSensitivity;
    private byte _comboHeatSensitivity;
    private byte _lowTempHeatSensitivity;
    /// <summary>
    /// The timers held as bytes can only hold 0..255; this class does not set their unit.
    /// </summary>
    private byte _preDischargeTimer;
    private byte _manualReleaseDischargeTimer;
    private byte _soakTime;
    /// <summary>
    /// One of three timers held as a ushort, the others being bytes; for every numeric field, the
    /// width Serialize passes matches the type declared here.
    /// </summary>
    private ushort _autoSilenceTimer;
    private byte _autoUnsilenceTimer;
    private byte _silenceInhibitTimer;
    private ushort _restoreDelayTimer;
    private ushort _activationDelayTimer;
    /// <summary>
    /// Both patterns use the same enum type and are each passed with byte width.
    /// </summary>
    private ZoneOutputPattern _preDischargeOutputPattern;
    private ZoneOutputPattern _outputPattern;

    public string Name
    {
        get => _name;
        set => _name = value;
    }

    public ZoneStyle ZoneStyle
    {
        get => _zoneStyle;
        set => _zoneStyle = value;
    }

    public AbortSwitchStyle AbortSwitchStyle
    {
        get => _abortSwitchStyle;
        set => _abortSwitchStyle = value;
    }

    public ZoneFlags Flags
    {
        get => _flags;
        set => _flags = value;
    }

    public byte AlarmCount
    {
        get => _alarmCount;
        set => _alarmCount = value;
    }

    public byte DaySensitivity
    {
        get => _daySensitivity;
        set => _daySensitivity = value;
    }

    public byte NightSensitivity
    {
        get => _nightSensitivity;
        set => _nightSensitivity = value;
    }

    public byte HeatSensitivity
    {
        get => _heatSensitivity;
        set => _heatSensitivity = value;
    }

    public byte ComboHeatSensitivity
    {
        get => _comboHeatSensitivity;
        set => _comboHeatSensitivity = value;
    }

    public byte LowTempHeatSensitivity
    {
        get => _lowTempHeatSensitivity;
        set => _lowTempHeatSensitivity = value;
    }

    public byte PreDischargeTimer
    {
        get => _preDischargeTimer;
        set => _preDischargeTimer = value;
    }

    public byte ManualReleaseDischargeTimer
    {
        get => _manualReleaseDischargeTimer;
        set => _manualReleaseDischargeTimer = value;
    }

    public byte SoakTime
    {
        get => _soakTime;
        set => _soakTime = value;
    }

    public ushort AutoSilenceTimer
    {
        get => _autoSilenceTimer;
        set => _autoSilenceTimer = value;
    }

    public byte AutoUnsilenceTimer
    {
        get => _autoUnsilenceTimer;
        set => _autoUnsilenceTimer = value;
    }

    public byte SilenceInhibitTimer
    {
        get => _silenceInhibitTimer;
        set => _silenceInhibitTimer = value;
    }

    public ushort RestoreDelayTimer
    {
        get => _restoreDelayTimer;
        set => _restoreDelayTimer = value;
    }

    public ushort ActivationDelayTimer
    {
        get => _activationDelayTimer;
        set => _activationDelayTimer = value;
    }

    public ZoneOutputPattern PreDischargeOutputPattern
    {
        get => _preDischargeOutputPattern;
        set => _preDischargeOutputPattern = value;
    }

    public ZoneOutputPattern OutputPattern
    {
        get => _outputPattern;
        set => _outputPattern = value;
    }

    public void Serialize(Stream stream)
    {
        Structure.SerializeString(
            stream,
            _name,
            StandardTextLength);
        // Enum fields go through the same integer writer as the plain bytes, each with byte width.
        Structure.SerializeInt(
            stream,
            _zoneStyle,
            typeof(byte));
        Structure.SerializeInt(
        stream,
        _abortSwitchStyle,
        typeof(byte));
        Structure.SerializeInt(
        stream,
        _flags,
        typeof(byte));
        Structure.SerializeInt(
        stream,
        _alarmCount,
        typeof(byte));
        Structure.SerializeInt(
        stream,
        _daySensitivity,
        typeof(byte));
        Structure.SerializeInt(
        stream,
        _nightSensitivity,
        typeof(byte));
        Structure.SerializeInt(
        stream,
        _heatSensitivity,
        typeof(byte));
        Structure.SerializeInt(
        stream,
        _comboHeatSensitivity,
        typeof(byte));
        Structure.SerializeInt(
        stream,
        _lowTempHeatSensitivity,
        typeof(byte));
        Structure.SerializeInt(
        stream,
        _preDischargeTimer,
        typeof(byte));
        Structure.SerializeInt(
        stream,
        _manualReleaseDischargeTimer,
        typeof(byte));
        Structure.SerializeInt(
        stream,
        _soakTime,
        typeof(byte));
        // This width must stay ushort to match the read of _autoSilenceTimer in Deserialize;
        // otherwise every later field would shift.
        Structure.SerializeInt(
        stream,
        _autoSilenceTimer,
        typeof(ushort));
        Structure.SerializeInt(
        stream,
        _autoUnsilenceTimer,
        typeof(byte));
        Structure.SerializeInt(
        stream,
        _silenceInhibitTimer,
        typeof(byte));
        Structure.SerializeInt(
        stream,
        _restoreDelayTimer,
        typeof(ushort));
        // The last ushort field; only the two pattern bytes follow it.
        Structure.SerializeInt(
        stream,
        _activationDelayTimer,
        typeof(ushort));
        Structure.SerializeInt(
        stream,
        _preDischargeOutputPattern,
        typeof(byte));
        Structure.SerializeInt(
        stream,
        _outputPattern,
        typeof(byte));
    }

    public void Deserialize(Stream stream)
    {
        // Reads mirror Serialize field for field, so a new field must go in at the same position
        // in both methods.
        _name = Structure.DeserializeString(stream, StandardTextLength);
        _zoneStyle =
            Structure.DeserializeInt<ZoneStyle>(stream, typeof(byte));
        _abortSwitchStyle =
            Structure.DeserializeInt<AbortSwitchStyle>(stream, typeof(byte));
        _flags =
            Structure.DeserializeInt<ZoneFlags>(stream, typeof(byte));
        _alarmCount =
            Structure.DeserializeInt<byte>(stream, typeof(byte));
        _daySensitivity =
            Structure.DeserializeInt<byte>(stream, typeof(byte));
        _nightSensitivity =
            Structure.DeserializeInt<byte>(stream, typeof(byte));
        _heatSensitivity =
            Structure.DeserializeInt<byte>(stream, typeof(byte));
        _comboHeatSensitivity =
            Structure.DeserializeInt<byte>(stream, typeof(byte));
        _lowTempHeatSensitivity =
            Structure.DeserializeInt<byte>(stream, typeof(byte));
        _preDischargeTimer =
            Structure.DeserializeInt<byte>(stream, typeof(byte));
        _manualReleaseDischargeTimer =
            Structure.DeserializeInt<byte>(stream, typeof(byte));
        _soakTime =
            Structure.DeserializeInt<byte>(stream, typeof(byte));
        _autoSilenceTimer =
            Structure.DeserializeInt<ushort>(stream, typeof(ushort));
        _autoUnsilenceTimer =
            Structure.DeserializeInt<byte>(stream, typeof(byte));
        _silenceInhibitTimer =
            Structure.DeserializeInt<byte>(stream, typeof(byte));
        _restoreDelayTimer =
            Structure.DeserializeInt<ushort>(stream, typeof(ushort));
        _activationDelayTimer =
            Structure.DeserializeInt<ushort>(stream, typeof(ushort));
        // The pre-discharge pattern is read before the output pattern, the same order Serialize
        // writes them.
        _preDischargeOutputPattern =
            Structure.DeserializeInt<ZoneOutputPattern>(stream, typeof(byte));
        _outputPattern =
            Structure.DeserializeInt<ZoneOutputPattern>(stream, typeof(byte));
    }

    public void Init()
    {
        // There are no arrays here, so InitFields alone prepares a blank zone.
        Structure.InitFields(this);
    }
}
