/*
 * Starting offset for device types within the audio network block.
 */
using System;

namespace Fenrevel.RennoVex.StaticTypes
{
	static class AudioOffsets
	{
		internal const Int32 Device = 0;
	}
}
