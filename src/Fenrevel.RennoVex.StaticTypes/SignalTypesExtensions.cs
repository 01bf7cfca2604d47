/*
 * Classifies signal types and categories by their ids: IsReportable builds on CanAcknowledge,
 * which in turn builds on IsInfo.
 */
namespace Fenrevel.RennoVex.StaticTypes
{
	public static class SignalTypesExtensions
	{
		public static bool IsInternal(this SignalType source)
		{
			// Unchecked turns 0xFF000000 into a negative Int32, and the mask keeps only the top
			// byte, the network block.
			return (source.TypeId & (SignalTypeId)unchecked((int)0xFF000000)) == SignalTypeId.SystemUnknown;
		}

		public static bool IsInfo(this SignalCategory source)
		{
			return (source.CategoryId == SignalCategoryId.Info || source.CategoryId == SignalCategoryId.HistoryOnly);
		}

		public static bool IsReportable(this SignalCategory source)
		{
			// Normal passes CanAcknowledge, so the second clause drops it, and Alarm is reported
			// while Info is not.
			return (source.CanAcknowledge() || source.CategoryId.In(SignalCategoryId.PreRelease, SignalCategoryId.Release)) &&
				(source.CategoryId != SignalCategoryId.Normal);
		}

		public static bool CanAcknowledge(this SignalCategory source)
		{
			return !source.IsInfo() &&
				!source.CategoryId.In(SignalCategoryId.Activation, SignalCategoryId.Unknown, SignalCategoryId.PreRelease, SignalCategoryId.Release);
		}
	}
}
