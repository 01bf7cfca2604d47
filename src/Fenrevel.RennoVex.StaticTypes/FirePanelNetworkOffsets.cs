using System;

namespace Fenrevel.RennoVex.StaticTypes
{	
	/// <summary>
	/// These are sub-ranges within the Fenrevel network block. Each is 65536 wide, so the low 16
	/// bits number items inside a range.
	/// </summary>
	static class FirePanelNetworkOffsets
	{
		internal enum FenrevelDeviceId
		{
			PLink = 1,
			Device,
			Zone
		}

		internal const Int32 Panel = 0;
		internal const Int32 PLink = (1 << 16);
		internal const Int32 Device = (2 << 16);
		internal const Int32 Zone = (3 << 16);
	}
}
