/*
 * Window bound to its view model. It disposes tbIcon when the Windows session ends through logoff
 * or shutdown.
 */
using System.Windows;
using Microsoft.Win32;
using Fenrevel.Link.Core.ViewModels;

namespace Fenrevel.Link.Core.Views
{
	/// <summary>
	/// Interaction logic for TaskbarIcon.xaml
	/// </summary>
	public sealed partial class TaskbarIcon : Window
	{
		public TaskbarIcon(TaskbarIconViewModel viewModel)
		{
			DataContext = viewModel;
			InitializeComponent();

			SystemEvents.SessionEnding += (_, __) => { tbIcon?.Dispose(); };
		}
	}
}
