using Fenrevel.Licensing;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Fenrevel.Link.Core
{
    /// <summary>
    /// Application process
    /// </summary>
    public interface IAppProcess
    {
        /// <summary>
        /// Exits this instance.
        /// </summary>
        void Exit();
    }

    /// <summary>
    /// Command line handler
    /// </summary>
    public interface ICommandLineHandler
    {
        /// <summary>
        /// Called when the application is running with the specified command line.
        /// </summary>
        /// <param name="commandLine">The command line.</param>
        void OnRunning(string[] commandLine);
    }

    /// <summary>
    /// Configuration window
    /// </summary>
    public interface IConfigurationWindow
    {
        /// <summary>
        /// Forces the show.
        /// </summary>
        void ForceShow();
    }

    /// <summary>
    /// App controller
    /// </summary>
    /// <seealso cref="IAppProcess" />
    /// <seealso cref="IDisposable" />
    public interface IAppController : IAppProcess, IDisposable
    {
        /// <summary>
        /// Gets the product.
        /// </summary>
        LicensedProducts Product { get; }
        /// <summary>
        /// Gets the product properties.
        /// </summary>
        LicensedProductProperties ProductProperties { get; }
        /// <summary>
        /// Gets the view.
        /// </summary>
        AppView View { get; }
        /// <summary>
        /// Gets the commands.
        /// </summary>
        AppCommands Commands { get; }
        /// <summary>
        /// Gets the messaging.
        /// </summary>
        IAppMessaging Messaging { get; }
        /// <summary>
        /// Gets the command line.
        /// </summary>
        IEnumerable<string> CommandLine { get; }
        /// <summary>
        /// Terminates this instance.
        /// </summary>
        void Terminate();
        /// <summary>
        /// Starts this instance.
        /// </summary>
        void Start();
        /// <summary>
        /// Called when [dispose].
        /// </summary>
        /// <param name="disposable">The disposable.</param>
        void OnDispose(IDisposable disposable);
        /// <summary>
        /// Called when [start].
        /// </summary>
        /// <param name="action">The action.</param>
        void OnStart(Action action);
        /// <summary>
        /// Adds the command line route.
        /// </summary>
        /// <param name="commandLineHandler">The command line handler.</param>
        void AddCommandLineRoute(ICommandLineHandler commandLineHandler);
    }
}
