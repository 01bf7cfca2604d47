/*
 * Models the displayable properties of a device. DeviceProperties holds a URI, a name, a type
 * resolved through ObjectTypes and a list of property items, and enumerating it yields those
 * items. Each DeviceProperty subclass turns its raw value into a localized DisplayValue in its
 * constructor. Add skips items whose display text is blank, so entries added through it always
 * have something to show.
 */
using System.Collections;
using System.Globalization;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.Localization;

namespace Fenrevel.RennoVex.ClientProtocol;

public class DeviceProperties(ObjectUri uri, string? name, ObjectTypeId deviceType) : IEnumerable<IDeviceProperty>
{
    /// <summary>
    /// Placeholder instance built with a null URI and the default type id.
    /// </summary>
    public static DeviceProperties None { get; } = new(null!, null, default);

    public ICollection<IDeviceProperty> Properties { get; } = new List<IDeviceProperty>();
    public string Uri { get; } = (string)uri;
    public string? Name { get; } = name;
    public ObjectType Type { get; } = ObjectTypes.Get(deviceType);

    protected void Add(IDeviceProperty item)
    {
        if (!string.IsNullOrWhiteSpace(item.DisplayValue))
        {
            Properties.Add(item);
        }
    }

    public IEnumerator<IDeviceProperty> GetEnumerator()
    {
        return Properties.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}

public class DeviceProperty<T> : IDeviceProperty<T>
{
    protected DeviceProperty(string name, T? value)
    {
        Name = name;
        Value = value;
    }

    public string Name { get; }
    public string? DisplayValue { get; protected set; }

    public T? Value { get; protected set; }

    object? IDeviceProperty.Value => Value;
}

public sealed class Flag : DeviceProperty<uint>
{
    public Flag(string name, uint value, uint flag) : base(name, value)
    {
        DisplayValue = GetDisplayValue(value, flag);
    }

    /// <summary>
    /// Shows Yes or No depending on HasFlag(flag) for the stored value.
    /// </summary>
    static string GetDisplayValue(uint value, uint flag) => value.HasFlag(flag)
        ? Resources.Yes
        : Resources.No;
}

public sealed class Text : DeviceProperty<string?>
{
    public Text(string name, string? value) : base(name, value)
    {
        DisplayValue = value;
    }
}

public sealed class Boolean : DeviceProperty<bool>
{
    public Boolean(string name, bool value) : base(name, value)
    {
        DisplayValue = value ? Resources.Yes : Resources.No;
    }
}

public sealed class Number : DeviceProperty<int>
{
    public Number(string name, int value) : base(name, value)
    {
        DisplayValue = value.ToString(CultureInfo.CurrentCulture);
    }

    /// <summary>
    /// The uint is cast to int before formatting.
    /// </summary>
    public Number(string name, uint value) : this(name, (int)value)
    {
    }
}

public sealed class DeviceType : DeviceProperty<int>
{
    public DeviceType(string name, int value) : base(name, value)
    {
        DisplayValue = GetDisplayValue(value);
    }

    static string GetDisplayValue(int value) => ObjectTypes.Get((ObjectTypeId)value).Name;
}

public sealed class Time : DeviceProperty<uint>
{
    public Time(string name, uint value) : base(name, value)
    {
        DisplayValue = GetDisplayValue(value);
    }

    static string GetDisplayValue(uint value) => GetBacnetTime((int)value).ToString("T", CultureInfo.CurrentCulture);

    /// <summary>
    /// Decodes value as HHMMSScc on today's date. For example, 13452000 gives hour 13, minute 45
    /// and second 20, and the last two digits are dropped. An hour above 23 makes the DateTime
    /// constructor throw ArgumentOutOfRangeException.
    /// </summary>
    static DateTime GetBacnetTime(int value)
    {
        var n = DateTime.Now;
        return new(n.Year, n.Month, n.Day, value / 1000000, (value / 10000) % 100, (value / 100) % 100);
    }
}

public sealed class DaysOfWeek : DeviceProperty<int>
{
    public DaysOfWeek(string name, int value) : base(name, value)
    {
        DisplayValue = GetDisplayValue((Days)value);
    }

    [Flags]
    internal enum Days
    {
        Sunday = 0b1,
        Monday = 0b10,
        Tuesday = 0b100,
        Wednesday = 0b1000,
        Thursday = 0b10000,
        Friday = 0b100000,
        Saturday = 0b1000000,
        All = 0b1111111
    }

    /// <summary>
    /// An exact match with All shows Resources.All. Otherwise the names of the set days are joined
    /// with commas, e.g. 0b11 gives Sunday and Monday, and the joined text goes through
    /// GetDefaultIfEmpty with Resources.None. Bits above the seventh are ignored, so 0b11111111 is
    /// not equal to All and lists all seven names.
    /// </summary>
    private static string GetDisplayValue(Days value)
    {
        return value == Days.All
            ? Resources.All
            : string.Join(", ", DayOfWeek.All.Where(day => value.HasFlag(day.Key)).Select(day => day.Value)).GetDefaultIfEmpty(Resources.None);
    }
}

internal static class DayOfWeek
{
    /// <summary>
    /// Maps each single-day flag to its localized name and supplies the names that DaysOfWeek
    /// joins.
    /// </summary>
    private static readonly Dictionary<DaysOfWeek.Days, string> _daysOfWeek = new()
    {
        { DaysOfWeek.Days.Sunday, Resources.Sunday },
        { DaysOfWeek.Days.Monday, Resources.Monday },
        { DaysOfWeek.Days.Tuesday, Resources.Tuesday },
        { DaysOfWeek.Days.Wednesday, Resources.Wednesday },
        { DaysOfWeek.Days.Thursday, Resources.Thursday },
        { DaysOfWeek.Days.Friday, Resources.Friday },
        { DaysOfWeek.Days.Saturday, Resources.Saturday },
    };

    public static IEnumerable<KeyValuePair<DaysOfWeek.Days, string>> All => _daysOfWeek;
}
