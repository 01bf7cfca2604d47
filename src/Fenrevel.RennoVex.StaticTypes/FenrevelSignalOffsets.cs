using System;

namespace Fenrevel.RennoVex.StaticTypes
{
	/// <summary>
	/// These are slots within the Fenrevel network block, each 65536 wide. The multiplier matches
	/// the nested SignalType value.
	/// </summary>
	static class FenrevelSignalOffsets
	{
		enum SignalType
		{
			ServerGenerated = 1,
			PLinkTrouble,
			IPDialer,
			PanelSupervisory,
			PanelSmokeControl,
			PanelReleaseInfo
		}

		/// <summary>
		/// Panel troubles use slot zero, so they have no enum entry.
		/// </summary>
		internal const Int32 PanelTroubles = 0;
		internal const Int32 ServerGenerated = (1 << 16);
		internal const Int32 PLinkTroubles = (2 << 16);
		internal const Int32 IPDialers = (3 << 16);
		internal const Int32 PanelSupervisories = (4 << 16);
		internal const Int32 PanelSmokeControl = (5 << 16);
		internal const Int32 PanelReleaseInfo = (6 << 16);
	}
}
