/*
 * Sets up the properties pane. Initialize creates the view model, registers the pane as the
 * default right-hand layout and maps the Missing type to an empty control. AddPublisher and
 * AddView only work after Initialize, because the view model is null until then.
 */
using Fenrevel.Core.App;
using Fenrevel.RennoVex.Wpf.Properties.Controls;
using Fenrevel.RennoVex.Wpf.Properties.ViewModels;

namespace Fenrevel.Link.Core
{
	public sealed class PropertiesComponent : IAppComponent
	{
		private readonly IAppController _app;
		private PropertiesPaneViewModel _viewModel;

		public PropertiesComponent(IAppController app)
		{
			_app = app;
		}
		
		void IAppComponent.Initialize()
		{
			_viewModel = new PropertiesPaneViewModel();
			PropertiesPaneType type = new PropertiesPaneType(_viewModel);

			_app.View.RegisterPaneType(type);
			_app.View.DefaultLayout.Right = type;

			_viewModel.PropertyControls.Add(System.Type.Missing.GetType(), typeof(EmptyPropertiesControl));
		}

		public void AddPublisher(IPropertiesPublisher setter)
		{
			_viewModel.AddPublisher(setter);
		}

		public void AddView<TViewModel, TControl>()
			where TViewModel : IPropertiesHost
			where TControl : new()
		{
			_viewModel.PropertyControls.Add<TViewModel, TControl>();
		}
	}
}
