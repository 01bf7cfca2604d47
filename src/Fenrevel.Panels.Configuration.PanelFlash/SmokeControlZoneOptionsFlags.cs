/*
 * Sixteen-bit zone options: bit 0 is status LED tracking, and bit 1 allows multiple activations.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum SmokeControlZoneOptionsFlags : UInt16
    {
        EnableStatusLedTracking = 1,
        AllowMultipleActivations = 2,
    }
}
