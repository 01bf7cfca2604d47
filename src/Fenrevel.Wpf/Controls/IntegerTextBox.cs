using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Fenrevel.Wpf.Controls
{
    /// <summary>
    /// Text box that takes digits only, typed or pasted.
    /// </summary>
    public class IntegerTextBox : TextBox
    {
        public IntegerTextBox()
        {
            DataObject.AddPastingHandler(this, OnPasting);
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            e.Handled = !IsDigits(e.Text);
            base.OnPreviewTextInput(e);
        }

        private static void OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            if (!(e.DataObject.GetData(typeof(string)) is string text && IsDigits(text)))
            {
                e.CancelCommand();
            }
        }

        private static bool IsDigits(string text) => text.All(char.IsDigit);
    }
}
