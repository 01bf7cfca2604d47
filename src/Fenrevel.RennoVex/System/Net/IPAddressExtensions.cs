/*
 * Adds IP helpers to the System.Net namespace: a locality check that returns false on null or on
 * any exception, and a SIP URI builder.
 */
using Fenrevel.RennoVex.Util;
using System.Diagnostics.CodeAnalysis;

namespace System.Net;

public static partial class IPAddressExtensions
{
    public static bool IsLocal([NotNullWhen(true)] this IPAddress? source)
    {
        try
        {
            return IPUtilities.IsLocalAddress(source!.ToString());
        }
        catch
        {
            return false;
        }
    }

    public static string ToSipIPAddress(this string ipAddress, int port) 
    {
        return $"sip:{ipAddress}:{port}";
    }
}
