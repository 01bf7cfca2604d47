/*
 * Numbers the networks, each value being NetworkOffsets' top byte.
 */
namespace Fenrevel.RennoVex.StaticTypes
{
	public enum NetworkTypeId
	{
		Common = 0,
		System = 1,
		Fenrevel = 2,
		Bacnet = 3,
		Audio = 4
	}
}
