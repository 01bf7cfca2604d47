/*
 * Minimal option view model: a read-write selection flag.
 */
namespace Fenrevel.RennoVex.Wpf.ViewModels
{
    public interface IOptionViewModel
    {
        bool IsSelected { get; set; }
    }
}
