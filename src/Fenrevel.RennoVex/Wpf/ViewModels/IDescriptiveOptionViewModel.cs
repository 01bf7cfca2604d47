/*
 * Selectable option view model with a named value, change notification, a description and a group
 * name.
 */
namespace Fenrevel.RennoVex.Wpf.ViewModels
{
    public interface IDescriptiveOptionViewModel : Fenrevel.Wpf.ViewModels.INamedValueViewModel, System.ComponentModel.INotifyPropertyChanged,
            IOptionViewModel
    {
        string Description { get; }

        string GroupName { get; }
    }
}
