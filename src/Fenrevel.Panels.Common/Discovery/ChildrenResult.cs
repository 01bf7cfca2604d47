/*
 * Result types for a child listing: a status plus entries carrying an Address, an object type and
 * a name, each entry implementing IStandardInformation.
 */
using System.Collections.Generic;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.Panels.Common.Discovery
{
    public class ChildrenResultEntry : IStandardInformation
    {
        public string Address { get; set; }
        public ObjectTypeId Type { get; set; }
        public string Name { get; set; }
    }


    public class ChildrenResult
    {
        public DiscoveryResultStatus Result { get; set; }

        public List<ChildrenResultEntry> Children { get; private set; } = new List<ChildrenResultEntry>();
    }
}
