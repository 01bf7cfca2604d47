/*
 * Read-write address, object type and name that every implementer of this interface exposes.
 */
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.Panels.Common.Discovery;

public interface IStandardInformation
{
    string Address { get; set; }
    ObjectTypeId Type { get; set; }
    string Name { get; set; }
}
