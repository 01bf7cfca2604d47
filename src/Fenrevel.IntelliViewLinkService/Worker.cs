/*
 * Hosted service that runs the link and acts as its application exit. The constructor hands itself
 * to UncaughtException. ExecuteAsync builds the link, runs it until its tasks end, then disposes
 * it. Exit raises Cleanup, then asks the host to stop.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Fenrevel.Core.App;
using Fenrevel.FenrevelServer;

namespace Fenrevel.IntelliViewLinkService
{
    public class Worker : BackgroundService, IApplicationExit
    {
        private readonly ILogger<Worker> _logger;
        private readonly IHostApplicationLifetime _lifetime;
        private UncaughtException _uncaughtException;
        private IntelliViewLink _intelliViewLink;

        public Worker(ILogger<Worker> logger, IHostApplicationLifetime lifetime)
        {
            _logger = logger;
            _lifetime = lifetime;
            _uncaughtException = new UncaughtException(this);
        }

        public event EventHandler Cleanup;

        public void Exit()
        {
            OnCleanup();
            _lifetime.StopApplication();
        }

        protected virtual void OnCleanup()
        {
            Cleanup?.Invoke(this, EventArgs.Empty);
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            try
            {
                _intelliViewLink = new IntelliViewLink(this);
                await _intelliViewLink.Run(stoppingToken);
                _intelliViewLink.Dispose();
            }
            catch (NoLicenseException)
            {
                Task.Run(async () =>
                {
                    await Task.Delay(2000);
                    Exit();
                });

                while (!stoppingToken.IsCancellationRequested)
                {
                    await Task.Delay(1000, stoppingToken);
                }
            }
        }
    }
}
