/*
 * Parses a UTF-8, comma-separated device report into per-point records that can be looked up by
 * address. DSDB.Parse drops the first line and hands each following CRLF-separated line to
 * DSEntry.Parse. DSEntry.Parse splits the line and lets the photo, heat and CO classes copy their
 * fixed column ranges. Entries are stored under PLink * 256 + Point, so Get with the same two
 * numbers finds them.
 */
using System.Text;

namespace Fenrevel.Panels.Common;

public sealed class DSPhotoData
{
    public string? Current { get; set; }

    public string? Peak { get; set; }

    public string? DaySensitivity { get; set; }

    public string? NightSensitivity { get; set; }

    public string? Drift { get; set; }

    public string? DriftLimit { get; set; }

    public string? DriftAlert { get; set; }

    public string? NFPACompliant { get; set; }

    /// <summary>
    /// Copies columns 3 to 10 of the split record; DSEntry.Parse has already checked that there are
    /// at least 29 columns.
    /// </summary>
    public bool Parse(string[] v)
    {
        Current = v[3];
        Peak = v[4];
        DaySensitivity = v[5];
        NightSensitivity = v[6];
        Drift = v[7];
        DriftLimit = v[8];
        DriftAlert = v[9];
        NFPACompliant = v[10];
        return true;
    }
}

public sealed class DSHeatData
{
    public string? Current { get; set; }

    public string? Peak { get; set; }

    public string? AlarmSetPoint { get; set; }

    public string? LowSetPoint { get; set; }

    public string? LowPeak { get; set; }

    public string? RORPeak { get; set; }

    /// <summary>
    /// Copies columns 11 to 16.
    /// </summary>
    public bool Parse(string[] v)
    {
        Current = v[11];
        Peak = v[12];
        AlarmSetPoint = v[13];
        LowSetPoint = v[14];
        LowPeak = v[15];
        RORPeak = v[16];
        return true;
    }
}

public sealed class DSCOData
{
    public string? Current { get; set; }

    public string? Peak { get; set; }

    public string? SeventyPPMTimer { get; set; }

    public string? SeventyPPMPeak { get; set; }

    public string? OneFiftyPPMTimer { get; set; }

    public string? OneFiftyPPMPeak { get; set; }

    public string? FourHundredPPMTimer { get; set; }

    public string? FourHundredPPMPeak { get; set; }

    public string? LifeRemaining { get; set; }

    /// <summary>
    /// Copies columns 17 to 25.
    /// </summary>
    public bool Parse(string[] v)
    {
        Current = v[17];
        Peak = v[18];
        SeventyPPMTimer = v[19];
        SeventyPPMPeak = v[20];
        OneFiftyPPMTimer = v[21];
        OneFiftyPPMPeak = v[22];
        FourHundredPPMTimer = v[23];
        FourHundredPPMPeak = v[24];
        LifeRemaining = v[25];
        return true;
    }
}

public sealed class DSEntry
{
    public int PLink { get; set; }

    public int Point { get; set; }

    public string? Type { get; set; }

    public DSPhotoData? Photo { get; set; }

    public DSHeatData? Heat { get; set; }

    public DSCOData? CO { get; set; }

    public string? RunTime { get; set; }

    public string? Protocol { get; set; }

    public string? DeviceDate { get; set; }

    public string? SmartBaseDate { get; set; }

    /// <summary>
    /// Clear runs first so that Photo, Heat and CO exist before their Parse calls. A line with
    /// fewer than 29 fields returns false before PLink and Point are set.
    /// </summary>
    public bool Parse(string value)
    {
        Clear();
        var v2 = value.Split(',');
        if (v2.Length < 29)
        {
            return false;
        }

        PLink = 0;
        Point = 0;
        // Column 0 holds plink:point, so 3:17 gives PLink 3 and Point 17; a part that is not
        // numeric becomes 0.
        var v3 = v2[0].Split(':');
        if (v3.Length == 2)
        {
            int.TryParse(v3[0], out var v);
            PLink = v;
            int.TryParse(v3[1], out v);
            Point = v;
        }

        Type = v2[1];
        Photo!.Parse(v2);
        Heat!.Parse(v2);
        CO!.Parse(v2);
        RunTime = v2[26];
        Protocol = v2[27];
        // Columns 29 and 30 are optional; columns 2 and 28 are not read.
        if (v2.Length >= 30 )
        {
                DeviceDate = v2[29];
        }
        if (v2.Length >= 31)
        {
               SmartBaseDate = v2[30];
        }

        return true;
    }

    /// <summary>
    /// Replaces the three reading objects and empties run time and protocol; Type, the dates and
    /// the address numbers keep their values.
    /// </summary>
    public void Clear()
    {
        Photo = new DSPhotoData();
        Heat = new DSHeatData();
        CO = new DSCOData();
        RunTime = string.Empty;
        Protocol = string.Empty;
    }
}

public sealed class DSDB
{
    /// <summary>
    /// Keyed by PLink * 256 + Point, so address 2:5 is key 517; a later line with the same address
    /// replaces the earlier entry.
    /// </summary>
    private readonly Dictionary<int, DSEntry> _entries = new();
    private string? _str;

    /// <summary>
    /// The decoded text is kept until Parse consumes it.
    /// </summary>
    public DSDB(byte[] data) => _str = Encoding.UTF8.GetString(data);

    public void Parse()
    {
        if (_str != null)
        {
            // Everything before the first CRLF is skipped as a heading line; text with no CRLF at
            // all gives no entries.
            var crIdx = _str.IndexOf("\r\n", StringComparison.InvariantCulture);
            if (crIdx >= 0)
            {
                _str = _str[crIdx..];

                var nonCrIdx = _str.IndexNotOf("\r\n");
                if (nonCrIdx >= 0)
                {
                    _str = _str[nonCrIdx..];
                    crIdx = _str.IndexOf("\r\n", StringComparison.InvariantCulture);
                    while (crIdx >= 0)
                    {
                        var fgs = _str[..crIdx];
                        var entry = new DSEntry();
                        // The result of Parse is not checked, so a line with fewer than 29 fields
                        // still becomes an entry, under key 0.
                        entry.Parse(fgs);
                        var offset = entry.PLink * 256 + entry.Point;
                        _entries[offset] = entry;
                        nonCrIdx = _str.IndexNotOf("\r\n", crIdx);
                        if (nonCrIdx >= 0)
                        {
                            _str = _str[nonCrIdx..];
                        }
                        else
                        {
                            _str = string.Empty;
                        }

                        crIdx = _str.IndexOf("\r\n", StringComparison.InvariantCulture);
                    }

                    // A final line without a trailing CRLF is parsed here.
                    if (_str.Length > 0)
                    {
                        var entry = new DSEntry();
                        entry.Parse(_str);
                        var offset = entry.PLink * 256 + entry.Point;
                        _entries[offset] = entry;
                    }
                }
            }

            // Setting the text to null makes any later Parse call do nothing.
            _str = null;
        }
    }

    /// <summary>
    /// Resets each entry's readings but keeps the entries and their keys.
    /// </summary>
    public void Clear()
    {
        foreach (var x in _entries)
        {
            x.Value.Clear();
        }
    }

    /// <summary>
    /// Returns null when no line had that address.
    /// </summary>
    public DSEntry? Get(int pLinkAddr, int pointAddr)
    {
        var offset = pLinkAddr * 256 + pointAddr;
        return _entries.TryGetValue(offset, out var rv) ? rv : null;
    }
}
