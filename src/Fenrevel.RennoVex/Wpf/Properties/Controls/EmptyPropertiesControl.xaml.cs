/*
 * Code-behind for a control that has no logic beyond loading its markup.
 */
using System.Windows.Controls;

namespace Fenrevel.RennoVex.Wpf.Properties.Controls;

public sealed partial class EmptyPropertiesControl
{
    public EmptyPropertiesControl()
    {
        InitializeComponent();
    }
}
