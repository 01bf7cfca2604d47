using System.ComponentModel;
using System.Windows;
using Microsoft.Xaml.Behaviors;

namespace Fenrevel.Wpf.Behaviors
{
    /// <summary>
    /// Keeps a window open until its code sets AllowClose.
    /// </summary>
    public sealed class CancelClosing : Behavior<Window>
    {
        public bool AllowClose { get; set; }

        protected override void OnAttached() => AssociatedObject.Closing += OnClosing;

        protected override void OnDetaching() => AssociatedObject.Closing -= OnClosing;

        private void OnClosing(object sender, CancelEventArgs e) => e.Cancel = !AllowClose;
    }
}
