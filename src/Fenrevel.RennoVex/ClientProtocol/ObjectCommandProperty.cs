/*
 * Describes one object command: its id, its display name and two flags fixed at construction. It
 * also holds the applicable object types and display position, which ObjectCommandProperties fills
 * in after creating it. Four conversion methods translate the id into the protocol's point, simple
 * or BACnet command enums, or into ObjectCommandTypes. Each returns null for ids it does not
 * cover, so the non-null result shows which command family an id belongs to.
 */
using Fenrevel.RennoVex.Network.Client;
using Fenrevel.RennoVex.StaticTypes;
using System.Collections.Generic;
using PointCommandEnum = Fenrevel.RennoVex.Network.FenrevelProtocol.PointCommandStruct.PointCommandEnum;
using CommandEnum = Fenrevel.RennoVex.Network.FenrevelProtocol.SimpleCommandStruct.SimpleCommandEnum;
using BACnetCommandEnum = Fenrevel.RennoVex.Network.FenrevelProtocol.BACnetCommandStruct.BACnetCommandEnum;

namespace Fenrevel.RennoVex.ClientProtocol;

public sealed class ObjectCommandProperty
{
    /// <summary>
    /// In the registry, isOffNormal is true for Disable, Activate, PersistentActivate and the three
    /// ZoneDisable commands. hasConfirmation is true only for Drill and Activate.
    /// </summary>
    public ObjectCommandProperty(ObjectCommandId id, string name, bool isOffNormal, bool hasConfirmation)
    {
        Id = id;
        Name = name;
        IsOffNormal = isOffNormal;
        HasConfirmation = hasConfirmation;
    }

    public ObjectCommandId Id { get; }
    public string Name { get; }
    public bool IsOffNormal { get; }
    public bool HasConfirmation { get; }
    /// <summary>
    /// Null until ObjectCommandProperties assigns it, so instances built elsewhere keep null here.
    /// </summary>
    public IReadOnlyCollection<ObjectTypeId> ObjectTypes { get; internal set; }
    /// <summary>
    /// 1-based position in registration order, set by ObjectCommandProperties.Add; it is zero until
    /// then.
    /// </summary>
    public int DisplayOrder { get; internal set; }

    /// <summary>
    /// Covers the enable, disable, activate and zone commands. Silence, Reset, Drill and the BACnet
    /// commands return null.
    /// </summary>
    public PointCommandEnum? ToPointCommandEnum()
    {
        switch (Id)
        {
            case ObjectCommandId.Disable:
                return PointCommandEnum.PC_DISABLE;

            case ObjectCommandId.Enable:
                return PointCommandEnum.PC_DISABLE;

            case ObjectCommandId.Activate:
                return PointCommandEnum.PC_ACTIVATE;

            // Both persistent ids return the same point command.
            case ObjectCommandId.PersistentActivate:
            case ObjectCommandId.PersistentDeactivate:
                return PointCommandEnum.PC_PERSISTENT_ACTIVATE;

            case ObjectCommandId.ZoneDisableInputs:
                return PointCommandEnum.PC_ZONE_DISABLE_INPUTS;

            case ObjectCommandId.ZoneDisableOutputs:
                return PointCommandEnum.PC_ZONE_DISABLE_OUTPUTS;

            case ObjectCommandId.ZoneDisableAll:
                return PointCommandEnum.PC_ZONE_DISABLE_ALL;

            case ObjectCommandId.ZoneEnableInputs:
                return PointCommandEnum.PC_ZONE_DISABLE_INPUTS;

            case ObjectCommandId.ZoneEnableOutputs:
                return PointCommandEnum.PC_ZONE_DISABLE_OUTPUTS;

            case ObjectCommandId.ZoneEnableAll:
                return PointCommandEnum.PC_ZONE_DISABLE_ALL;

            default:
                return null;
        }
    }

    /// <summary>
    /// Only Drill, Reset and Silence map to simple commands; all other ids return null.
    /// </summary>
    public CommandEnum? ToCommandEnum()
    {
        switch (Id)
        {
            case ObjectCommandId.Drill:
                return CommandEnum.SC_DRILL;
            case ObjectCommandId.Reset:
                return CommandEnum.SC_RESET;
            case ObjectCommandId.Silence:
                return CommandEnum.SC_SILENCE;
            default:
                return null;
        }
    }

    /// <summary>
    /// Covers the five BACnet commands. ObjectCommandProperties assigns their object types by hand
    /// because ToObjectCommandType returns null for them.
    /// </summary>
    public BACnetCommandEnum? ToBacnetCommandEnum()
    {
        switch (Id)
        {
            case ObjectCommandId.AddNotify:
                return BACnetCommandEnum.M_ADD_NOTIFY;

            case ObjectCommandId.Clear:
                return BACnetCommandEnum.M_CLEAR;

            case ObjectCommandId.DiscoverDevices:
                return BACnetCommandEnum.M_DISCOVER_DEVICES;

            case ObjectCommandId.DiscoverObjects:
                return BACnetCommandEnum.M_DISCOVER_OBJECTS;

            case ObjectCommandId.RemoveNotify:
                return BACnetCommandEnum.M_REMOVE_NOTIFY;

            default:
                return null;
        }
    }

    /// <summary>
    /// Twelve ids have a command-type flag. PersistentActivate, PersistentDeactivate and the BACnet
    /// commands return null, which sends them to the manual switch in ObjectCommandProperties.
    /// Example: ZoneEnableAll returns ObjectCommandTypes.ZoneEnableAll.
    /// </summary>
    public ObjectCommandTypes? ToObjectCommandType()
    {
        switch (Id)
        {
            case ObjectCommandId.Silence:
                return ObjectCommandTypes.Silence;

            case ObjectCommandId.Reset:
                return ObjectCommandTypes.Reset;

            case ObjectCommandId.Drill:
                return ObjectCommandTypes.Drill;

            case ObjectCommandId.Disable:
                return ObjectCommandTypes.Disable;

            case ObjectCommandId.Enable:
                return ObjectCommandTypes.Enable;

            case ObjectCommandId.Activate:
                return ObjectCommandTypes.Activate;

            case ObjectCommandId.ZoneDisableInputs:
                return ObjectCommandTypes.ZoneDisableInputs;

            case ObjectCommandId.ZoneDisableOutputs:
                return ObjectCommandTypes.ZoneDisableOutputs;

            case ObjectCommandId.ZoneDisableAll:
                return ObjectCommandTypes.ZoneDisableAll;

            case ObjectCommandId.ZoneEnableInputs:
                return ObjectCommandTypes.ZoneEnableInputs;

            case ObjectCommandId.ZoneEnableOutputs:
                return ObjectCommandTypes.ZoneEnableOutputs;

            case ObjectCommandId.ZoneEnableAll:
                return ObjectCommandTypes.ZoneEnableAll;

            default:
                return null;
        }
    }
}
