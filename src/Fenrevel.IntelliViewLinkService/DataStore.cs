/*
 * Wraps a configuration XML reader so that each delivered configuration reaches OnLoad after the
 * license watcher has been checked. The constructor makes sure the product data directory exists
 * and gives DoUpdate to the reader as its update callback. PollFile re-delivers data that is
 * already loaded before asking the reader to poll. LicenseWatcher must be assigned before any
 * update runs, because DoUpdate calls it without a null check.
 */
using System;
using System.IO;
using Fenrevel.IntelliViewLink.ConfigurationXml;
using Fenrevel.Link.Core;
using Fenrevel.Licensing;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.FenrevelServer;

namespace Fenrevel.IntelliViewLinkService
{
    internal sealed class DataStore : IDisposable
    {
        private static readonly string _intelliViewPath = ProductTypes.Get(ProductTypeId.IntelliViewLink).DataPath;
        private readonly IConfigurationXmlReader _data;
        private readonly Server _server;

        internal DataStore(Server server)
        {
            Directory.CreateDirectory(_intelliViewPath);
            _server = server;
            _data = new ConfigurationXml(DoUpdate);
        }

        public IServerLicenseWatcher<IntelliViewLinkFeatures> LicenseWatcher { get; set; }
        public ServerLicenseData LicenseData { get; set; }

        public Action<DataHolder> OnLoad { get; set; }

        public void Dispose()
        {
            _data?.Dispose();
        }

        public void PollFile()
        {
            // Before the first load, Data is null and this step is skipped, so this path never
            // hands OnLoad a null holder.
            if (_data.Data != null)
            {
                DoUpdate();
            }

            _data.PollFile();
        }

        private void DoUpdate()
        {
            LicenseWatcher.IsLicensed();
            OnLoad?.Invoke(_data.Data);
        }
    }
}
