/*
 * Splits the common network block into signal slots 65536 wide, with alarms at zero and each other
 * slot's multiplier equal to its nested SignalType value.
 */
using System;

namespace Fenrevel.RennoVex.StaticTypes
{
	static class CommonSignalOffsets
	{
		enum SignalType
		{
			Supervisory = 1,
			Alert,
			Activation,
			TroubleOrDisable,
			EcsAlarm,
			EcsTrouble,
			PreRelease,
			Release
		}

		internal const Int32 Alarms = 0;
		internal const Int32 Supervisories = (1 << 16);
		/// <summary>
		/// Declared before Alerts but still 3 &lt;&lt; 16, matching SignalType.Activation = 3.
		/// </summary>
		internal const Int32 Activation = (3 << 16);
		internal const Int32 Alerts = (2 << 16);
		internal const Int32 TroublesOrDisables = (4 << 16);
		internal const Int32 EcsAlarms = (5 << 16);
		internal const Int32 EcsTroubles = (6 << 16);
		internal const Int32 PreRelease = (7 << 16);
		internal const Int32 Release = (8 << 16);
	}
}
