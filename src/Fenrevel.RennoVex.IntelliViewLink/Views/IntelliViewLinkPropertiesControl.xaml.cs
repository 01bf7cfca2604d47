/*
 * Code-behind for the link properties control, plus a TextBox behavior that validates the link
 * view model's password when Enter is pressed or keyboard focus leaves the box.
 */
using Microsoft.Xaml.Behaviors;
using Fenrevel.RennoVex.IntelliViewLink.ViewModels;
using Fenrevel.Wpf.ViewModels;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Fenrevel.RennoVex.IntelliViewLink.Views
{
    sealed partial class IntelliViewLinkPropertiesControl : UserControl
    {
        public IntelliViewLinkPropertiesControl()
        {
            InitializeComponent();
        }
    }

    sealed class ValidateOnEnterOrLostFocus : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            AssociatedObject.KeyDown += OnTextBoxKeyDown;
            AssociatedObject.LostKeyboardFocus += OnTextBoxLostKeyboardFocus;
        }

        /// <summary>
        /// Both handlers are static, so unhooking them here is all the cleanup the behavior needs.
        /// </summary>
        protected override void OnDetaching()
        {
            AssociatedObject.KeyDown -= OnTextBoxKeyDown;
            AssociatedObject.LostKeyboardFocus -= OnTextBoxLostKeyboardFocus;
        }

        static void OnTextBoxKeyDown(object sender, KeyEventArgs e)
        {
            // Enter clears focus only when validation passes, so an invalid password keeps the
            // caret in the box.
            if (e.Key == Key.Enter)
            {
                var linkVM = ((FrameworkElement)sender).DataContext as IntelliViewLinkViewModel;

                if (linkVM != null && linkVM.Password.Validate())
                    Keyboard.ClearFocus();
            }
        }

        static void OnTextBoxLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // On focus loss, validation runs only while IsPasswordEditing is set. In both
            // handlers, a DataContext that isn't an IntelliViewLinkViewModel is ignored.
            var linkVM = ((FrameworkElement)sender).DataContext as IntelliViewLinkViewModel;

            if (linkVM != null && linkVM.IsPasswordEditing)
                linkVM.Password.Validate();
        }
    }
}
