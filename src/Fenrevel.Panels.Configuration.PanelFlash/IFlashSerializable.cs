/*
 * Contract for types that initialize themselves and can both write themselves to and read
 * themselves from a Stream.
 */
using System.IO;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    public interface IFlashSerializable
    {
        void Init ();
        void Serialize (Stream stream);
        void Deserialize (Stream stream);
    }
}
