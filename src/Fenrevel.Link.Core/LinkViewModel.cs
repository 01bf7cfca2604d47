/*
 * Represents the Link device node with a fixed Id of 1 and a DataType of Link, plus the register,
 * license and update commands and the hostname shown for it.
 */
using Fenrevel.Wpf.ViewModels;
using System;
using System.Windows.Input;

namespace Fenrevel.Link.Core
{
    public class LinkViewModel : DeviceViewModel
    {
        private string _hostname;

        public LinkViewModel(string name, DeviceViewModel parent, ICommand register,
            ICommand view, ICommand update) : base(name, parent)
        {
            RegisterCommand = register;
            ViewLicenseCommand = view;
            CheckForUpdateCommand = update;
        }

        /// <summary>
        /// Taken from this assembly's version, so it is the same for every instance.
        /// </summary>
        public static string Version => typeof(LinkViewModel).Assembly.GetName().Version.ToString();

        public ICommand RegisterCommand { get; }

        public ICommand ViewLicenseCommand { get; }

        public ICommand CheckForUpdateCommand { get; }

        public string Hostname
        {
            get => _hostname;
            set => SetProperty(ref _hostname, value);
        }

        public override string Id => 1.ToStringInvariant();

        public override string DataType => "Link";

        /// <summary>
        /// A blank or whitespace name falls back to DataType, so an unnamed node shows as Link.
        /// </summary>
        public override string DisplayName => Name.Value.IsNullOrWhiteSpace() ? DataType : (string)Name;
    }
}
