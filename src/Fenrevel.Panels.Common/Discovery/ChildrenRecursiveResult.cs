/*
 * Result types for a recursive child listing: a status plus a flat list of entries, each carrying
 * a Uri, an object type and a name.
 */
using System.Collections.Generic;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.Panels.Common.Discovery
{
    public class ChildrenRecursiveResultEntry
    {
        public string Uri { get; set; }
        public ObjectTypeId Type { get; set; }
        public string Name { get; set; }
    }

    public class ChildrenRecursiveResult
    {
        public DiscoveryResultStatus Result { get; set; }
        
        public List<ChildrenRecursiveResultEntry> Children { get; private set; } = new List<ChildrenRecursiveResultEntry>();
    }
}
