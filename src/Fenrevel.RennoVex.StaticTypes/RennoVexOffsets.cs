using System;

namespace Fenrevel.RennoVex.StaticTypes
{
	/// <summary>
	/// The RennoVex system object types start at NetworkOffsets.System plus this offset.
	/// </summary>
	static class RennoVexOffsets
	{
		internal const Int32 System = 0;
	}
}
