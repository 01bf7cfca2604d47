/*
 * Maps the stored configuration XML to the device list and back. Read builds a Link entry from the
 * decrypted config fields, followed by one Panel per panel mapping. Update writes a Link and its
 * panels into Data with the credentials encrypted, and Write persists the current Data.
 * GetCurrentXml serializes a decrypted clone.
 */
using System.Collections.Generic;
using System.Linq;
using Fenrevel.Link.Core.Xml;
using Fenrevel.IntelliViewLink.ConfigurationXml;
using System.Xml;
using System.Xml.Serialization;
using Fenrevel.RennoVex.Core;

namespace Fenrevel.RennoVex.IntelliViewLink.Xml
{
    sealed class Link : Device
    {
        /// <summary>
        /// Passes null for the database password, which the main constructor runs through
        /// GetDefaultIfEmpty along with the other values.
        /// </summary>
        public Link(string name, string email, string password)
            : this(name, email, password, null)
        {
        }

        public Link(string name, string email, string password, string databasePassword)
            : base(name, DeviceType.Link)
        {
            Email = email.GetDefaultIfEmpty(string.Empty);
            Password = password.GetDefaultIfEmpty(string.Empty);
            DatabasePassword = databasePassword.GetDefaultIfEmpty(string.Empty);
        }

        public string Email { get; set; }

        public string Password { get; set; }

        public string DatabasePassword { get; set; }
    }

    sealed class LinkSettings : ILinkSettings
    {
        private readonly IConfigurationXml _configXml;

        public LinkSettings(IConfigurationXml configXml)
        {
            _configXml = configXml;
        }

        /// <summary>
        /// Computed on each access, so every read builds a new list from the current Data,
        /// including changes made by Update that have not yet been written.
        /// </summary>
        public IReadOnlyCollection<Device> Devices => Read();

        public void Write()
        {
            _configXml.Write(_configXml.Data);
        }

        public void Update(Link link, IEnumerable<Panel> panels)
        {
            _configXml.Data.Config.Name = link.Name;
            _configXml.Data.Config.UserName = LocalEncryption.Encrypt(link.Email);
            _configXml.Data.Config.Password = LocalEncryption.Encrypt(link.Password);
            _configXml.Data.Config.PanelDatabasePassword = LocalEncryption.Encrypt(link.DatabasePassword);
            // Items is replaced as a whole, so panels missing from the argument are dropped from
            // the mappings.
            _configXml.Data.Items = panels.Select(p => p.ToPanelMapping()).ToList();
        }

        public string GetCurrentXml()
        {
            // Decrypting a clone leaves the stored Data encrypted, while the returned XML holds
            // the credentials in plain text.
            var data = _configXml.Data.Clone();
            data.Config.UserName = LocalEncryption.Decrypt(data.Config.UserName);
            data.Config.Password = LocalEncryption.Decrypt(data.Config.Password);
            data.Config.PanelDatabasePassword = LocalEncryption.Decrypt(data.Config.PanelDatabasePassword);

            return DataSerializer.SerializeXml<DataHolder>(data);
        }

        private IReadOnlyCollection<Device> Read()
        {
            var devices = new List<Device>
            {
                new Link(_configXml.Data.Config.Name,
                         LocalEncryption.Decrypt(_configXml.Data.Config.UserName),
                         LocalEncryption.Decrypt(_configXml.Data.Config.Password),
                         LocalEncryption.Decrypt(_configXml.Data.Config.PanelDatabasePassword))
            };

            // The mapping stores Port as a uint and it is turned back into a string for Panel;
            // ToPanelMapping casts it back to uint.
            _configXml.Data.Items.ForEach(p => devices.Add(new Panel(p.Name, p.Address, p.IP, p.UserId, p.Port.ToString())));

            return devices;
        }
    }

    public static class DeviceExtensions
    {
        public static PanelMappingPair ToPanelMapping(this Panel source)
        {
            return new PanelMappingPair
            {
                Name = source.Name,
                IP = source.IPAddress,
                Port = (uint)source.Port,
                Address = source.SerialNumber,
                UserId = source.UserCode
            };
        }
    }
}
