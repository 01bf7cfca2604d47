// Stand-in for Xceed DataGrid for WPF (Xceed.Wpf.DataGrid), which the registry here does not serve: the
// members the product calls (column visibility, the fixed cell panel's stretch minimum width).
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace Xceed.Wpf.DataGrid
{
    public class ColumnBase : DependencyObject
    {
        public bool Visible { get; set; } = true;
    }

    public class DataGridControl : ItemsControl
    {
        public ObservableCollection<ColumnBase> Columns { get; } = new ObservableCollection<ColumnBase>();
    }
}

namespace Xceed.Wpf.DataGrid.Views
{
    public class FixedCellPanel : Panel
    {
        public static readonly DependencyProperty ColumnStretchMinWidthProperty =
            DependencyProperty.Register("ColumnStretchMinWidth", typeof(double), typeof(FixedCellPanel), new UIPropertyMetadata(50d));
    }
}
