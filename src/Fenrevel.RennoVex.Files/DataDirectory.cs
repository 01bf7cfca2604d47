/*
 * Models the on-disk data tree as nested directory objects. DataDirectory holds one folder per
 * product, RennoVexDataDirectory splits into Client, Studio, server and Updates folders, and
 * ClientDataDirectory leads to Global with the main database and media folders. Each child is
 * built inside a Lazy from its parent's FullPath plus a fixed folder name, so it is made on first
 * access and the same instance is returned after that. StudioDataDirectory and the As... views of
 * UpdatesDirectory reuse these classes, so a Studio copy or an update package keeps the client
 * layout.
 */
namespace Fenrevel.RennoVex.Files
{
    using Fenrevel.Core.Files;
    using Fenrevel.RennoVex.StaticTypes;
    using System;

    public sealed class DataDirectory : FileSystemDirectory, IDataDirectory
    {
        private readonly Lazy<ILinkDataDirectory> _bacnet;
        private readonly Lazy<ILinkDataDirectory> _modbus;
        private readonly Lazy<ILinkDataDirectory> _intelliView;
        private readonly Lazy<IRennoVexDataDirectory> _rennoVex;
        private readonly Lazy<IRennoVexDataDirectory> _rennoVexDemoBackup;

        public static string FenrevelBacnetServerDataName { get; } = "FenrevelBACnetServer";

        /// <summary>
        /// The parameterless form roots the tree at the data path of the Unknown product type.
        /// </summary>
        public DataDirectory() : this(ProductTypes.Get(Fenrevel.RennoVex.StaticTypes.ProductTypeId.Unknown).DataPath) { }
        public DataDirectory(string directory) : base(directory)
        {
            // Lazy<T> uses its default thread-safe mode here, so concurrent first reads still
            // build only one child.
            _bacnet = new Lazy<ILinkDataDirectory>(() => new LinkDataDirectory(FileSystemPath.Create(FullPath, "Bacnet")));
            _modbus = new Lazy<ILinkDataDirectory>(() => new LinkDataDirectory(FileSystemPath.Create(FullPath, "Modbus")));
            _intelliView = new Lazy<ILinkDataDirectory>(() => new LinkDataDirectory(FileSystemPath.Create(FullPath, "IntelliView")));
            _rennoVex = new Lazy<IRennoVexDataDirectory>(() => new RennoVexDataDirectory(FileSystemPath.Create(FullPath, "RennoVex")));
            _rennoVexDemoBackup = new Lazy<IRennoVexDataDirectory>(() => new RennoVexDataDirectory(FileSystemPath.Create(FullPath, "RennoVex-DemoBackup")));
        }
        public ILinkDataDirectory Bacnet => _bacnet.Value;
        public ILinkDataDirectory Modbus => _modbus.Value;
        public ILinkDataDirectory IntelliView => _intelliView.Value;
        public IRennoVexDataDirectory RennoVex => _rennoVex.Value;
        public IRennoVexDataDirectory RennoVexDemoBackup => _rennoVexDemoBackup.Value;
    }

    /// <summary>
    /// A link product's data folder; its only child is Link, which holds config.xml.
    /// </summary>
    public sealed class LinkDataDirectory : FileSystemDirectory, ILinkDataDirectory
    {
        private readonly Lazy<ILinkDirectory> _link;

        public LinkDataDirectory(string directory) : base(directory)
        {
            _link = new Lazy<ILinkDirectory>(() => new LinkDirectory(FileSystemPath.Create(FullPath, "Link")));
        }

        public ILinkDirectory Link => _link.Value;
    }

    public sealed class LinkDirectory : FileSystemDirectory, ILinkDirectory
    {
        public LinkDirectory(string directory) : base(directory)
        {
            ConfigXml = new FileSystemFile(GetPath("config.xml"));
        }

        public IFileSystemFile ConfigXml { get; }
    }

    public sealed class RennoVexDataDirectory : FileSystemDirectory, IRennoVexDataDirectory
    {
        private readonly Lazy<IClientDataDirectory> _client;
        private readonly Lazy<IStudioDataDirectory> _studio;
        private readonly Lazy<IFileSystemDirectory> _fenrevelServer;
        private readonly Lazy<IFileSystemDirectory> _intelliViewPanelsServer;
        private readonly Lazy<IUpdatesDirectory> _updates;

