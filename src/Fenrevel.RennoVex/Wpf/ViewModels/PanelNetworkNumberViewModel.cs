/*
 * Keeps an integer network number within 1 to 999 by clamping each assigned value, so 0 becomes 1
 * and 1500 becomes 999.
 */
using Fenrevel.Wpf.ViewModels;

namespace Fenrevel.RennoVex.Wpf.ViewModels;

public sealed class PanelNetworkNumberViewModel : PropertyViewModel<int>
{
   public PanelNetworkNumberViewModel(int value)
      : base(value)
   {
   }

   public static int MaxLength => ushort.MaxValue.ToStringInvariant().Length;

   protected override void SetValue(int value) => base.SetValue(value.Clamp(1, 999));
}
