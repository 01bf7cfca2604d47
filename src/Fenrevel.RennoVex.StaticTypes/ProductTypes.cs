/*
 * Keeps the table of known product types and builds their data folders under the machine-wide
 * CommonApplicationData folder. Every entry's path factory ends in CreateDataPath, which joins a
 * product-relative path onto RootDataPath and creates the directory, so the first read of a
 * product's DataPath also creates its folder on disk. RootDataPath is cached in a static field
 * until ResetRootDataPath clears it. Each ProductType also caches its own path, so a reset does
 * not change paths that were already read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenrevel.Core.Files;

namespace Fenrevel.RennoVex.StaticTypes;

public static class ProductTypes
{
    private const string DefaultFolder = "Fenrevel";
    private const string AlternateFolderVariable = "FenrevelAlternateFolder";

    private static string _rootDataPath;

    /// <summary>
    /// Builds a new list on every call, in the dictionary's enumeration order.
    /// </summary>
    public static IReadOnlyCollection<ProductType> All => Types.Values.ToList();

    /// <summary>
    /// Setting the FenrevelAlternateFolder environment variable redirects all product data to
    /// another folder under CommonApplicationData.
    /// </summary>
    public static string RootDataFolder =>
        Environment.GetEnvironmentVariable(AlternateFolderVariable) ?? DefaultFolder;

    /// <summary>
    /// RootDataFolder rereads the variable on each access, whereas RootDataPath keeps the value
    /// seen on its first read, so the two can disagree if the variable changes in between.
    /// </summary>
    public static bool IsAlternateDataPath => RootDataFolder != DefaultFolder;

    public static string RootDataPath
    {
        get
        {
            if (string.IsNullOrEmpty(_rootDataPath))
            {
                // Only a missing variable falls back to the default folder, because ?? does not
                // replace an empty value.
                var alternateFolder = Environment.GetEnvironmentVariable(AlternateFolderVariable) ?? DefaultFolder;
                _rootDataPath = FileSystemPath.Create(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), alternateFolder);
            }

            return _rootDataPath;
        }
    }

    /// <summary>
    /// Ids missing from Types get the Unknown entry rather than null.
    /// </summary>
    public static ProductType Get(ProductTypeId id) => Types.GetValueOrDefault(id, Types[ProductTypeId.Unknown]);

    /// <summary>
    /// Two-part paths add one extra folder level, for example ("Modbus", "Link") becomes
    /// &lt;root&gt;/Modbus/Link.
    /// </summary>
    internal static string CreateDataPath(string path, string path2) => CreateDataPath(FileSystemPath.Create(path, path2));

    internal static void ResetRootDataPath() => _rootDataPath = null;

    /// <summary>
    /// RennoVex products nest one level deeper, for example &lt;root&gt;/RennoVex/Client.
    /// </summary>
    private static string CreateRennoVexDataPath(string productName) => CreateDataPath("RennoVex", productName);

    private static string CreateDataPath(string path)
    {
        var pathToCreate = FileSystemPath.Create(RootDataPath, path);
        FileSystemDirectory.Create(pathToCreate);
        return pathToCreate;
    }

    /// <summary>
    /// Only RennoVexBacnetServer and BacnetLink override the name; the rest use the enum member's
    /// text.
    /// </summary>
    internal static Dictionary<ProductTypeId, ProductType> Types { get; } = new()
    {
        { ProductTypeId.Unknown, new ProductType(ProductTypeId.Unknown, () => CreateDataPath(string.Empty)) },
        { ProductTypeId.Client, new ProductType(ProductTypeId.Client, () => CreateRennoVexDataPath("Client")) },
        { ProductTypeId.Studio, new ProductType(ProductTypeId.Studio, () => CreateRennoVexDataPath("Studio")) },
        { ProductTypeId.RennoVexServer, new ProductType(ProductTypeId.RennoVexServer, () => CreateRennoVexDataPath("RennoVexServer")) },
        { ProductTypeId.License, new ProductType(ProductTypeId.License, () => CreateDataPath("License")) },
        { ProductTypeId.AutoInstall, new ProductType(ProductTypeId.AutoInstall, () => CreateDataPath("AutoInstall")) },
        { ProductTypeId.RennoVexBacnetServer, new ProductType(ProductTypeId.RennoVexBacnetServer, "FenrevelBACnetServer", () => CreateRennoVexDataPath("FenrevelBACnetServer")) },
        { ProductTypeId.IntelliViewLink, new ProductType(ProductTypeId.IntelliViewLink, () => CreateDataPath("IntelliView", "Link")) },
        { ProductTypeId.BacnetLink, new ProductType(ProductTypeId.BacnetLink, "BACnetLink", () => CreateDataPath("Bacnet", "Link")) },
        { ProductTypeId.AudioServer, new ProductType(ProductTypeId.AudioServer, () => CreateRennoVexDataPath("AudioServer")) },
        { ProductTypeId.ModbusLink, new ProductType(ProductTypeId.ModbusLink, () => CreateDataPath("Modbus", "Link")) },
        { ProductTypeId.RennoVexIntelliViewPanels, new ProductType(ProductTypeId.RennoVexIntelliViewPanels, () => CreateRennoVexDataPath("RennoVexIntelliViewPanels")) }
    };
}
