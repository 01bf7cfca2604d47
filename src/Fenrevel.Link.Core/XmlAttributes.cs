/*
 * String constants that name the XML elements, attributes and method values for link messages,
 * grouped in nested static classes by message kind. Only CounterMessageXml, SystemStatusMessageXml
 * and LinkAttributes are public, and two of their Name members are still internal.
 */
namespace Fenrevel.Link.Core
{
    /// <summary>
    ///  Link counter message xml
    /// </summary>
    public static class CounterMessageXml
    {
        internal const string Name = "counter";
    }

    internal static class DescriptionUpdateXml
    {
        internal static class DescriptionUpdate
        {
            public const string Address = "address";
            public const string Description = "description";
        }
    }

    /// <summary>
    /// Request and response names for IPC messages, with nested classes for method names and
    /// per-request attribute names.
    /// </summary>
    internal static class IpcMessage
    {
        public const string Request = "request";
        public const string Response = "response";

        internal static class Methods
        {
            /// <summary>
            /// Name is the lowercase "method". The others are PascalCase values, one for each
            /// operation, in parallel with the request and response events of IIpcServer and
            /// IIpcClient.
            /// </summary>
            public const string Name = "method";
            public const string Status = "Status";
            public const string Recipients = "Recipients";
            public const string ClearRecipients = "ClearRecipients";
            public const string ConfigurationMap = "ConfigurationMap";
            public const string ProbeStatus = "ProbeStatus";
            public const string DownloadDatabase = "DownloadDatabase";
            public const string DescriptionUpdate = "DescriptionUpdate";
            public const string Counters = "Counters";
        }

        internal static class ConfigurationMapRequest
        {
            /// <summary>
            /// Holds the "path" name plus two outcome values for a configuration save, one for
            /// success and one for failure.
            /// </summary>
            public const string Name = "path";
            public const string SaveSuccess = "ConfigurationSaved";
            public const string SaveFailure = "ConfigurationSaveFailed";
        }

        internal static class ProbeStatusRequest
        {
            public const string IPAddress = "Address";
        }

        internal static class DownloadDatabaseRequest
        {
            public const string SerialNumber = "SerialNumber";
        }
    }

    internal static class RecipientResponseXml
    {
        internal static class Recipient
        {
            public const string Name = "recipient";
            public const string Instance = "instance";
            public const string Address = "address";
        }
    }

    /// <summary>
    ///  Link signal counter xml
    /// </summary>
    public static class SystemStatusMessageXml
    {
        /// <summary>
        /// Top-level names for a system status message; link and panel names sit in the nested
        /// classes below.
        /// </summary>
        public const string ConfigurationTrouble = "configurationTrouble";
        public const string Address = "address";
        public const string Key = "key";
        public const string Message = "message";

        public static class LinkAttributes
        {
            internal const string Name = "link";
            public const string AlternateHostname = "alternateHostname";
        }

        internal static class PanelAttributes
        {
            public const string Name = "panel";
        }
    }
}
