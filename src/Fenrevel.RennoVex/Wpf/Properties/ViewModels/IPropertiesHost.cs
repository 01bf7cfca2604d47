/*
 * An object that names its data type and can save its properties.
 */
namespace Fenrevel.RennoVex.Wpf.Properties.ViewModels
{
    public interface IPropertiesHost
    {
        string DataType { get; }

        void Save();
    }
}
