// 005, 006, 013, 017 and 021 import Fenrevel.Core.Extensions; the extension methods they call live in
// System.Extensions, so this only gives the namespace a type.
namespace Fenrevel.Core.Extensions
{
    internal static class NamespaceHolder
    {
    }
}
