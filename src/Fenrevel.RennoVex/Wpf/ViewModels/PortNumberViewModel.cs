/*
 * Clamps each assigned port into 0 to 65535, so 70000 becomes 65535; MaxLength is the 5 digits of
 * 65535.
 */
using Fenrevel.Wpf.ViewModels;

namespace Fenrevel.RennoVex.Wpf.ViewModels;

public sealed class PortNumberViewModel : PropertyViewModel<int>
{
   public PortNumberViewModel(int value)
      : base(value)
   {
   }

   public static int MaxLength => ushort.MaxValue.ToStringInvariant().Length;

   protected override void SetValue(int value) => base.SetValue(value.Clamp(0, 65535));
}
