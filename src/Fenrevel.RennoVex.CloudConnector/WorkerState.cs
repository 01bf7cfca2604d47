/*
 * Worker states, from Initial through registration waits and running to error states.
 */
namespace Fenrevel.RennoVex.CloudConnector
{
	enum WorkerState
	{
		Initial,
		WaitInitial,
		WaitRegistration,
		StartRun,
		Run,
		Error,
		WaitError,
	}
}
