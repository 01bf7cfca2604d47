/*
 * Gives each network a block 16777216 wide whose top byte equals its NetworkTypeId value.
 */
using System;

namespace Fenrevel.RennoVex.StaticTypes
{
	static class NetworkOffsets
	{
		internal const Int32 Common = 0;
		internal const Int32 System = (1 << 24);
		internal const Int32 Fenrevel = (2 << 24);
		internal const Int32 Bacnet = (3 << 24);
		internal const Int32 Audio = (4 << 24);
	}
}
