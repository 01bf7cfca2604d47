/*
 * Boots the IntelliView Link tray application. Main claims the app instance and builds the WPF
 * App, and on its Startup event AppProcess assembles an AppController from a fixed list of
 * components. Each component gets the components it needs through its constructor, and its
 * Initialize wires them together: StatusComponent opens the IPC client, DataComponent builds the
 * device cache and the import command, ConfigurationComponent creates the configuration window,
 * LinkComponent seeds the cache from saved settings and registers the link pane, and UIComponent
 * shows the taskbar icon. Exit and Dispose tear the controller down, and DialogService supplies
 * the modal link setup and the cancellation prompt.
 */
using Fenrevel.Core.App;
using Fenrevel.IntelliViewLink.ConfigurationXml;
using Fenrevel.Link.Core;
using Fenrevel.Link.Core.Xml;
using Fenrevel.RennoVex.Core;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.RennoVex.IntelliViewLink.ViewModels;
using Fenrevel.RennoVex.IntelliViewLink.Xml;
using Fenrevel.RennoVex.IntelliViewLink.Views;
using Fenrevel.RennoVex.Wpf;
using Fenrevel.RennoVex.Wpf.ProductUpdates;
using Fenrevel.Wpf;
using Fenrevel.Wpf.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Fenrevel.Licensing;
using Fenrevel.Wpf.Controls;
using Fenrevel.Link.Core.Diagnostics;

