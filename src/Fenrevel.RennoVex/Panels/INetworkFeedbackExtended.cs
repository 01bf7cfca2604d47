/*
 * Extends INetworkFeedback with a parameterless Cancel method that callers can invoke.
 */
using Fenrevel.Panels.Common;

namespace Fenrevel.RennoVex.Panels
{
    public interface INetworkFeedbackExtended : INetworkFeedback
    {
        void Cancel();
    }
}
