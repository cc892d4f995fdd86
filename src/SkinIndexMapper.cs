using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Translates between a character's skin keys and the short indices the save keeps for them
/// (RMCharacterPurchaseInfo.Sk and Eq), with one SkinIndexGroup per character. The "default"
/// skin has index 0, which a new save owns and equips.
/// </summary>
public class SkinIndexMapper : ScriptableObject
{
    [SerializeField]
    private List<SkinIndexGroup> groups = new List<SkinIndexGroup>();

    private Dictionary<string, SkinIndexGroup> groupDict;

    /// <summary>
    /// -1 for a character or skin key that is not in the table.
    /// </summary>
    public short GetSkinIndexForSkinKey(string charKey, string skinKey)
    {
        SkinIndexGroup group = GroupForCharacter(charKey);
        return group != null ? group.KeyToIndex(skinKey) : (short)-1;
    }

    /// <summary>
    /// Null for a character or index that is not in the table.
    /// </summary>
    public string GetSkinKeyForSkinIndex(string charKey, short index)
    {
        SkinIndexGroup group = GroupForCharacter(charKey);
        return group != null ? group.IndexTokey(index) : null;
    }

    /// <summary>
    /// The groups' tables are not serialized, so they are built on first use.
    /// </summary>
    private SkinIndexGroup GroupForCharacter(string charKey)
    {
        if (groupDict == null)
        {
            groupDict = new Dictionary<string, SkinIndexGroup>();
            foreach (SkinIndexGroup group in groups)
            {
                group.RebuildItems();
                groupDict[group.CharacterKey] = group;
            }
        }
        SkinIndexGroup result;
        groupDict.TryGetValue(charKey, out result);
        return result;
    }
}
