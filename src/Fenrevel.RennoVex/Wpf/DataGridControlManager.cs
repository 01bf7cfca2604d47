/*
 * Keeps a grid's columns responsive to its width and pins one panel setting to zero. The column
 * manager holds a list of column indexes, each with a width threshold. Load applies them at once
 * and again on every resize, so a column shows only while the grid is at least as wide as its
 * threshold. The panel subclass forces ColumnStretchMinWidth to zero through metadata.
 */
using Xceed.Wpf.DataGrid.Views;

namespace Fenrevel.RennoVex.Wpf;

public sealed class FixedCellPanelWithNoColumnStretchMinWidth : FixedCellPanel
{
	/// <summary>
	/// Default zero, a no-op change callback and a coercion that returns zero, so any value set on
	/// this panel type is coerced back to 0.
	/// </summary>
	static FixedCellPanelWithNoColumnStretchMinWidth() => ColumnStretchMinWidthProperty
	                                                      .OverrideMetadata(
	                                                          typeof(FixedCellPanelWithNoColumnStretchMinWidth),
	                                                          new UIPropertyMetadata(
	                                                              0D,
	                                                              (_, _) => { },
	                                                              (_, _) => 0D));
}

public sealed class DataGridControlColumnManager
{
    private readonly DataGridControl _dataGrid;
    private readonly IReadOnlyCollection<DataGridControlColumnConfiguration> _columnConfigurations;

    private bool _isLoaded = false;
    
    public DataGridControlColumnManager(DataGridControl dataGrid, IReadOnlyCollection<DataGridControlColumnConfiguration> columns)
    {
        _columnConfigurations = columns;
        _dataGrid = dataGrid;
    }

    /// <summary>
    /// Safe to call more than once: every call refreshes visibility, but the SizeChanged handler is
    /// attached only on the first call.
    /// </summary>
    public void Load()
    {
        UpdateVisibleColumns();

        if (!_isLoaded)
        {
            _dataGrid.SizeChanged += (_, _) => UpdateVisibleColumns();
        }

        _isLoaded = true;
    }

    /// <summary>
    /// Skipped while the grid is not visible. Example: at ActualWidth 600, a column with threshold
    /// 800 is hidden and one with 400 is shown; widening to 900 shows both. Each Index must be a
    /// valid position in Columns.
    /// </summary>
    private void UpdateVisibleColumns()
    {
        if (_dataGrid.IsVisible)
        {
            _columnConfigurations.ForEach(c =>
                                          {
                                              _dataGrid.Columns[c.Index].Visible = _dataGrid.ActualWidth >= c.MinWidthVisibility;
                                          });
        }
    }
}

public sealed class DataGridControlColumnConfiguration
{
    public DataGridControlColumnConfiguration(int index, double minWidthVisibility)
    {
        Index = index;
        MinWidthVisibility = minWidthVisibility;
    }
    
    public int Index { get; }
    
    public double MinWidthVisibility { get; }
}
