using Fenrevel.Link.Core.ViewModels;
using Fenrevel.Link.Core.Xml;
using Fenrevel.RennoVex.Core.Diagnostics;
using Fenrevel.RennoVex.Panels;
using Fenrevel.RennoVex.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace Fenrevel.Link.Core
{
    /// <summary>
    /// A model that represents a collection of devices, indexed by device identifier, that raises events
    /// when the model is updated.
    /// </summary>
    public sealed class DeviceViewModelCache : ICollection<DeviceViewModel>
    {
        private readonly List<DeviceViewModel> _root = new List<DeviceViewModel>();
        private readonly Dictionary<string, DeviceViewModel> _devices = new Dictionary<string, DeviceViewModel>();
        private readonly DeviceViewModelFactory _factory;
        private readonly IDiagnostics _diagnostics;
        /// <summary>
        /// While true, collection change events from bulk updates are ignored, so devices are not
        /// indexed twice.
        /// </summary>
        private bool _isUpdating;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceViewModelCache"/>, using the specified view model factory.
        /// </summary>
        /// <param name="factory">The <see cref="DeviceViewModelFactory"/> to use to create view models.</param>
        public DeviceViewModelCache(DeviceViewModelFactory factory, IDiagnostics diagnostics)
        {
            _diagnostics = diagnostics;
            _factory = factory;
        }

        /// <summary>
        /// Occurs after one or more devices have been added to the cache.
        /// </summary>
        public event EventHandler<IEnumerable<DeviceViewModel>> Added;

        /// <summary>
        /// Occurs after one or more devices have been removed from the cache.
        /// </summary>
        public event EventHandler<IEnumerable<DeviceViewModel>> Removed;

        int ICollection<DeviceViewModel>.Count => _devices.Count;

        bool ICollection<DeviceViewModel>.IsReadOnly => false;

        /// <summary>
        /// Gets the root-level <see cref="DeviceViewModel"/> devices.
        /// </summary>
        public IEnumerable<DeviceViewModel> RootDevices => _root;

        /// <summary>
        /// Gets the <see cref="DeviceViewModel"/> device that has the specified device identifier, or null
        /// if no such device exists.
        /// </summary>
        /// <param name="id">The device identifier.</param>
        /// <returns>A <see cref="DeviceViewModel"/>, or null.</returns>
        public DeviceViewModel Get(string id) => _devices.GetValueOrDefault(id);

        /// <summary>
        /// Updates the description of the panel identified in the specified message.
        /// </summary>
        /// <param name="descriptionUpdate">A <see cref="DescriptionUpdateResponse"/> from an update message.</param>
        public bool Update(DescriptionUpdateResponse descriptionUpdate)
        {
            // Only panels are updated; unknown addresses or devices of other kinds return false.
            if (Get(descriptionUpdate.Address) is PanelViewModel model)
            {
                model.Name.Value = descriptionUpdate.Description;
                model.Save();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Updates the cache using the specified panel device model.
        /// </summary>
        /// <param name="panelData">The device data.</param>
        public void Update(IEnumerable<PanelConfigurationWrapper> panelData)
        {
            // Panels are placed under the first root device; with no root, the first panel becomes
            // the root and is not added to its own Devices.
            var added = new List<DeviceViewModel>();

            _isUpdating = true;

            foreach (var model in panelData)
            {
                // Panels created here become children of the first root, or roots themselves when
                // no root exists yet.
                var device = DeviceViewModelFactory.Create(model, _root.FirstOrDefault(), _diagnostics);

                // AddOrReplace means a panel with an existing id replaces the indexed entry
                // instead of failing.
                AddInternal(device);
                added.Add(device);

                //remove existing child with the same serial number as the new panel
                foreach (var child in _root.FirstOrDefault().Devices.ToList())
                {
                    // An old child with the same serial number is removed so the new panel takes
                    // its place rather than appearing twice.
                    if (model.SerialNumber == child.Id)
                    {
                        _root.FirstOrDefault().Devices.Remove(child);
                    }
                }

                if (_root.FirstOrDefault() != device)
                {
                    _root.FirstOrDefault()?.Devices.Add(device);
                }
            }

            // Handlers attach only after the update so the changes above do not trigger them.
            _isUpdating = false;

            added.ForEach(Attach);

            OnAdded(added);
        }

        /// <summary>
        /// Updates the cache using the specified device models.
        /// </summary>
        /// <param name="devices">The <see cref="Device"/> models.</param>
        public void Update(IEnumerable<Device> devices)
        {
            var added = new List<DeviceViewModel>();

            _isUpdating = true;

            foreach (var model in devices)
            {
                // Panels get no parent and become roots; other devices are placed under the first
                // root.
                var device = _factory.Create(model,
                    model.Type == DeviceType.Panel ? null : _root.FirstOrDefault(), _diagnostics);

                // Devices whose id is already indexed are skipped, so repeating an update adds
                // nothing.
                if (Get(device.Id) == null)
                {
                    AddInternal(device);
                    added.Add(device);

                    // When no root exists, a panel created here is only registered as a root and
                    // is not added to any Devices collection.
                    if (device is PanelViewModel && _root.FirstOrDefault() != device)
                    {
                        _root.FirstOrDefault()?.Devices.Add(device);
                    }
                }
            }

            _isUpdating = false;

            added.ForEach(Attach);

            OnAdded(added);
        }

        private void AddInternal(DeviceViewModel device)
        {
            // The dictionary is keyed by id; a later device with the same id overwrites the
            // earlier one.
            _devices.AddOrReplace(device.Id, device);

            // Only parentless devices are counted as roots.
            if (device.Parent == null)
            {
                _root.Add(device);
            }
        }

        private void Attach(DeviceViewModel device)
        {
            device.Devices.CollectionChanged += OnDevicesCollectionChanged;
        }

        private void OnDevicesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (_isUpdating)
            {
                return;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // A device added with children indexes the whole subtree, not just the top
                    // node.
                    var added = e.NewItems.Cast<DeviceViewModel>()
                        .SelectMany(device => device.Flatten(d => d.Devices)).ToList();

                    added.Where(d => d != null).ForEach(AddInternal);
                    added.Where(d => d != null).ForEach(Attach);

                    OnAdded(added);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    // Removing a node unregisters its descendants too; root membership in _root is
                    // not changed.
                    RemoveInternal(e.OldItems.Cast<DeviceViewModel>()
                        .SelectMany(device => device.Flatten(d => d.Devices)).ToList());
                    break;
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Reset:
                    // Replace and Reset are not supported, since the removed items are not known
                    // in a form that could be unregistered.
                    throw new InvalidOperationException();
            }
        }

        private void RemoveInternal(IReadOnlyCollection<DeviceViewModel> devices)
        {
            // Handlers are detached before the entries are removed; a null entry here throws.
            devices.ForEach(d => d.Devices.CollectionChanged -= OnDevicesCollectionChanged);
            devices.Where(device => device != null).ForEach(device => _devices.Remove(device.Id));

            Removed?.Invoke(this, devices);
        }

        private void OnAdded(IReadOnlyCollection<DeviceViewModel> devices)
        {
            // Empty batches raise no Added event.
            if (devices.Count > 0)
            {
                Added?.Invoke(this, devices);
            }
        }

        void ICollection<DeviceViewModel>.Add(DeviceViewModel item)
        {
            if (item is not null)
            {
                AddInternal(item);
                Attach(item);

                OnAdded(item.ToEnumerable().ToList());
            }
        }

        bool ICollection<DeviceViewModel>.Remove(DeviceViewModel item)
        {
            // Returns whether the item was a root, not whether it was removed; the item remains in
            // _root.
            var isRoot = _root.Contains(item);

            RemoveInternal(item.Flatten(d => d.Devices).ToList());

            return isRoot;
        }

        void ICollection<DeviceViewModel>.Clear()
        {
            // Clears the index and roots without detaching handlers or raising Removed.
            _devices.Clear();
            _root.Clear();
        }

        bool ICollection<DeviceViewModel>.Contains(DeviceViewModel item)
        {
            return item is not null && _devices.ContainsKey(item.Id);
        }

        void ICollection<DeviceViewModel>.CopyTo(DeviceViewModel[] array, int arrayIndex)
        {
            // Copies every indexed device, not only roots, in dictionary order.
            _devices.Values.CopyTo(array, arrayIndex);
        }

        public IEnumerator<DeviceViewModel> GetEnumerator()
        {
            return _devices.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
