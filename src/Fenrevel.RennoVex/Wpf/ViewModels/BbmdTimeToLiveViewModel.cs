/*
 * Integer property clamped to 0 through 65535, so 70000 becomes 65535 and -5 becomes 0; MaxLength
 * is 5, the number of digits in 65535.
 */
using Fenrevel.Wpf.ViewModels;

namespace Fenrevel.RennoVex.Wpf.ViewModels;

public sealed class BbmdTimeToLiveViewModel : PropertyViewModel<int>
{
	private const int MaxValue = 65535;

	public BbmdTimeToLiveViewModel(int value)
		: base(value)
	{
	}

	public static int MaxLength => MaxValue.ToStringInvariant().Length;

	protected override void SetValue(int value) => base.SetValue(value.Clamp(0, MaxValue));
}
