/*
 * Describes one product by its id, display name and data folder, and maps the id to an object type
 * through ObjectTypes. DataPath runs the supplied factory on first read and keeps the result.
 */
using System;

namespace Fenrevel.RennoVex.StaticTypes;

public sealed class ProductType
{
    private readonly Lazy<Func<string>> _createDataPath;
    private string _dataPath;

    /// <summary>
    /// The display name defaults to the enum member's text, so ProductTypeId.Client gets the name
    /// "Client".
    /// </summary>
    internal ProductType(ProductTypeId id, Func<string> createDataPath)
        : this(id, id.ToString(), createDataPath)
    {
    }

    internal ProductType(ProductTypeId id, string name, Func<string> createDataPath)
    {
        Id = id;
        Name = name;
        _createDataPath = new Lazy<Func<string>>(() => createDataPath);
    }

    public ProductTypeId Id { get; }

    public string Name { get; }

    /// <summary>
    /// A null result is not cached, so the factory runs again on the next read.
    /// </summary>
    public string DataPath => _dataPath ?? (_dataPath = _createDataPath?.Value?.Invoke());

    public ObjectType ToObjectType() => ObjectTypes.Get(GetObjectTypeId());

    /// <summary>
    /// Ids without a case, such as Studio, License or BacnetLink, resolve to ObjectTypeId.Unknown.
    /// </summary>
    private ObjectTypeId GetObjectTypeId() =>
        Id switch
        {
            ProductTypeId.Client => ObjectTypeId.RennoVexClient,
            ProductTypeId.RennoVexServer => ObjectTypeId.RennoVexServer,
            ProductTypeId.RennoVexBacnetServer => ObjectTypeId.RennoVexBacnetServer,
            ProductTypeId.RennoVexIntelliViewPanels => ObjectTypeId.RennoVexIntelliViewPanels,
            ProductTypeId.IntelliViewLink => ObjectTypeId.IntelliViewLink,
            ProductTypeId.AudioServer => ObjectTypeId.AudioServer,
            _ => ObjectTypeId.Unknown
        };
}
