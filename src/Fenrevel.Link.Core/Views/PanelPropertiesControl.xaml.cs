/*
 * Code-behind that only loads the control's XAML-defined layout.
 */
using System.Windows.Controls;
using Fenrevel.Link.Core.ViewModels;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.Link.Core.Views
{
	public sealed partial class PanelPropertiesControl : UserControl
	{
		public PanelPropertiesControl()
		{
			InitializeComponent();
		}
	}
}
