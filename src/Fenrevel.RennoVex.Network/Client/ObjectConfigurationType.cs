/*
 * Carries one settable URI, object type and name that seeds a managed demo object.
 */
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.RennoVex.Network.Client
{
    internal sealed class ObjectConfigurationType
    {
        public string Uri { get; set; }

        public ObjectTypeId ObjectType { get; set; }

        public string ObjectName { get; set; }
    }
}
