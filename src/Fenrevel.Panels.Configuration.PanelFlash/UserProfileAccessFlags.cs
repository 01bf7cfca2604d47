/*
 * Sixty-four-bit permission set for a user profile, with one bit per action in bits 0 to 12. A
 * value of 0x00600 names exactly Programming and DataTransfer. All bits above 12 have no name.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum UserProfileAccessFlags : ulong
    {
        Reset = 0x00001,
        Silence = 0x00002,
        Acknowledge = 0x00004,
        FireDrill = 0x00008,
        ReviewHistory = 0x00010,
        EnableDisable = 0x00020,
        SetDateTime = 0x00040,
        WalkTest = 0x00080,
        Tools = 0x00100,
        Programming = 0x00200,
        DataTransfer = 0x00400,
        PcConnect = 0x00800,
        PcConnectSupervised = 0x01000,
    }
}
