/*
 * Holds the flash records of one panel, grouped by the full name of each record's runtime type so
 * that a typed lookup is a single dictionary read, and exposes them as one flat collection. The
 * constructor loads every record first. Only then does it derive Model, IsGen2 and AllowedUsers
 * from the SoftwareAndVersion, NetworkDefinition, SystemOptions, UserProfiles and
 * UserBuildingAccess records, so later Add or Remove calls do not change them. Blob carries raw
 * bytes that the file reader attaches to a panel and the file writer emits after it.
 */
#region using

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Fenrevel.Panels.Configuration.PanelFlash;

#endregion

namespace Fenrevel.Panels.Configuration;

public sealed class PanelConfiguration : ICollection<IFlashRecord>
{
    /// <summary>
    /// The key is the record's runtime type full name, and each list keeps records of that type in
    /// insertion order. Remove can leave an empty list under a key.
    /// </summary>
    private readonly Dictionary<string, List<IFlashRecord>> _structures = new();

    public PanelConfiguration(IEnumerable<IFlashRecord> structures)
    {
        AddRange(structures);

        // Without a SoftwareAndVersion record, Model and AllowedUsers stay null and IsGen2 stays
        // false.
        var swVersion = GetStruct<SoftwareAndVersion>();
        if (swVersion is not null)
        {
            Model = PanelModels.Get(swVersion.ApplicationName);
            IsGen2 = Model.IsGen2();
            AllowedUsers = GetAllowedUsers();
        }
    }

    public bool IsGen2 { get; }

    public PanelModel Model { get; }
    public bool IsReadOnly => false;
    public byte[] Blob { get; set; }
    public int Count => Structures.ToList().Count;
    public ICollection<UserProfile> AllowedUsers { get; }

    public IEnumerable<IFlashRecord> Structures =>
        _structures.SelectMany(kv => kv.Value);

    public T GetStruct<T>() where T : class, IFlashRecord
    {
        return GetStructList<T>().FirstOrDefault();
    }

    public IEnumerable<T> GetStructList<T>() where T : class, IFlashRecord
    {
        // This matches the exact type name, so a record stored under a derived type is not found
        // when asked for by its base type.
        var dictValue = _structures.GetValueOrDefault(typeof(T).FullName);
        return dictValue?.Cast<T>() ?? Enumerable.Empty<T>();
    }

    public void Clear()
    {
        _structures.Clear();
    }

    public bool Contains(IFlashRecord item)
    {
        var key = GetKey(item);
        return _structures.GetValueOrDefault(key)?.Contains(item) == true;
    }

    public bool Remove(IFlashRecord item)
    {
        var key = GetKey(item);
        return _structures.GetValueOrDefault(key)?.Remove(item) == true;
    }

    public void Add(IFlashRecord item)
    {
        var key = GetKey(item);
        if (_structures.TryGetValue(key, out var list))
        {
            list.Add(item);
        }
        else
        {
            _structures.Add(key, new List<IFlashRecord> { item });
        }
    }

    public void CopyTo(IFlashRecord[] array, int arrayIndex)
    {
        if (array == null)
        {
            throw new ArgumentNullException(nameof(array));
        }

        if (arrayIndex < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(arrayIndex));
        }

        foreach (var flashRecord in this)
        {
            array[arrayIndex++] = flashRecord;
        }
    }

    private void AddRange(IEnumerable<IFlashRecord> structures)
    {
        structures.ForEach(Add);
    }

    #region Network and access control methods

    /// <summary>
    /// Returns every profile when there is no network or no panel id. Returns an empty list when
    /// the panel id lies past the network's panel table. Otherwise it returns only the profiles
    /// whose building bitmap includes this panel's building. Panel id and building assignment are
    /// one-based: panel id 3 reads network.Panels[2], and an assignment of 5 is tested as
    /// zero-based building 4. An assignment of 0 becomes -1 and matches nobody.
    /// </summary>
    private ICollection<UserProfile> GetAllowedUsers()
    {
        var network = GetStruct<NetworkDefinition>();
        var userProfileDefinitions = GetStruct<UserProfiles>()?.Profiles ?? Array.Empty<UserProfile>();
        if (network is null)
        {
            return userProfileDefinitions;
        }

        var panelId = GetStruct<SystemOptions>()?.PanelId ?? 0;
        if (panelId == 0)
        {
            return userProfileDefinitions;
        }

        var allowedUsers = new List<UserProfile>();
        if (network.Panels is null || panelId > network.Panels.Count())
        {
            return allowedUsers;
        }

        var buildingId = network.Panels[panelId - 1].BuildingAssignment;
        for (var curUserId = 0; curUserId < userProfileDefinitions.Length; ++curUserId)
        {
            if (UserIsAssignedToBuilding(buildingId - 1, curUserId + 1))
            {
                allowedUsers.Add(userProfileDefinitions[curUserId]);
            }
        }

        return allowedUsers;
    }

    /// <summary>
    /// buildingId is zero-based and userId is one-based. Building n is bit n % 8 of byte n / 8 in
    /// the user's map, lowest bit first, so building 10 tests byte 1 against mask 4. A user or
    /// building out of range counts as not assigned.
    /// </summary>
    private bool UserIsAssignedToBuilding(int buildingId, int userId)
    {
        var userIndex = userId - 1;
        var userMaps = GetStruct<UserBuildingAccess>()?.BuildingMaps;
        if (buildingId < 0 || userMaps is null || userIndex < 0 || userIndex >= userMaps.Count())
        {
            return false;
        }

        var buildingMaps = userMaps[userIndex].BuildingAssignments;
        if (buildingMaps is null || buildingId / 8 >= buildingMaps.Count())
        {
            return false;
        }

        return (buildingMaps[buildingId / 8] & 1 << (buildingId % 8)) != 0;
    }

    #endregion

    #region Internal methods

    private static string GetKey(IFlashRecord item)
    {
        return item.GetType().FullName;
    }

    #endregion

    #region ICollection implementation

    public IEnumerator<IFlashRecord> GetEnumerator()
    {
        return _structures.SelectMany(kv => kv.Value).GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    #endregion
}
