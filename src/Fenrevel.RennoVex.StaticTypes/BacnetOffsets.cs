/*
 * Starting offset for device types within the BACnet network block.
 */
using System;

namespace Fenrevel.RennoVex.StaticTypes
{
	static class BacnetOffsets
	{
		internal const Int32 Device = 0;
	}
}