namespace Fenrevel.RennoVex.IntelliViewLink
{
    sealed partial class App
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // When AppInstance.Take returns false, the App is never created and only the
            // assembly's Show extension runs in the else branch.
            if (AppInstance.Take(AppInstanceKeys.Link, args))
            {
                var appProcess = new AppProcess();
                try
                {
                    var app = new App();
                    app.InitializeComponent();
                    app.ApplyTheme();
                    // Building the components waits for the Startup event that app.Run raises, so
                    // they initialize once the application has started.
                    app.Startup += (_, __) => appProcess.Run(args);
                    app.Run();
                }
                catch (AppProcessExitException)
                {
                    appProcess.Dispose();
                }
                finally
                {
                    AppInstance.Release();
                }
            }
            else
            {
                typeof(App).Assembly.Show();
            }
        }
    }

    sealed class AppProcess : IAppProcess
    {
        private IAppController? _controller;

        public void Run(string[]? args = null)
        {
            // The AddComponent order puts every shown component after the components its
            // constructor takes, for example StatusComponent after DataComponent, and
            // LinkComponent after Properties, Data, Configuration, Status and Update. Keep to that
            // pattern when adding a component.
            _controller = new AppController(args, this, LicensedProducts.IntelliView)
                .AddComponent<LicensingComponent>()
                .AddComponent<FeatureLicensingComponent>()
                .AddComponent<UpdateComponent>()
                .AddComponent<DataComponent>()
                .AddComponent<StartupComponent>()
                .AddComponent<PropertiesComponent>()
                .AddComponent<StatusComponent>()
                .AddComponent<ConfigurationComponent>()
                .AddComponent<LinkComponent>()
                .AddComponent<UIComponent>();

            _controller.Start();
        }

        /// <summary>
        /// Uses a blocking Invoke on the UI dispatcher, so it can be called from any thread, and it
        /// disposes the controller before Shutdown is requested.
        /// </summary>
        public void Exit()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                Dispose();
                Application.Current.Shutdown();
            });
        }

        public void Dispose()
        {
            _controller?.Dispose();
        }
    }

    sealed class StatusComponent : IAppComponent
    {
        private readonly IAppController _app;
        private readonly DataComponent _data;

        public StatusComponent(IAppController app, DataComponent data)
        {
            _app = app;
            _data = data;
        }

        /// <summary>
        /// Null until Initialize runs. ConfigurationComponent and LinkComponent dereference it with
        /// !, so this component's Initialize must run before theirs.
        /// </summary>
        public IIpcClient? Client { get; private set; }

        /// <summary>
        /// The client polls the service for status; troubles reach the devices through the error
        /// cache, and panel probes for diagnostics go through the same client.
        /// </summary>
        void IAppComponent.Initialize()
        {
            Client = new IpcClient(ProductTypeId.IntelliViewLink, new ErrorCache(_app.Messaging, _data.Devices.Get));
            // The client is handed to PanelDiagnostics before Start, so the diagnostics interface
            // already holds it when the client starts.
            _data.PanelDiagnostics.Client = Client;
            Client.Start();
        }
    }

    sealed class UIComponent : IAppComponent
    {
        private readonly IAppController _app;
        private readonly ConfigurationComponent _configuration;

        public UIComponent(IAppController app, ConfigurationComponent configuration)
        {
            _app = app;
            _configuration = configuration;
        }

        void IAppComponent.Initialize()
        {
            // The method group _configuration.Window.Show is bound here to the current Window
            // instance, so ConfigurationComponent must have created its window before this line
            // runs.
            var taskbarIcon = new Link.Core.ViewModels.TaskbarIconViewModel(_app.Messaging,
                                                                            _configuration.Window.Show,
                                                                            Fenrevel.Localization.Resources.IntelliView_Link,
                                                                            "Resources/IntelliViewLink.ico",
                                                                            "Resources/IntelliViewLinkNotification.ico");

            new Link.Core.Views.TaskbarIcon(taskbarIcon).Show();

            // Any command-line argument opens link configuration straight away through the icon's
            // command, if the icon has one.
            if (_app.CommandLine.Any())
            {
                taskbarIcon.ConfigureLinkCommand?.Execute(null);
            }
        }
    }

    sealed class ConfigurationComponent : IAppComponent
    {
        private readonly IAppController _app;
        private readonly StartupComponent _startup;
        private readonly LicensingComponent _licensing;
        private readonly StatusComponent _status;

        public ConfigurationComponent(IAppController app, StartupComponent startup, LicensingComponent licensing, StatusComponent status)
        {
            _app = app;
            _startup = startup;
            _licensing = licensing;
            _status = status;
        }

        public System.Windows.Window Window { get; private set; } = null!;

        public void Initialize()
        {
            var applicationLauncher = new ElevatedApplicationLauncher(_startup.FileSystem.IntelliViewPrograms.ServiceManager, "intelliviewlink");
            // _status.Client is read with !, which relies on StatusComponent having initialized
            // first.
            var service = new Link.Core.ViewModels.ServiceViewModel(ServiceNames.IntelliViewLink, applicationLauncher, _licensing.IsNewlyRegistered, _status.Client!.ClientStatusMonitor);
            var configuration = new ConfigurationViewModel(_app.Messaging, service, _app.ProductProperties.Name);
            // LinkService is passed to _app.OnDispose, the same hook DataComponent uses for
            // PanelDiagnostics.
            _app.OnDispose(configuration.LinkService);

            Window = new ConfigurationWindow(configuration, _app.View);
            // The cast holds because ConfigurationWindow implements IConfigurationWindow, whose
            // ForceShow just calls Show.
            _app.AddCommandLineRoute(new ConfigurationCommandLine((IConfigurationWindow)Window));
        }
    }

    sealed class DataComponent : IAppComponent
    {
        private readonly IAppController _app;
        private readonly LicensingComponent _licensing;
        private readonly FeatureLicensingComponent _featureLicensing;

        public DataComponent(IAppController app, LicensingComponent licensing, FeatureLicensingComponent featureLicensing)
        {
            _app = app;
            _licensing = licensing;
            _featureLicensing = featureLicensing;
        }

        /// <summary>
        /// A shared registry: LinkViewModelCreator receives it, and LinkComponent looks up the
        /// Import command in it at start.
        /// </summary>
        public DeviceCommands Commands { get; } = new DeviceCommands();

        public DeviceViewModelCache Devices { get; private set; } = null!;

        public PanelDiagnosticsInterface PanelDiagnostics { get; } = new();

        public void Initialize()
        {
            // StatusComponent's Initialize binds _data.Devices.Get as a method group, which needs
            // Devices to exist, so this Initialize must run first.
            Devices = new DeviceViewModelCache(new DeviceViewModelFactory(new DeviceViewModelCreator()).Add(new PanelViewModelCreator(), DeviceType.Panel)
                                                                                                       .Add(new ViewModels.LinkViewModelCreator(Commands, _app.Commands), DeviceType.Link),
                                               PanelDiagnostics);

            // GetPanels is passed as a delegate, so the dialog reads the panels in the cache when
            // it calls it, not at this point.
            var panelImportCommands = new RennoVex.PanelImports.ViewModels.PanelConfigurationDialog(new RennoVex.Panels.PanelConfigurationRetriever(), GetPanels);
            var importCommand = new Link.Core.ViewModels.ImportPanelsCommand(panelImportCommands, _featureLicensing.LicensedConnectionCount, _licensing.Server, Devices);
            Commands.Register(importCommand);

            _app.OnDispose(PanelDiagnostics);
        }

        /// <summary>
        /// Builds a snapshot list of serial number and IP pairs from every PanelViewModel in the
        /// cache at call time. An empty cache gives an empty list.
        /// </summary>
        private IReadOnlyCollection<RennoVex.PanelImports.IPanelId> GetPanels()
        {
            return Devices.Where(d => d is Link.Core.ViewModels.PanelViewModel)
                          .Cast<Link.Core.ViewModels.PanelViewModel>()
                          .Select(p => new RennoVex.PanelImports.PanelId(p.SerialNumber, p.IPAddress))
                          .ToList();
        }
    }

    sealed class FeatureLicensingComponent : IAppComponent
    {
        private readonly LicensingComponent _licensing;

        public FeatureLicensingComponent(LicensingComponent licensing)
        {
            _licensing = licensing;
        }

        public RennoVex.Core.Licensing.ITrackedConnectionCount<IntelliViewLinkFeatures> LicensedConnectionCount { get; private set; } = null!;

        void IAppComponent.Initialize()
        {
            // Tracks the Connection feature against the licensing server, and DataComponent passes
            // this count on to the import command.
            LicensedConnectionCount = new RennoVex.Core.Licensing.TrackedConnectionCount<IntelliViewLinkFeatures>(_licensing.Server, IntelliViewLinkFeatures.Connection);
        }
    }

    sealed class LinkComponent : IAppComponent
    {
        private readonly IAppController _app;
        private readonly PropertiesComponent _properties;
        private readonly DataComponent _data;
        private readonly ConfigurationComponent _configuration;
        private readonly StatusComponent _status;
        private readonly UpdateComponent _update;

        public LinkComponent(IAppController app, PropertiesComponent properties, DataComponent data, ConfigurationComponent configuration, StatusComponent status, UpdateComponent update)
        {
            _app = app;
            _properties = properties;
            _data = data;
            _configuration = configuration;
            _status = status;
            _update = update;
        }

        void IAppComponent.Initialize()
        {
            // The settings are read once here to seed the device cache. LinkSettings.Devices
            // rebuilds its list on every access.
            var settings = new LinkSettings(new ConfigurationXml());
            var link = new LinkPaneViewModel(settings, _app.Messaging, _data.Devices);
            var linkPane = new LinkPaneType(link);
            _data.Devices.Update(settings.Devices);

            // Description updates are moved onto the UI dispatcher at ApplicationIdle priority,
            // and a save is requested only when Update reports a change.
            _status.Client!.DescriptionUpdateReceived += (_, e) =>
            {
                Application.Current.Dispatcher?.Invoke(() =>
                {
                    if (_data.Devices.Update(e))
                    {
                        _app.Messaging.SaveRequested();
                    }
                }, DispatcherPriority.ApplicationIdle);
            };

            _app.OnStart(() =>
            {
                // A count of one opens the configuration window and runs the Import command if one
                // is registered. This happens, for example, when the saved settings hold only the
                // Link entry and no panel mappings.
                if (_data.Devices.Count() == 1)
                {
                    _configuration.Window?.Show();

                    if (_data.Commands.Get(DeviceCommandType.Import) is { } c)
                    {
                        c.Execute(null);
                    }
                }

                // The update check and the root selection run on every start, whatever the device
                // count.
                StartupUpdate.CheckForAvailaleUpdate(_update.UpdateClient);
                _data.Devices.RootDevices.First().IsSelected = true;
            });

            _app.View.RegisterPaneType(linkPane);
            // The link pane becomes the left pane of the default layout, which ConfigurationWindow
            // loads in its Loaded handler.
            _app.View.DefaultLayout.Left = linkPane;

            _properties.AddPublisher(link);
            // Each AddView pairs a view-model type with the properties control written for it.
            _properties.AddView<IntelliViewLinkViewModel, Views.IntelliViewLinkPropertiesControl>();
            _properties.AddView<Link.Core.ViewModels.PanelViewModel, Link.Core.Views.PanelPropertiesControl>();
        }
    }

    sealed class LinkPaneType : PaneType
    {
        private readonly LinkPaneViewModel _link;

        public LinkPaneType(LinkPaneViewModel link)
            : base("link", false)
        {
            _link = link;
        }

        protected override string? GetTitleText(string?[] args)
        {
            return Fenrevel.Localization.Resources.Link;
        }

        protected override object CreateView(string?[] args)
        {
            // Each call makes a new LinkPane over the same shared view model.
            return new Views.LinkPane(_link);
        }
    }

    sealed class StartupComponent : IAppComponent
    {
        private readonly IAppController _app;

        public StartupComponent(IAppController app)
        {
            _app = app;
        }

        /// <summary>
        /// Created together with the component. ConfigurationComponent takes the ServiceManager
        /// program path from it for the elevated launcher.
        /// </summary>
        public RennoVex.Files.IFenrevelFileSystem FileSystem { get; } = new RennoVex.Files.FenrevelFileSystem();
    }

    sealed class DialogService : IDialogService
    {
        public bool ConfigureLink()
        {
            // Shows LinkWindow modally and, once it closes, returns the view model's IsSaved.
            var configuration = new LinkWindowViewModel();
            new LinkWindow(configuration).ShowDialog();
            return configuration.IsSaved;
        }

        public void PromptCancellation()
        {
            Prompt.Show(Fenrevel.Localization.Resources.Configuration_was_cancelled_the_application_will_now_close, Fenrevel.Localization.Resources.IntelliView_Link);
        }
    }
}
