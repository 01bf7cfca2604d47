namespace Fenrevel.Panels.Common
{
    using System;
    using System.Linq;
    using System.Xml;

    /// <summary>StandardMessageEventArgs class containing the data sent from the Server to the remote side.</summary>
    public sealed class MessageEventArgs : EventArgs
    {
        /// <summary>Initializes a new instance of the <see cref="MessageEventArgs"/> class.</summary>
        /// <param name="description">The description text.</param>
        /// <param name="xml">The message sent.</param>
        public MessageEventArgs(string description, XmlDocument xml)
        {
            this.Description = description;
            this.Xml = xml;
        }

        /// <summary>Gets the event description text.</summary>
        public string Description { get; }

        /// <summary>Gets the XML sent.</summary>
        public XmlDocument Xml { get; }
    }
}
