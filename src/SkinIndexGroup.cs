using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// One of these exists per character.  It corrects the skin index mismatch problem by enumerating
/// the skins on a character, producing an array of <see cref="SkinIndexItem"/> covering every
/// skin.  Each index item has a key assigned to it, which is the key to the skin itself.
/// </summary>
[Serializable]
public struct SkinIndexItem
{
    [SerializeField]
    private short _index;

    [SerializeField]
    private string _skinKey;

    public SkinIndexItem(string skinKey, short index)
    {
        _skinKey = skinKey;
        _index = index;
    }

    public short Index { get { return _index; } }

    public string SkinKey { get { return _skinKey; } }
}

[Serializable]
public class SkinIndexGroup
{
    [SerializeField]
    private SkinIndexItem[] _items;

    [SerializeField]
    private string _characterKey;

    /// <summary>
    /// Unity does not serialize these dictionaries, so after load they are null until RebuildItems
    /// runs; KeyToIndex and IndexTokey throw before then.
    /// </summary>
    [SerializeField]
    private Dictionary<string, short> keyToIndexDict;

    [SerializeField]
    private Dictionary<short, string> indexToKeyDict;

    public SkinIndexGroup(string characterKey)
    {
        _characterKey = characterKey;
    }

    public string CharacterKey { get { return _characterKey; } }

    public void SetSkinIndexItems(SkinIndexItem[] items)
    {
        _items = items;
    }

    /// <summary>
    /// If you pass in a valid key that is in the table, it will give you the index of the skin.
    /// If you pass a bogus key, it will return -1.
    /// </summary>
    /// <param name="key">The key of the Skin GameObject in <see cref="Characters.SkinController"/>.</param>
    public short KeyToIndex(string key)
    {
        // A null key makes ContainsKey throw ArgumentNullException.
        if (keyToIndexDict.ContainsKey(key))
        {
            return keyToIndexDict[key];
        }
        return -1;
    }

    /// <summary>
    /// Returns the key of the skin if an index is passed in.
    /// </summary>
    /// <param name="index">The index of the Skin to get.</param>
    public string IndexTokey(short index)
    {
        if (indexToKeyDict.ContainsKey(index))
        {
            return indexToKeyDict[index];
        }
        return null;
    }

    /// <summary>
    /// We cannot serialize a dictionary in Unity, but we construct in editor only.
    /// Call this to populate the hash tables.
    /// </summary>
    public void RebuildItems()
    {
        // Rebuilding from scratch drops stale entries; a duplicate skin key or index in _items
        // makes Add throw, and a null _items throws too.
        keyToIndexDict = new Dictionary<string, short>();
        indexToKeyDict = new Dictionary<short, string>();
        foreach (SkinIndexItem item in _items)
        {
            keyToIndexDict.Add(item.SkinKey, item.Index);
            indexToKeyDict.Add(item.Index, item.SkinKey);
        }
    }
}
