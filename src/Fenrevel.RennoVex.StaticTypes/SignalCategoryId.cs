/*
 * Signal categories that SignalTypesExtensions uses to decide acknowledging and reporting.
 */
using Fenrevel.Localization;

namespace Fenrevel.RennoVex.StaticTypes
{
	[LocalizeEnum]
	public enum SignalCategoryId
	{
		Unknown = 0,
		Normal,
		Alarm,
		Supervisory,
		Alert,
		Trouble,
		Info,
		Activation,
		Silence,
		HistoryOnly,
		EcsAlarm,
		EcsTrouble,
		PreRelease,
		Release,
		Auto,
		Diagnostic,
		Security,
		Telemetry,
	}
}
