/*
 * Hosts the link service. The constructor checks the product license, builds the server sized by
 * the licensed panel count, wires a license watcher and a configuration store, loads configuration
 * once, opens the IPC mail slots and starts the server. Run then drives the license watcher under
 * a token linked to the host's stop token. License updates set local signals and the cloud feature
 * level, and a lost license cancels that token. Configuration changes rename the link, delete
 * files of removed panels and push a rebuilt server configuration. _dataHolder keeps the last
 * applied clone, and both OnConfigChange and OnDescriptionLoaded read it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Fenrevel.Core.App;
using Fenrevel.IntelliViewLink.ConfigurationXml;
using Fenrevel.Licensing;
using Fenrevel.Link.Core;
using Fenrevel.Localization;
using Fenrevel.RennoVex.Network.FenrevelProtocol;
using Fenrevel.RennoVex.Protocols.Runtime;
using Fenrevel.RennoVex.StaticTypes;
using Fenrevel.FenrevelServer;

namespace Fenrevel.IntelliViewLinkService
{
    public sealed class IntelliViewLink : IDisposable
    {

        private CancellationTokenSource _tokenSource;
        private string _name;
        private DataHolder _dataHolder;
        private readonly ICollection<Task> _tasks = new List<Task>();
        private readonly IApplicationExit _exiter;

        /// <summary>
        /// Throws NoLicenseException when no license is present, so the callers' catch blocks stop
        /// startup. The build order matters: Server must exist before the watcher's GetPanelCount
        /// and the store use it. Data.PollFile can run OnConfigChange before MailSlot has been
        /// assigned.
        /// </summary>
        public IntelliViewLink(IApplicationExit exiter)
        {
            _exiter = exiter;
            Assembly assemblyInfo = Assembly.GetExecutingAssembly();
            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(assemblyInfo.Location);
            bool cloudSupport = false;
            using (Client client = new Client(LicensedProducts.IntelliViewLink))
            {
                client.Validate();

                SoftwareLicense license = new SoftwareLicense(LicensedProducts.IntelliViewLink);
                if (!license.HasLicense)
                {
                    throw new NoLicenseException();
                }

                // The same cloud flag sizes the server's cloud support and is passed to MailSlots
                // as its IPA/IPX switch.
                cloudSupport = license.HasFeature(IntelliViewLinkFeatures.IntelliViewCloud);
                Server = new Server(exiter, ProductTypeId.IntelliViewLink, false, (uint)license.ObjectCount(IntelliViewLinkFeatures.Panels), cloudSupport)
                {
                    OnDescriptionLoaded = OnDescriptionLoaded
                };
            }

            // GetPanelCount reads the server's live panel count and casts it to ushort.
            LicenseWatcher = new ServerLicenseWatcher<IntelliViewLinkFeatures>(LicensedProducts.IntelliViewLink,
                IntelliViewLinkFeatures.Panels,
                IntelliViewLinkFeatures.Subscription)
            {
                OnUpdate = OnLicenseUpdate,
                GetPanelCount = () => (ushort)Server.PanelCount
            };

            Data = new DataStore(Server)
            {
                OnLoad = OnConfigChange,
                LicenseWatcher = LicenseWatcher
            };
            Data.PollFile();

            MailSlot = new MailSlots(Data, Server, cloudSupport);

            Server.Start();
        }

        private IServerLicenseWatcher<IntelliViewLinkFeatures> LicenseWatcher { get; }
        private DataStore Data { get; }
        private MailSlots MailSlot { get; }
        private Server Server { get; }

        /// <summary>
        /// Waits on the tasks added by Run; when Run has not yet added any, Task.WhenAll returns a
        /// completed task at once.
        /// </summary>
        public async Task WaitForCompletionAsync()
        {
            await Task.WhenAll(_tasks);
        }

        /// <summary>
        /// Requires Run to have created _tokenSource first.
        /// </summary>
        public void Cancel()
        {
            _tokenSource.Cancel();
        }

        /// <summary>
        /// Cancels first so the watcher loop sees the stop, then disposes the server, mail slots,
        /// store and finally the token source.
        /// </summary>
        public void Dispose()
        {
            _tokenSource?.Cancel();
            Server?.Dispose();
            MailSlot?.Dispose();
            Data?.Dispose();
            _tokenSource?.Dispose();
        }

        /// <summary>
        /// Stores the license data for MailSlots status replies and returns whether a license
        /// exists.
        /// </summary>
        private bool OnLicenseUpdate(ServerLicenseData serverLicenseData)
        {
            Data.LicenseData = serverLicenseData;

            if (serverLicenseData.HasLicense)
            {
                if (Server.IsRunning)
                {
                    // The last argument of each call sets whether that signal is raised: stale
                    // when the license server could not be reached, expired only when the
                    // subscription is both enforced and expired.
                    Server.SendLocalSignal(SignalTypeId.StaleLicense, Resources.Software_license_unable_to_update_from_the_license_server,
                        serverLicenseData.StaleLicense);
                    Server.SendLocalSignal(SignalTypeId.ExpiredLicense, Resources.IntelliView_Link_license_expired_Please_contact_customer_support,
                        serverLicenseData.SubscriptionEnforced && serverLicenseData.SubscriptionExpired);
                }
                uint cloudFeatureLevel = 0;
                // Example: enforced, unexpired, LicenseCount 10 and PanelCount 8 gives level 1;
                // with PanelCount 12 the level stays 0, and MailSlots reports a license count
                // problem.
                if (serverLicenseData.SubscriptionEnforced && !serverLicenseData.SubscriptionExpired && serverLicenseData.LicenseCount >= Server.PanelCount)
                {
                    cloudFeatureLevel = 1;
                }
                Server.CloudFeatureLevel = cloudFeatureLevel;
            }
            else
            {
                // Losing the license cancels the linked token that WatchAsync was given.
                _tokenSource.Cancel();
            }
            return serverLicenseData.HasLicense;
        }

        /// <summary>
        /// The first load only records the name; later loads call SetLinkName only when the name
        /// differs.
        /// </summary>
        private void OnConfigChange(DataHolder dataHolder)
        {
            if (_name == null)
            {
                _name = dataHolder.Config.Name;
            }
            else if (_name != dataHolder.Config.Name)
            {
                _name = dataHolder.Config.Name;
                Server.SetLinkName(_name);
            }

            // The comparison is against the previous clone, which is null on the first load.
            if (dataHolder.DbChanged(_dataHolder))
            {
                if (_dataHolder != null)
                {
                    // Duplicate addresses within one list make Dictionary.Add throw. Only the keys
                    // are used here, as sets of addresses.
                    Dictionary<string, uint> existingAddresses = new Dictionary<string, uint>();
                    Dictionary<string, uint> newAddresses = new Dictionary<string, uint>();

                    foreach (PanelMappingPair panelMappingPair in _dataHolder.Items)
                    {
                        existingAddresses.Add(panelMappingPair.Address, default);
                    }

                    foreach (PanelMappingPair panelMappingPair in dataHolder.Items)
                    {
                        newAddresses.Add(panelMappingPair.Address, default);
                    }


                    foreach (KeyValuePair<string, uint> kvp in existingAddresses)
                    {
                        // An address dropped from the new list loses its data file; for example,
                        // removing panel "P1" deletes "P1.fpcf". Delete errors are swallowed.
                        if (!newAddresses.ContainsKey(kvp.Key))
                        {
                            var fileName = $"{kvp.Key}.fpcf";
                            try
                            {
                                File.Delete(Path.Combine(ProductTypes.Get(ProductTypeId.IntelliViewLink).DataPath, fileName));
                            }
                            catch
                            {
                            }
                        }
                    }
                }

                // The clone is stored before the message is built, so later description callbacks
                // check against the new panel list.
                _dataHolder = dataHolder.Clone();
                ProtocolBuffer parsingBuffer = new ProtocolBuffer();
                ProtocolMessage intelliViewLinkMessage = new ProtocolMessage(parsingBuffer)
                {
                    MessageType = MessageTypes.ServerConfiguration // Force reconfiguration
                };
                // A fresh random 20-byte value, a 28-character Base64 string, is used as DBVersion
                // on every change, so the server never receives a repeated version.
                Random random = new Random();
                byte[] bytes = new byte[20];
                random.NextBytes(bytes);
                var val = Convert.ToBase64String(bytes);
                intelliViewLinkMessage.ServerConfiguration.DBVersion = val;

                // Decrypted with the machine scope and empty entropy; if decryption fails, the
                // field is left unset.
                if (Cryptography.LocalMachine.Decrypt(dataHolder.Config.PanelDatabasePassword, System.Array.Empty<byte>(), out byte[] panelDatabasePassword))
                {
                    intelliViewLinkMessage.ServerConfiguration.PanelDatabasePassword = Encoding.UTF8.GetString(panelDatabasePassword);
                }

                intelliViewLinkMessage.ServerConfiguration.Addressing.UriPrefix = "/IntelliViewLink";
                intelliViewLinkMessage.ServerConfiguration.Addressing.Port = 0;
                intelliViewLinkMessage.ServerConfiguration.Addressing.DeviceName = dataHolder.Config.Name;

                // The routing list is sized to the item count, and i fills its entries in the
                // order of dataHolder.Items.
                intelliViewLinkMessage.ServerConfiguration.RoutingListCreate(dataHolder.Items.Count, parsingBuffer);
                int i = 0;
                foreach (PanelMappingPair routeInformation in dataHolder.Items)
                {
                    RoutingListStruct routingListStruct = intelliViewLinkMessage.ServerConfiguration.RoutingList(i);
                    routingListStruct.IPOrNetBiosName = routeInformation.IP;
                    routingListStruct.Password = routeInformation.UserId;
                    routingListStruct.Port = routeInformation.Port;
                    routingListStruct.UriPrefix = "/" + routeInformation.Address;
                    routingListStruct.Type = 0x02000000u;
                    i++;
                }

                // Cloud credentials are set only when both the user name and the password decrypt.
                if (Cryptography.LocalMachine.Decrypt(dataHolder.Config.UserName, System.Array.Empty<byte>(), out byte[] cloudUserName) &&
                    Cryptography.LocalMachine.Decrypt(dataHolder.Config.Password, System.Array.Empty<byte>(), out byte[] cloudPassword))
                {
                    intelliViewLinkMessage.ServerConfiguration.CloudUserName = Encoding.UTF8.GetString(cloudUserName);
                    intelliViewLinkMessage.ServerConfiguration.CloudPassword = Encoding.UTF8.GetString(cloudPassword);
                }

                Server.SetConfiguration(intelliViewLinkMessage.ServerConfiguration);
            }
            else
            {
                _dataHolder = dataHolder.Clone();
            }
        }

        /// <summary>
        /// After the token source has been cancelled, later calls do nothing. Each call that runs
        /// adds another watcher task, and it waits for every task added so far.
        /// </summary>
        public async Task Run(CancellationToken stoppingToken)
        {
            if (_tokenSource == null || !_tokenSource.Token.IsCancellationRequested)
            {
                _tokenSource = CancellationTokenSource.CreateLinkedTokenSource(stoppingToken);
                _tasks.Add(TaskExceptionLogger.WithLoggingAndStop(LicenseWatcher.WatchAsync(_tokenSource), _exiter));
                await Task.WhenAll(_tasks);
            }
        }

        /// <summary>
        /// Forwards only the first panel whose address matches and whose configured name differs
        /// from the loaded description. When MailSlot is not yet assigned, the write is retried
        /// once after 5 seconds.
        /// </summary>
        private void OnDescriptionLoaded(string address, string description)
        {
            foreach (PanelMappingPair panelMappingPair in _dataHolder.Items)
            {
                if (panelMappingPair.Address == address && description != panelMappingPair.Name)
                {
                    if (MailSlot == null)
                    {
                        TaskExceptionLogger.WithLoggingAndStop(Task.Run(async () =>
                        {
                            await Task.Delay(5000);
                            MailSlot.WriteDescriptionUpdate(address, description);
                        }), _exiter);
                    }
                    else
                    {
                        MailSlot.WriteDescriptionUpdate(address, description);
                    }
                    break;
                }
            }
        }
    }
}
