/*
 * Byte values for channel 1: 17 activates it and 0 deactivates it.
 */
using System;

namespace Fenrevel.Panels.Common;

[Flags]
public enum SlcOutputValues : byte
{
    Ch1Activate = 17,
    Ch1Deactivate = 0
}
