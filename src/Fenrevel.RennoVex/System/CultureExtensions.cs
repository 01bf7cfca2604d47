/*
 * Sets only the calling thread's formatting and UI cultures to en-US, and returns that culture so
 * callers can reuse it, for example for WPF language metadata.
 */
using System.Windows.Markup;
using System.Globalization;
using System.Threading;
using System.Windows;

namespace System;

public static class CultureExtensions
{
    public static CultureInfo EnforceEnglishCulture()
    {
        var culture = CultureInfo.GetCultureInfo("en-US");
        Thread.CurrentThread.CurrentCulture = culture;
        Thread.CurrentThread.CurrentUICulture = culture;

        return culture;
    }
}
