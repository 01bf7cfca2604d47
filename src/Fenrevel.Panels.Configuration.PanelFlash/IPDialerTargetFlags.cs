/*
 * The low two bits hold a reporting granularity of 0, 1 or 2, and bit 3 is a separate flag for
 * tests.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum IPDialerTargetFlags : byte
    {
        ReportByPanel = 0,
        ReportByZone = 1,
        ReportByPoint = 2,
        ReportTests = 8,
        /// <summary>
        /// Masking a value with 3 isolates the granularity. For example, 10 &amp; 3 = 2, which is
        /// ReportByPoint, and in 10 the ReportTests bit (8) is also set.
        /// </summary>
        ReportByMask = 3,
    }
}
