/*
 * Entry point that sets the culture to English, then branches on how the process was started.
 * Without an interactive user, it runs the generic host as the Windows service
 * "IntelliViewLinkService" with Worker as its hosted service. Interactively, only "-debug" runs
 * the link in the console; any other argument list prints usage. In debug mode a background thread
 * reads console lines until "exit", cancels the link, and the main thread waits for Run to finish
 * before disposing.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Fenrevel.Core.App;
using Fenrevel.Link.Core;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.FenrevelServer;

namespace Fenrevel.IntelliViewLinkService
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            CultureExtensions.EnforceEnglishCulture();
            // Runs under the service manager when no user is interactive; a console start falls
            // into the argument checks.
            if (Environment.UserInteractive)
            {
                if (args.Length == 1)
                {
                    string parameter = args[0];
                    switch (parameter)
                    {
                        case "-debug":
                            DebugService();
                            break;
                        default:
                            Usage();
                            break;
                    }
                }
                else
                {
                    Usage();
                }
            }
            else
            {
                IHost host = Host.CreateDefaultBuilder(args)
                    .UseWindowsService(options => { options.ServiceName = "IntelliViewLinkService"; })
                    .ConfigureServices(services => { services.AddHostedService<Worker>(); })
                    .Build();

                host.Run();
            }
        }

        private static void Usage()
        {
            Console.WriteLine("usage: Fenrevel.IntelliView.Link <options>");
            Console.WriteLine("    -install: install service");
            Console.WriteLine("    -uninstall: uninstall service");
        }

        private static void DebugService()
        {
            try
            {
                IntelliViewLink service = new IntelliViewLink(new DefaultApplicationExit());

                Console.WriteLine("Type 'exit' to close.");
                // Sleeps 250 ms and then blocks on a line. Matching is case-insensitive, and a
                // closed input (null) keeps the loop going.
                System.Threading.Thread thread = new System.Threading.Thread(() =>
                {
                    try
                    {
                        do
                        {
                            System.Threading.Thread.Sleep(TimeSpan.FromMilliseconds(250));
                        } while (Console.ReadLine()?.ToLowerInvariant() != "exit");

                        service.Cancel();
                    }
                    catch (Exception ex)
                    {
                        TaskExceptionLogger.Log(ex);
                        System.Windows.Application.Current.Shutdown();
                    }
                });

                // A background thread, so it does not keep the process alive after Run returns.
                thread.SetApartmentState(System.Threading.ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();

                // Blocks until every watcher task ends, either after "exit" cancels the token or
                // after a lost license does.
                service.Run(System.Threading.CancellationToken.None).Wait();
                service.Dispose();
                Console.WriteLine("Program stopped.   Hit enter...");
            }
            catch (NoLicenseException)
            {
            }
        }
    }
}
