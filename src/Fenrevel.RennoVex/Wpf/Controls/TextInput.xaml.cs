/*
 * Modal text-entry window that returns the entered string, or null when cancelled through
 * CancelCommand. The static ShowDialog overloads build the window, block until it closes, and then
 * read InputText. Submit runs the validator and keeps the window open while it returns a non-null
 * error. Cancel clears InputText before closing. ValidationError raises PropertyChanged so the
 * view can show the message.
 */
using Fenrevel.Wpf;
using System;
using System.Windows;
using System.Windows.Input;

namespace Fenrevel.RennoVex.Wpf.Controls
{
    /// <summary>
    /// Interaction logic for TextInput.xaml
    /// </summary>
    public sealed partial class TextInput : Window, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Default validator: null or whitespace input yields an empty-string error. That error
        /// still blocks submission, because only a null result means valid.
        /// </summary>
        private static readonly Func<string, string> ValueRequired =
        value => value.IsNullOrWhiteSpace() ? string.Empty : null;

        public int MaxLength { get; }

        public string Message { get; }

        public string Caption { get; }

        private readonly Func<string, string> _validator;

        private string _validationError;
        public string ValidationError
        {
            get => _validationError;
            set => BindableBase.SetProperty(ref _validationError, value, RaisePropertyChanged, nameof(ValidationError));
        }

        public string InputText { get; set; }

        public ICommand SubmitCommand { get; }
        public ICommand CancelCommand { get; }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private TextInput(string message, string caption, string initialText, int maxLength, Func<string, string> validator)
        {
            Owner = this.GetDefaultOwner();

            Message = message;
            Caption = caption;

            // Null initial text becomes empty, so the validator and the returned value start from
            // a string.
            InputText = initialText ?? string.Empty;
            MaxLength = maxLength;
            _validator = validator;

            SubmitCommand = new DelegateCommand(Submit);
            CancelCommand = new DelegateCommand(Cancel);

            InitializeComponent();
        }

        public static string ShowDialog(string text, string caption, string initialText, int maxLength, Func<string, string> validator)
        {
            var dialog = new TextInput(text, caption, initialText, maxLength, validator);
            dialog.ShowDialog();
            return dialog.InputText;
        }

        public static string ShowDialog(string text, string caption, string initialText)
        {
            // Defaults to at most 255 characters and requires non-blank text.
            return ShowDialog(text, caption, initialText, 255, ValueRequired);
        }

        public static string ShowDialog(string text, string caption, string initialText, int maxLength)
        {
            return ShowDialog(text, caption, initialText, maxLength, ValueRequired);
        }

        private void Submit()
        {
            // Any non-null result, even an empty one, keeps the window open. A null result clears
            // the shown error and closes the window.
            ValidationError = _validator(InputText);
            if(ValidationError != null)
                return;

            Close();
        }

        private void Cancel()
        {
            // Null tells the ShowDialog caller that the input was cancelled.
            InputText = null;
            Close();
        }

        private void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
