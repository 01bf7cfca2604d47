/*
 * Builds a fixed registry of the object commands, keyed by command id. The static constructor
 * registers each command with its display name and flags, numbering them in registration order. It
 * then works out which object types each command applies to. Commands with an ObjectCommandTypes
 * equivalent take every object type whose supported-command flags include it, while the BACnet
 * commands are pinned to one type by hand. Callers read the result through All and Get.
 */
using Fenrevel.Localization;
using Fenrevel.RennoVex.StaticTypes;
using System.Collections.Generic;
using System.Linq;

namespace Fenrevel.RennoVex.ClientProtocol;

public static class ObjectCommandProperties
{
    private static readonly Dictionary<ObjectCommandId, ObjectCommandProperty> _collection = new();

    static ObjectCommandProperties()
    {
        Add(new ObjectCommandProperty(ObjectCommandId.Silence, Resources.Silence, false, false));
        Add(new ObjectCommandProperty(ObjectCommandId.Reset, Resources.Reset, false, false));
        Add(new ObjectCommandProperty(ObjectCommandId.Drill, Resources.Drill, false, true));

        Add(new ObjectCommandProperty(ObjectCommandId.Disable, Resources.Disable, true, false));
        Add(new ObjectCommandProperty(ObjectCommandId.Enable, Resources.Enable, false, false));
        Add(new ObjectCommandProperty(ObjectCommandId.Activate, Resources.Activate, true, true));

        // Neither persistent command has an ObjectCommandTypes equivalent or a case in the switch
        // below, so both end with an empty object-type set.
        Add(new ObjectCommandProperty(ObjectCommandId.PersistentActivate, Resources.Activate, true, false));
        Add(new ObjectCommandProperty(ObjectCommandId.PersistentDeactivate, Resources.Activate, false, false));

        Add(new ObjectCommandProperty(ObjectCommandId.ZoneDisableInputs, Resources.Disable_Inputs, true, false));
        Add(new ObjectCommandProperty(ObjectCommandId.ZoneDisableOutputs, Resources.Disable_Outputs, true, false));
        Add(new ObjectCommandProperty(ObjectCommandId.ZoneDisableAll, Resources.Disable_All, true, false));
        Add(new ObjectCommandProperty(ObjectCommandId.ZoneEnableInputs, Resources.Enable_Inputs, false, false));
        Add(new ObjectCommandProperty(ObjectCommandId.ZoneEnableOutputs, Resources.Enable_Outputs, false, false));
        Add(new ObjectCommandProperty(ObjectCommandId.ZoneEnableAll, Resources.Enable_All, false, false));

        Add(new ObjectCommandProperty(ObjectCommandId.AddNotify, Resources.Add_Notify, false, false));
        Add(new ObjectCommandProperty(ObjectCommandId.RemoveNotify, Resources.Remove_Notify, false, false));

        Add(new ObjectCommandProperty(ObjectCommandId.DiscoverDevices, Resources.Discover_Devices, false, false));
        Add(new ObjectCommandProperty(ObjectCommandId.DiscoverObjects, Resources.Discover_Objects, false, false));
        Add(new ObjectCommandProperty(ObjectCommandId.Clear, Resources.Clear, false, false));

        foreach (var o in All)
        {
            var commandType = o.ToObjectCommandType();
            var objectTypes = new HashSet<ObjectTypeId>();

            // The set is attached before it is filled, and the property keeps this same instance,
            // so the additions below show through it.
            o.ObjectTypes = objectTypes;

            if (commandType.HasValue)
            {
                // Example: Drill maps to ObjectCommandTypes.Drill, so every type whose
                // SupportedCommands has the Drill flag set is added.
                objectTypes.AddRange(ObjectTypes.All.Where(t => t.SupportedCommands.HasFlag(commandType.Value))
                    .Select(t => t.TypeId));
            }
            else
            {
                switch (o.Id)
                {
                    case ObjectCommandId.DiscoverDevices:
                    case ObjectCommandId.Clear:
                        objectTypes.Add(ObjectTypeId.Array);
                        break;

                    case ObjectCommandId.AddNotify:
                    case ObjectCommandId.RemoveNotify:
                        objectTypes.Add(ObjectTypeId.BacnetNotificationClass);
                        break;

                    case ObjectCommandId.DiscoverObjects:
                        objectTypes.Add(ObjectTypeId.BacnetDevice);
                        break;
                }
            }
        }
    }

    public static IEnumerable<ObjectCommandProperty> All => _collection.Values;

    public static ObjectCommandProperty Get(ObjectCommandId id)
    {
        // Returns null for an id that was never registered.
        return _collection.GetValueOrDefault(id);
    }

    private static void Add(ObjectCommandProperty property)
    {
        // Dictionary.Add throws on a repeated id, so registering a command twice fails the static
        // constructor. DisplayOrder is the count after adding, so it starts at 1: Silence is 1,
        // Reset is 2 and Clear is 19.
        _collection.Add(property.Id, property);
        property.DisplayOrder = _collection.Count;
    }
}
