/*
 * Window showing validation errors. Its owner and data context are set before the XAML loads.
 */
using System.Windows;
using Fenrevel.RennoVex.Wpf;

namespace Fenrevel.Link.Core
{
	public partial class ValidationErrorsWindow : Window
	{
		public ValidationErrorsWindow(ValidationErrorsViewModel viewModel)
		{
			Owner = this.GetDefaultOwner();
			DataContext = viewModel;
			InitializeComponent();
		}

	}
}
