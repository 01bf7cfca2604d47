/*
 * Ch1Mask (3) covers both channel-1 bits; Unknown (-1) sets every bit.
 */
using System;

namespace Fenrevel.Panels.Common;

[Flags]
public enum SlcInputStates
{
    Unknown = -1,
    Ch1Mask = 3,
    Ch1InputShorted = 1,
    Ch1Trouble = 2
}
