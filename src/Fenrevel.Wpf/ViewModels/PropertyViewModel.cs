using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Fenrevel.Wpf.ViewModels
{
    public interface IPropertyViewModelValidator
    {
        IReadOnlyCollection<string> ValidationErrors { get; }

        bool Validate();
    }

    public interface IPropertyViewModel : IPropertyViewModelValidator
    {
        bool HasChanges { get; }

        void Commit();
    }

    public interface INamedValueViewModel
    {
        string Name { get; }

        object Value { get; }
    }

    /// <summary>
    /// An editable value: Value is what the user edits, CurrentValue what was last committed.
    /// Validate sanitizes the value, then collects the errors that GetAllValidationErrors adds.
    /// </summary>
    public abstract class PropertyViewModel<T> : BindableBase, IPropertyViewModel, INotifyDataErrorInfo
    {
        private readonly Action _valueChanged;
        private readonly List<string> _validationErrors = new List<string>();
        private T _value;

        protected PropertyViewModel(T value)
            : this(value, null)
        {
        }

        protected PropertyViewModel(T value, Action valueChanged)
        {
            SetValue(value);
            CurrentValue = Value;
            _valueChanged = valueChanged;
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public T Value
        {
            get => _value;
            set
            {
                var previous = _value;
                SetValue(value);
                if (!EqualityComparer<T>.Default.Equals(previous, _value))
                {
                    RaisePropertyChanged(nameof(HasChanges));
                    _valueChanged?.Invoke();
                }
            }
        }

        public T CurrentValue { get; private set; }

        public bool HasChanges => !EqualityComparer<T>.Default.Equals(Value, CurrentValue);

        public IReadOnlyCollection<string> ValidationErrors => _validationErrors;

        public bool HasErrors => _validationErrors.Count > 0;

        public static implicit operator T(PropertyViewModel<T> source) => source == null ? default : source.Value;

        public bool Validate()
        {
            Sanitize();
            _validationErrors.Clear();
            GetAllValidationErrors();
            OnErrorsChanged();
            return _validationErrors.Count == 0;
        }

        public void ResetValidation()
        {
            _validationErrors.Clear();
            OnErrorsChanged();
        }

        public void Commit()
        {
            CurrentValue = Value;
            RaisePropertyChanged(nameof(CurrentValue));
            RaisePropertyChanged(nameof(HasChanges));
        }

        public IEnumerable GetErrors(string propertyName) => propertyName is null or nameof(Value) ? _validationErrors : Enumerable.Empty<string>();

        public override string ToString() => Value?.ToString();

        protected virtual void SetValue(T value) => SetProperty(ref _value, value, nameof(Value));

        protected virtual void Sanitize()
        {
        }

        protected virtual void GetAllValidationErrors()
        {
        }

        protected void AddValidationError(Func<bool> condition, string error)
        {
            if (condition())
            {
                _validationErrors.Add(error);
            }
        }

        private void OnErrorsChanged()
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(nameof(Value)));
            RaisePropertyChanged(nameof(ValidationErrors));
            RaisePropertyChanged(nameof(HasErrors));
        }
    }

    public static class PropertyViewModelExtensions
    {
        /// <summary>
        /// Validates every property; only when all are valid are they committed and null returned,
        /// otherwise the errors are returned and nothing is committed.
        /// </summary>
        public static IReadOnlyCollection<string> CommitIfAllValid(this IEnumerable<IPropertyViewModel> properties)
        {
            var list = properties.ToList();
            var errors = list.Where(p => !p.Validate()).SelectMany(p => p.ValidationErrors).ToList();
            if (errors.Count > 0)
            {
                return errors;
            }

            list.ForEach(p => p.Commit());
            return null;
        }
    }
}
