using System.Xml;

namespace Fenrevel.Panels.Common
{
    /// <summary>
    /// An interface for objects the panels library uses to log to.
    /// </summary>
    public interface ILogging
    {
        /// <summary>
        /// direction is a free text label for the traffic direction.
        /// </summary>
        void LogNetwork(string direction, XmlDocument data);
        void Error(string message);
        /// <summary>
        /// Logs only when condition is true.
        /// </summary>
        void ErrorIf(bool condition, string message);
    }
}
