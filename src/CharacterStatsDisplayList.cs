using System;
using System.Collections.Generic;
using Characters;
using UnityEngine;

/// <summary>
/// How each character stat is shown in the stats panel: its mode and the localization key of
/// its title.
/// </summary>
public class CharacterStatsDisplayList : ScriptableObject
{
    [Serializable]
    public class StatDisplay
    {
        public CharacterStatType statType;
        public CharacterStatMode mode;
        public string titleKey;
    }

    [SerializeField]
    private List<StatDisplay> displays = new List<StatDisplay>();

    /// <summary>
    /// Stars for a stat that has no entry.
    /// </summary>
    public CharacterStatMode ModeForStatType(CharacterStatType statType)
    {
        StatDisplay display = DisplayForType(statType);
        return display != null ? display.mode : CharacterStatMode.Stars;
    }

    /// <summary>
    /// Null for a stat that has no entry.
    /// </summary>
    public string TitleKeyForType(CharacterStatType statType)
    {
        StatDisplay display = DisplayForType(statType);
        return display != null ? display.titleKey : null;
    }

    private StatDisplay DisplayForType(CharacterStatType statType)
    {
        foreach (StatDisplay display in displays)
        {
            if (display.statType == statType)
            {
                return display;
            }
        }
        return null;
    }
}
