using Fenrevel.Core.App;
using Fenrevel.Licensing;
using Fenrevel.Wpf;
using System;
using System.Collections.Generic;

namespace Fenrevel.Link.Core
{
    /// <summary>
    /// Represents an application process and a facility to manage application components that execute
    /// in a predictable sequence. 
    /// </summary>
    public sealed class AppController : IAppController
    {
        private readonly IAppProcess _process;
        private readonly AppComponents _components;
        private readonly ActionList _startActions;
        private readonly DisposeList _disposables;
        private readonly AppCommandLine _commandLine;

        /// <summary>
        /// Gets the product that the application supports.
        /// </summary>
        public LicensedProducts Product { get; }

        /// <summary>
        /// Gets the properties that describe the application.
        /// </summary>
        public LicensedProductProperties ProductProperties { get; }

        /// <summary>
        /// Gets the command line arguments for the application.
        /// </summary>
        public IEnumerable<string> CommandLine { get; }

        AppView IAppController.View { get; } = new AppView();

        AppCommands IAppController.Commands { get; } = new AppCommands();

        IAppMessaging IAppController.Messaging { get; } = new AppMessaging();

        /// <summary>
        /// Components added later are constructed with this controller and the components added
        /// before them, and initialized at once.
        /// </summary>
        public AppController(string[] commandLine, IAppProcess process, LicensedProducts product)
        {
            _process = process;
            Product = product;
            ProductProperties = LicensedProductProperties.Get(product);
            CommandLine = commandLine ?? Array.Empty<string>();
            _components = new AppComponents(this);
            _startActions = new ActionList();
            _disposables = new DisposeList();
            _commandLine = new AppCommandLine();
            _disposables.Add(((IAppController)this).Messaging);
        }

        void IAppProcess.Exit()
        {
            _process.Exit();
        }

        void IAppController.Terminate()
        {
            // Ends the application by throwing, so code after a Terminate call never runs; the
            // exception must reach a handler that treats it as an exit.
            throw new AppProcessExitException();
        }

        void IAppController.OnDispose(IDisposable disposable)
        {
            // Held until Dispose, which releases them together with the routing handlers.
            _disposables.Add(disposable);
        }

        void IAppController.OnStart(Action action)
        {
            _startActions.Add(action);
        }

        /// <summary>
        /// Adds the specified application component to the collection of components to be
        /// initialized during the application setup process.
        /// </summary>
        /// <typeparam name="T">
        /// The type of application component, which derives from <see cref="IAppComponent"/>.
        /// </typeparam>
        /// <returns>The current <see cref="AppController"/>.</returns>
        public AppController AddComponent<T>() where T : IAppComponent
        {
            // Returns this so component registrations can be chained.
            _components.Add<T>();
            return this;
        }

        void IAppController.AddCommandLineRoute(ICommandLineHandler commandLineHandler)
        {
            _commandLine.Register(commandLineHandler);
        }

        void IAppController.Start()
        {
            // Start actions run first, so anything they set up is ready before requests from other
            // instances are routed.
            _startActions.InvokeAll();
            // From here on, command lines from separate instances reach the registered handlers
            // through Route.
            AppInstance.AcceptMessages(_commandLine.Route);
        }

        public void Dispose()
        {
            // Handlers are cleared before the disposables go, so a late request reaches no
            // handler.
            _commandLine.Dispose();
            _disposables.Dispose();
        }
    }
}
