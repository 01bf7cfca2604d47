/*
 * Default sounds for signal types, where Unknown stays distinct from None.
 */
namespace Fenrevel.RennoVex.StaticTypes
{
	public enum SignalTypeDefaultSounds
	{
		Unknown = 0,
		None = 1,
		Normal,
		Alarm,
		CoAlarm,
		Supervisory,
		Alert,
		Trouble,
		EcsAlarm,
		EcsTrouble
	}
}
