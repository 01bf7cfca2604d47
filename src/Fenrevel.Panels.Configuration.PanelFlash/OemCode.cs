/*
 * Thirty-two-bit OEM code with three named values, 1 to 3. Zero has no name.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public enum OemCode : Int32
    {
        Fenrevel = 1,
        Ipa = 2,
        Janus = 3,
    }
}
