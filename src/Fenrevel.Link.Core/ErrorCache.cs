using System.Collections;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Fenrevel.Link.Core;

/// <summary>
/// Cached device errors.
/// </summary>
public sealed class ErrorCache : ObservableCollection<DeviceStatus>, ICollection<DeviceStatus>, IEnumerable<DeviceStatus>, IEnumerable
{
  /// <summary>
  /// Keys are "address key"; the dictionary is the real store, so the base collection stays empty
  /// and change events are raised by hand.
  /// </summary>
  private readonly IAppMessaging _messaging;
  private readonly Func<string, DeviceViewModel> _getDevice;
  private readonly Dictionary<string, DeviceStatus> _errors = new();

  /// <summary>
  /// Ctor.
  /// </summary>
  /// <param name="messaging">App messaging.</param>
  /// <param name="getDevice">Get a link device view model.</param>
  public ErrorCache(IAppMessaging messaging, Func<string, DeviceViewModel> getDevice)
  {
    _messaging = messaging;
    _messaging = messaging;
    _getDevice = getDevice;
  }

  bool ICollection<DeviceStatus>.IsReadOnly => false;

  /// <summary>
  /// Membership is by address and key, not by reference, so a fresh status with the same pair
  /// counts as contained.
  /// </summary>
  bool ICollection<DeviceStatus>.Contains(DeviceStatus item) => item is not null && _errors.ContainsKey(CreateKey(item));

  void ICollection<DeviceStatus>.CopyTo(DeviceStatus[] array, int arrayIndex) => _errors.Values.CopyTo(array, arrayIndex);

  void ICollection<DeviceStatus>.Clear()
  {
    _errors.Clear();
    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
    SendErrorUpdate();
  }

  /// <summary>
  /// Adds a device error.
  /// </summary>
  /// <param name="item">The device error.</param>
  public new void Add(DeviceStatus item)
  {
    // Trouble entries go to the cache; non-trouble entries carry information and are routed to
    // UpdateInformation instead.
    if (item is not null && item.IsTrouble)
    {
      var key = CreateKey(item);
      // A trouble with an empty message clears the cached entry; the cached instance, not the
      // incoming one, is removed so the device's list finds it.
      if (_errors.TryGetValue(key, out var value) && item.IsRemoved) // If existing value, remove
      {
        Remove(value);
      }
      else if (!_errors.ContainsKey(key) && !item.IsRemoved) // If it not in the dictionary, add it
      {
        // Errors for addresses with no known device are not cached, so they never appear in the
        // cache or raise events.
        var device = _getDevice(item.Address);
        if (device is not null)
        {
          _errors.Add(key, item);
          device.Errors.Add(item);
          OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
        }
      }
    }
    else
    {
      UpdateInformation(item);
    }
  }

  /// <summary>
  /// Removes a device error.
  /// </summary>
  /// <param name="item">The device error.</param>
  /// <returns>True if removed successfully.</returns>
  public new bool Remove(DeviceStatus item)
  {
    if (item is not null)
    {
      var key = CreateKey(item);
      if (_errors.ContainsKey(key))
      {
        _errors.Remove(key);
        _getDevice(item.Address)?.Errors.Remove(item);
        OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Removes all error which match the device id.
  /// </summary>
  /// <param name="device">A device.</param>
  public void Remove(DeviceViewModel device)
  {
    _errors.Keys
      .Where(k => k.StartsWith(device.Id, StringComparison.OrdinalIgnoreCase))
      .ToList()
      .ForEach(key => Remove(_errors[key]));
    SendErrorUpdate();
  }

  /// <summary>
  /// Merges the updated list of device errors.
  /// </summary>
  /// <param name="errors">Device errors.</param>
  public void Merge(IEnumerable<DeviceStatus> errors)
  {
    // Cached entries missing from the new list are removed first, then the list is added, so the
    // cache ends up matching it; one update message is sent per merge.
    var errorKeys = errors.Select(CreateKey).ToHashSet();
    _errors.Keys
      .Where(e => !errorKeys.Contains(e))
      .ToHashSet()
      .ForEach(e => Remove(_errors[e]));

    errors.ForEach(Add);
    SendErrorUpdate();
  }

  /// <summary>
  /// Gets an enumerator over the cached device errors.
  /// </summary>
  /// <returns>The enumerator.</returns>
  public new IEnumerator<DeviceStatus> GetEnumerator() => _errors.Values.GetEnumerator();

  IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

  private void UpdateInformation(DeviceStatus item)
  {
    // A non-trouble status sets the device hostname from its message, with an empty message
    // clearing it; devices that are unknown or not a LinkViewModel are skipped.
    if (item.IsTrouble is false && _getDevice.Invoke(item.Address) is LinkViewModel link)
    {
      link.Hostname = item.Message.IsNullOrEmpty() ? null : item.Message;
    }
  }

  /// <summary>
  /// Reports only whether any errors are cached, not their count.
  /// </summary>
  private void SendErrorUpdate() => _messaging.DeviceErrorUpdated(_errors.Count > 0);

  private static string CreateKey(DeviceStatus error) => error.Address + " " + error.Key;
}
