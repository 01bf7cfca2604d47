using Fenrevel.RennoVex.StaticTypes;
using System.IO;

namespace Fenrevel.RennoVex.Network
{
    /// <summary>
    /// This object has some additional paths we will need.
    /// </summary>
    public sealed class ServerPaths
    {
        /// <summary>
        /// Uses the data path of the given product type as the server path.
        /// </summary>
        public ServerPaths(ProductTypeId productType) : this(productType, string.Empty)
        {
        }


        /// <summary>
        /// The folder path for findings files related to this server (like settings)
        /// </summary>
        public ServerPaths(ProductTypeId productType, string extension)
        {
            string path = ProductTypes.Get(productType).DataPath;
            // An empty extension uses the product data path unchanged. Otherwise the extension
            // becomes a subfolder.
            ServerPath = string.IsNullOrEmpty(extension) ? path : Path.Combine(path, extension);
        }


        /// <summary>
        /// The folder path for findings files related to this server (like settings)
        /// </summary>
        public string ServerPath { get; }


        /// <summary>
        /// The settings file
        /// </summary>
        public string SettingsPath => Path.Combine(ServerPath, "settings.dat");


        /// <summary>
        /// The DB version cache for the panel
        /// </summary>
        public string PanelDBVersionPath => Path.Combine(ServerPath, "dbversion.dat");


        /// <summary>
        /// Where the secret key is stored
        /// </summary>
        public string KeyFilePath => Path.Combine(ServerPath, "settings.pfx");
    }
}
