using Fenrevel.Panels.Configuration;

namespace Fenrevel.Link.Core
{
    /// <summary>
    /// Dialog service
    /// </summary>
    public interface IDialogService
    {
        /// <summary>
        /// Configures the link.
        /// </summary>
        bool ConfigureLink();

        /// <summary>
        /// Prompts the cancellation.
        /// </summary>
        void PromptCancellation();
    }
}
