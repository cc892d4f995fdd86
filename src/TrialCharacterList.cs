using System.Collections.Generic;
using Lanretor.Util;
using UnityEngine;

/// <summary>
/// The characters offered for a trial run, in turn.
/// </summary>
public class TrialCharacterList : ScriptableObject
{
    [SerializeField]
    private List<CharacterSkinItem> trialCharacters = new List<CharacterSkinItem>();

    /// <summary>
    /// The first character after the last one offered, going round the list, that the player
    /// does not own; null when the player owns them all.
    /// </summary>
    public CharacterSkinItem NextTrialCharacter()
    {
        PlayerDataManager playerData = SingletonBehaviour<PlayerDataManager>.Instance;
        CharacterSkinItem lastOffered = playerData.GetTrialSkinItem();
        int start = trialCharacters.IndexOf(lastOffered) + 1;
        for (int i = 0; i < trialCharacters.Count; i++)
        {
            CharacterSkinItem item = trialCharacters[(start + i) % trialCharacters.Count];
            if (!playerData.IsCharacterPurchased(item.characterKey))
            {
                return item.Copy();
            }
        }
        return null;
    }
}
