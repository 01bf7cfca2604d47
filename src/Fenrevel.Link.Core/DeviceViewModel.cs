/*
 * Forms a node in a bindable device tree: each node knows its parent, holds child nodes in
 * Devices, and carries a name, commands, status errors and validation messages. Derived types
 * override Id, DataType, DisplayName, Save, Validate and Prompt. Validate clears the messages,
 * then the AddValidationErrors methods append ones prefixed with DisplayName, so IsValid reflects
 * only what was added since the last clear. Delete removes the node from its parent, asking first
 * only for a panel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Collections.ObjectModel;
using Fenrevel.Wpf;
using Fenrevel.Wpf.ViewModels;
using Fenrevel.RennoVex.Wpf.Properties.ViewModels;
using Fenrevel.RennoVex.Wpf.ViewModels;

namespace Fenrevel.Link.Core
{
    /// <summary>
    /// Represents an abstract device view model.
    /// </summary>
    public class DeviceViewModel : BindableBase, IPropertiesHost, IValidatable
    {
        private bool _isSelected;
        private bool _isExpanded;

        public DeviceViewModel(string name, DeviceViewModel parent)
        {
            Parent = parent;
            // A rename raises a change for DisplayName, since derived DisplayName values can be
            // built from the name.
            Name = new NameViewModel(name, () => RaisePropertyChanged(nameof(DisplayName)));
            DeleteCommand = new DelegateCommand(Delete);
        }

        /// <summary>
        /// Gets the parent device.
        /// </summary>
        public DeviceViewModel Parent { get; }

        /// <summary>
        /// Gets the device identifier.
        /// </summary>
        public virtual string Id { get; }

        /// <summary>
        /// Gets the device data type.
        /// </summary>
        public virtual string DataType { get; }

        public virtual string DisplayName { get; }

        public NameViewModel Name { get; }

        public ICollection<string> ValidationErrors { get; } = new List<string>();

        public ICollection<DeviceCommand> Commands { get; } = new List<DeviceCommand>();

        public ICommand DeleteCommand { get; }

        public ObservableCollection<DeviceStatus> Errors { get; } = new ObservableCollection<DeviceStatus>();

        public ObservableCollection<DeviceViewModel> Devices { get; } = new ObservableCollection<DeviceViewModel>();

        public bool IsValid
        {
            get => ValidationErrors.Count == 0;
        }

        public bool IsPanel
        {
            // The comparison ignores case, so "PANEL" and "panel" both count; this decides whether
            // Delete calls Prompt first.
            get => DataType.Equals("Panel", StringComparison.OrdinalIgnoreCase);
        }
        
        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set => SetProperty(ref _isExpanded, value);
        }

        public virtual void Save() { }

        public virtual void Validate() => ValidationErrors.Clear();

        public virtual bool Prompt() => true;

        /// <summary>
        /// Messages are added only when condition is non-null and returns true; a null condition
        /// adds nothing. Each becomes "DisplayName: message", so a device shown as Door 1 with the
        /// error Required adds "Door 1: Required".
        /// </summary>
        public void AddValidationErrors(Func<bool> condition, IPropertyViewModelValidator validatable)
        {
            if (condition?.Invoke() == true)
            {
                validatable.ValidationErrors.ForEach(e => ValidationErrors.Add(FormatValidationError(e)));
            }
        }

        public void AddValidationErrors(Func<bool> condition, IEnumerable<string> errors)
        {
            if (condition?.Invoke() == true)
            {
                errors.ForEach(e => ValidationErrors.Add(FormatValidationError(e)));
            }
        }

        private string FormatValidationError(string message) => DisplayName + ": " + message;

        /// <summary>
        /// A node without a Parent is left where it is; a panel is removed only when Prompt returns
        /// true, and the base Prompt always does.
        /// </summary>
        private void Delete()
        {
            var doDelete = true;

            if (IsPanel)
                doDelete = Prompt();

            if (doDelete)
                Parent?.Devices.Remove(this);
        }
    }
}
