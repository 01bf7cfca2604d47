/*
 * Boolean property view model, which can optionally pass a change callback to its base.
 */
using Fenrevel.Wpf.ViewModels;

namespace Fenrevel.RennoVex.Wpf.ViewModels;

public sealed class BoolViewModel : PropertyViewModel<bool>
{
	public BoolViewModel(bool value)
		: base(value)
	{
	}

	public BoolViewModel(bool value, Action valueChanged)
		: base(value, valueChanged)
	{
	}
}