        /// <summary>
        /// Update packages reuse this class through UpdatesDirectory.AsRennoVexData, which lets
        /// FullRestore find and delete a nested Updates folder.
        /// </summary>
        public RennoVexDataDirectory(string directory) : base(directory)
        {
            _client = new Lazy<IClientDataDirectory>(() => new ClientDataDirectory(FileSystemPath.Create(FullPath, "Client")));
            _studio = new Lazy<IStudioDataDirectory>(() => new StudioDataDirectory(FileSystemPath.Create(FullPath, "Studio")));
            _fenrevelServer = new Lazy<IFileSystemDirectory>(() => new FileSystemDirectory(FileSystemPath.Create(FullPath, "RennoVexServer")));
            _intelliViewPanelsServer = new Lazy<IFileSystemDirectory>(() => new FileSystemDirectory(FileSystemPath.Create(FullPath, "RennoVexIntelliViewPanels")));
            _updates = new Lazy<IUpdatesDirectory>(() => new UpdatesDirectory(FileSystemPath.Create(FullPath, "Updates")));
        }

        public IClientDataDirectory Client => _client.Value;
        public IStudioDataDirectory Studio => _studio.Value;
        public IFileSystemDirectory FenrevelServer => _fenrevelServer.Value;
        public IFileSystemDirectory IntelliViewPanelsServer => _intelliViewPanelsServer.Value;
        public IUpdatesDirectory Updates => _updates.Value;

        /// <summary>
        /// Delegates to DataBackupFile.Zip, which first writes a metadata file into this folder,
        /// zips the folder with that file, then deletes it again. The result is null when no
        /// archive was created.
        /// </summary>
        public DataBackupFile? Zip(string destinationFilePath) => DataBackupFile.Zip(FullPath, destinationFilePath);
    }

    public sealed class ClientDataDirectory : FileSystemDirectory, IClientDataDirectory
    {
        private readonly Lazy<IGlobalDataDirectory> _global;

        public ClientDataDirectory(string directory) : base(directory)
        {
            _global = new Lazy<IGlobalDataDirectory>(() => new GlobalDataDirectory(FileSystemPath.Create(FullPath, "Global")));
            // Layout and history are plain paths, while Settings goes through ClientSettingsFile
            // so the database password is encrypted in client.dat.
            LayoutXml = new FilePath(GetPath("layout.xml"));
            HistoryDatabase = new FilePath(GetPath("history.phdb"));
            Settings = new ClientSettingsFile(GetPath("client.dat"));
        }

        public FilePath LayoutXml { get; }
        public FilePath HistoryDatabase { get; }
        public ClientSettingsFile Settings { get; }
        public IGlobalDataDirectory Global => _global.Value;
    }

    public sealed class GlobalDataDirectory : FileSystemDirectory, IGlobalDataDirectory
    {
        /// <summary>
        /// Static so other code can name the database file without a GlobalDataDirectory instance.
        /// </summary>
        public static readonly string DatabaseFileName = "Main.db";

        private readonly Lazy<IFileSystemDirectory> _icons;
        private readonly Lazy<IFileSystemDirectory> _backgrounds;
        private readonly Lazy<IFileSystemDirectory> _audio;
        private readonly Lazy<IFileSystemDirectory> _images;

        public GlobalDataDirectory(string directory) : base(directory)
        {
            _icons = new Lazy<IFileSystemDirectory>(() => new FileSystemDirectory(FileSystemPath.Create(FullPath, "Icons")));
            _backgrounds = new Lazy<IFileSystemDirectory>(() => new FileSystemDirectory(FileSystemPath.Create(FullPath, "Backgrounds")));
            _audio = new Lazy<IFileSystemDirectory>(() => new FileSystemDirectory(FileSystemPath.Create(FullPath, "Audio")));
            _images = new Lazy<IFileSystemDirectory>(() => new FileSystemDirectory(FileSystemPath.Create(FullPath, "Images")));

            MainDatabase = new FilePath(GetPath(DatabaseFileName));
            // DataUpdates.BackUpMainDB copies MainDatabase under this file's name, overwriting it,
            // before an import or Studio update.
            MainDatabaseBackup = new FileSystemFile(GetPath($"MainBackup.db"));
        }

        public FilePath MainDatabase { get; }
        public IFileSystemFile MainDatabaseBackup { get; }
        public IFileSystemDirectory Icons => _icons.Value;
        public IFileSystemDirectory Backgrounds => _backgrounds.Value;
        public IFileSystemDirectory Audio => _audio.Value;
        public IFileSystemDirectory Images => _images.Value;

        /// <summary>
        /// Creates the four media subfolders; reading each property here also builds its Lazy
        /// child.
        /// </summary>
        public void Build()
        {
            Icons.Create();
            Backgrounds.Create();
            Audio.Create();
            Images.Create();
        }
    }

    public sealed class StudioDataDirectory : FileSystemDirectory, IStudioDataDirectory
    {
        private readonly Lazy<IClientDataDirectory> _client;

        public StudioDataDirectory(string directory) : base(directory)
        {
            // The Studio folder nests its own Client folder with the same layout as the top-level
            // client data.
            _client = new Lazy<IClientDataDirectory>(() => new ClientDataDirectory(GetPath("Client")));
        }
        public IClientDataDirectory Client => _client.Value;
    }
}
