using System.Windows;

namespace Fenrevel.Wpf.Controls
{
    public sealed class PromptButtons
    {
        private PromptButtons(MessageBoxButton buttons, MessageBoxImage image)
        {
            Buttons = buttons;
            Image = image;
        }

        internal MessageBoxButton Buttons { get; }

        internal MessageBoxImage Image { get; }

        public static PromptButtons Ok() => new PromptButtons(MessageBoxButton.OK, MessageBoxImage.Information);

        public static PromptButtons YesNo() => new PromptButtons(MessageBoxButton.YesNo, MessageBoxImage.Question);
    }

    /// <summary>
    /// A message box over the default owner: true for OK and Yes, false for No, null when cancelled.
    /// </summary>
    public static class Prompt
    {
        public static bool? Show(string message, string title) => Show(null, message, title, PromptButtons.Ok());

        public static bool? Show(string message, string title, PromptButtons buttons) => Show(null, message, title, buttons);

        public static bool? Show(Window owner, string message, string title) => Show(owner, message, title, PromptButtons.Ok());

        public static bool? Show(Window owner, string message, string title, PromptButtons buttons)
        {
            owner ??= Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive);
            var result = owner is null
                ? MessageBox.Show(message, title, buttons.Buttons, buttons.Image)
                : MessageBox.Show(owner, message, title, buttons.Buttons, buttons.Image);

            return result switch
            {
                MessageBoxResult.OK or MessageBoxResult.Yes => true,
                MessageBoxResult.No => false,
                _ => null
            };
        }
    }
}
