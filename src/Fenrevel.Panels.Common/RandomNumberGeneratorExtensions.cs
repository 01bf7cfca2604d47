using System;
using System.Security.Cryptography;

namespace Fenrevel.Panels.Common;

internal static class RandomNumberGeneratorExtensions
{
    public static uint GetUInt(this RandomNumberGenerator source)
    {
        var data = new byte[sizeof(uint)];
        source.GetBytes(data);
        return BitConverter.ToUInt32(data, 0);
    }

    public static int GetInt(this RandomNumberGenerator source, int min, int max)
    {
        var value = source.GetUInt();
        // Scales a uniform 32-bit value into the range from min up to, but not including, max. For
        // example, with min 0, max 10 and value 2^31, the result is 5.
        return (int)(min + ((max - min) * (value / ((double)uint.MaxValue + 1))));
    }
}
