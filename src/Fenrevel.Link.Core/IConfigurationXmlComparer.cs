/*
 * Contract with one check that reports whether configuration XML contents match.
 */
namespace Fenrevel.Link.Core
{
    public interface IConfigurationXmlComparer
    {
        bool ContentsEqual();
    }
}
