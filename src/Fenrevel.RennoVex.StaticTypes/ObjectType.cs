/*
 * Holds the fixed description of one object type. Every internal constructor passes through to the
 * private one, which fills each omitted argument with a default, so each instance is fully set and
 * cannot change after it is created.
 */
namespace Fenrevel.RennoVex.StaticTypes;

public sealed class ObjectType
{
    internal ObjectType(ObjectTypeId typeId, string name)
        : this(typeId, name, DefaultIcons.Unspecified)
    {
    }

    internal ObjectType(ObjectTypeId typeId, string name, string defaultIcon)
        : this(typeId, name, defaultIcon, ObjectCommandTypes.None)
    {
    }

    /// <summary>
    /// Without an explicit base, the type is its own base, and that is the value the BaseTypeId
    /// checks in ObjectTypeExtensions then read.
    /// </summary>
    internal ObjectType(ObjectTypeId typeId, string name, string defaultIcon, ObjectCommandTypes supportedCommands)
        : this (typeId, typeId, name, defaultIcon, supportedCommands, 0, 0)
    {
    }

    /// <summary>
    /// Lets a variant name a separate base type, so HasPhoto, HasHeat and HasCO judge it by that
    /// base; both order values default to 0.
    /// </summary>
    internal ObjectType(ObjectTypeId typeId, ObjectTypeId baseTypeId, string name, string defaultIcon, ObjectCommandTypes supportedCommands)
        : this(typeId, baseTypeId, name, defaultIcon, supportedCommands, 0, 0)
    {
    }

    internal ObjectType(ObjectTypeId typeId, string name, string defaultIcon, ObjectCommandTypes supportedCommands, int order, int internalOrder)
        : this (typeId, typeId, name, defaultIcon, supportedCommands, order, internalOrder)
    {
    }

    private ObjectType(ObjectTypeId typeId, ObjectTypeId baseTypeId, string name, string defaultIcon, ObjectCommandTypes supportedCommands, int order, int internalOrder)
    {
        TypeId = typeId;
        BaseTypeId = baseTypeId;
        SupportedCommands = supportedCommands;
        Name = name;
        DefaultIcon = defaultIcon;
        Order = order;
        InternalOrder = internalOrder;
    }

    public ObjectTypeId TypeId { get; }

    public ObjectTypeId BaseTypeId { get; }

    public ObjectCommandTypes SupportedCommands { get; }

    public string Name { get; }

    public string DefaultIcon { get; }

    public int Order { get; }

    public int InternalOrder { get; }
}
