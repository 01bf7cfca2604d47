/*
 * Integer instance number that SetValue keeps between 0 and 4194302, so 5000000 becomes 4194302.
 * It is reported as already in use when the optional callback's numbers contain it.
 */
using Fenrevel.Wpf.ViewModels;

namespace Fenrevel.RennoVex.Wpf.ViewModels;

public sealed class InstanceNumberViewModel : PropertyViewModel<int>
{
	private const int MaxClientObjectInstance = 4194303; //22 Bit

	private static readonly Random _random = new Random();

	private readonly Func<IEnumerable<int>> _getInstanceNumbers;

	public InstanceNumberViewModel(int value)
		: base(value)
	{
	}

	public InstanceNumberViewModel(int value, Func<IEnumerable<int>> getInstanceNumbers)
		: base(value)
	{
		_getInstanceNumbers = getInstanceNumbers;
	}

	public InstanceNumberViewModel(int value, Func<IEnumerable<int>> getInstanceNumbers, Action valueChanged)
		: base(value, valueChanged)
	{
		_getInstanceNumbers = getInstanceNumbers;
	}

	/// <summary>
	/// Random.Next excludes its upper bound, so results run from 1 to 4193302.
	/// </summary>
	public static int RandomInstanceNumber => _random.Next(1, 4193303);

	/// <summary>
	/// Uses int.MaxValue, so the length is 10 digits rather than the digit count of the clamp
	/// limit.
	/// </summary>
	public static int MaxLength => int.MaxValue.ToStringInvariant().Length;

	protected override void SetValue(int value)
	{
		base.SetValue(value.Clamp(0, MaxClientObjectInstance - 1));
	}

	protected override void GetAllValidationErrors()
	{
		// Without a callback the predicate is false, so no duplicate check takes place.
		AddValidationError(
			() => _getInstanceNumbers?.Invoke().Contains(Value) ?? false,
			Fenrevel.Localization.Resources.Instance_Number_is_already_in_use);
	}
}
