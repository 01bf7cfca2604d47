/*
 * Holds one signal's type, id, name and time. BuildKey joins the numeric type and the id, so type
 * 3 with id "A" gives "3_A".
 */
using Fenrevel.RennoVex.StaticTypes;
using System;
using System.Globalization;

namespace Fenrevel.FenrevelServer;

public sealed class LocalSignal
{
    public SignalTypeId Type { get; set; }
    public string? Id { get; set; }
    public string? Name { get; set; }
    public DateTime Time { get; set; }

    public static string BuildKey(SignalTypeId type, string id) =>
        string.Format(CultureInfo.InvariantCulture, "{0}_{1}", (int)type, id);
}
