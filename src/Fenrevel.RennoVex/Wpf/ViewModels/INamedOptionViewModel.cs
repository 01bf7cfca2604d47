/*
 * Selectable option view model that also carries a name.
 */
namespace Fenrevel.RennoVex.Wpf.ViewModels
{
    public interface INamedOptionViewModel : IOptionViewModel
    {
        string Name { get; }
    }
}
