/*
 * Wraps each entry from NetworkInterfaces.GetInterfaces as a selectable item whose name and value
 * are the same string; All builds a fresh list on every read.
 */
using Fenrevel.RennoVex.Core;

namespace Fenrevel.RennoVex.Wpf.ViewModels;

public sealed class IPAddressSelectorViewModel : NamedValueViewModel<string>
{
   public IPAddressSelectorViewModel(string name)
      : base(name, name)
   {
   }
   
   public static IReadOnlyCollection<IPAddressSelectorViewModel> All => GetAllAddresses();

   private static IReadOnlyCollection<IPAddressSelectorViewModel> GetAllAddresses()
   {
      return NetworkInterfaces.GetInterfaces().Select(i => new IPAddressSelectorViewModel(i)).ToList();
   }
}
