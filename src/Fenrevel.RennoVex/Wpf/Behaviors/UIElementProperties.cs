/*
 * Defines an attached boolean property that moves keyboard focus to the element it is set on
 * whenever its value becomes false.
 */
using System.Windows;
using System.Windows.Controls;

namespace Fenrevel.RennoVex.Wpf.Behaviors
{
    public static class UIElementProperties
    {
        /// <summary>
        /// Defaults to true. The handler is the coerce callback, so it runs on every coercion of
        /// the value, not only when it changes.
        /// </summary>
        public static readonly DependencyProperty FocusOnPropertyFalseProperty = DependencyProperty.RegisterAttached
            ("FocusOnPropertyFalse", typeof(bool), typeof(UIElementProperties),
                    new FrameworkPropertyMetadata(true, null, OnFocusOnPropertyFalse));

        public static void SetFocusOnPropertyFalse(this DependencyObject element, bool value)
        {
            element.SetValue(FocusOnPropertyFalseProperty, value);
        }

        public static bool GetFocusOnPropertyFalse(this DependencyObject element)
        {
            return (bool)element.GetValue(FocusOnPropertyFalseProperty);
        }

        private static object OnFocusOnPropertyFalse(DependencyObject d, object basevalue)
        {
            // Focuses only UIElements and only for false. The value is returned unchanged, so
            // coercion never alters it.
            if(d is UIElement uiElement && basevalue is bool checkValue && checkValue == false)
                uiElement.Focus();
            return basevalue;
        }


    }
}
