using System.Globalization;
using Fenrevel.Localization;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.Panels.Common.Discovery
{
    /// <summary>
    /// A key-value pair of information about a specified address.
    /// </summary>
    public sealed class InformationResultEntry
    {
        /// <summary>
        /// Basic constructor for information result entries.
        /// </summary>
        /// <param name="address">The address, if available.</param>
        /// <param name="name">The name of the information.</param>
        /// <param name="value">The value.</param>
        public InformationResultEntry(string address, string name, string value)
        {
            // The address may be null or empty when the entry is not tied to one address.
            Address = address;
            Name = name;
            Value = value;
        }

        /// <summary>
        /// The address represented by this information, if applicable.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// The name of the information.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The value.
        /// </summary>
        public string Value { get; set; }
    }

    /// <summary>
    /// The result of an attempt to gather information from a PCO panel/network.
    /// </summary>
    public sealed class InformationResult : IStandardInformation
    {
        /// <summary>
        /// The list of information retrieved from the remote panel.
        /// </summary>
        public List<InformationResultEntry> Information { get; } = new List<InformationResultEntry>();

        /// <summary>
        /// General outcome of the request.
        /// </summary>
        public DiscoveryResultStatus Result { get; set; }

        /// <summary>
        /// The address of the device represented by this information.
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// The type of device represented by this information.
        /// </summary>
        public ObjectTypeId Type { get; set; }

        /// <summary>
        /// The type name of the device represented by this information.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Adds a string value to this info result.
        /// </summary>
        /// <param name="address">The address being queried.</param>
        /// <param name="name">The name of the information.</param>
        /// <param name="value">The string value to append to the list.</param>
        public void Add(string address, string name, string value)
        {
            // Empty and null strings are dropped, so a key is absent from Information rather than
            // present with no value.
            if (!string.IsNullOrEmpty(value))
            {
                Information.Add(new InformationResultEntry(address, name, value));
            }
        }

        /// <summary>
        /// Adds a nullable integer value to this info result.
        /// </summary>
        /// <param name="address">The address being queried.</param>
        /// <param name="name">The name of the information.</param>
        /// <param name="value">The integer value to append to the list.</param>        
        public void Add(string address, string name, int? value)
        {
            if (value != null)
            {
                // Invariant culture keeps numbers free of locale group separators, so the text is
                // the same on every machine.
                Information.Add(new InformationResultEntry(address, name, value?.ToString(CultureInfo.InvariantCulture)));
            }
        }

        /// <summary>
        /// Adds a nullable ObjectTypeId value to this info result.
        /// </summary>
        /// <param name="address">The address being queried.</param>
        /// <param name="name">The name of the information.</param>
        /// <param name="value">The string value to append to the list.</param>        
        public void Add(string address, string name, ObjectTypeId? value)
        {
            // Null and DeviceNotPresent are both skipped, so an empty slot never appears as a
            // device type.
            if (value != null && value != ObjectTypeId.DeviceNotPresent)
            {
                // Stores the display name from ObjectTypes, not the enum member name.
                Information.Add(new InformationResultEntry(address, name, ObjectTypes.Get(value.Value).Name));
            }
        }

        /// <summary>
        /// Adds a nullable boolean value to this info result.
        /// </summary>
        /// <param name="address">The address being queried.</param>
        /// <param name="name">The name of the information.</param>
        /// <param name="value">The string value to append to the list.</param>        
        public void Add(string address, string name, bool? value)
        {
            if (value != null)
            {
                // Yes and No come from localized resources, so the stored text depends on the
                // current UI culture.
                Information.Add(new InformationResultEntry(address, name, value.Value ? Resources.Yes : Resources.No));
            }
        }
    }
}
