// Fenrevel.Panels.Common, Fenrevel.RennoVex, Fenrevel.FenrevelServer, Fenrevel.Panels.Configuration.PanelFlash and Fenrevel.RennoVex.Network import Fenrevel.Core.Extensions; the extension methods they call live in
// System.Extensions, so this only gives the namespace a type.
namespace Fenrevel.Core.Extensions
{
    internal static class NamespaceHolder
    {
    }
}
