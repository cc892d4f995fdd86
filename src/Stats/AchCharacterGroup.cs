/*
 * Measures an achievement condition by counting characters the save data marks as owned whose ID
 * appears in characterIDs. That ID list is rebuilt from the serialized character assets by
 * UpdateCharacterIDs. GetProgress reads the save data afresh on every call, so changes made after
 * a purchase count without extra bookkeeping.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Stats
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "CharacterGroup", menuName = "Lanretor/Stats/Achievements/CharacterGroup", order = 4)]
    public class AchCharacterGroup : StringConditionGroup
    {
        [SerializeField]
        List<Characters.CharacterData> characters;

        [SerializeField]
        List<string> characterIDs;

        /// <summary>
        /// Counts once per save entry, so a character listed twice in characterIDs still counts
        /// once; e.g. owning two of three listed characters returns 2.
        /// </summary>
        public override int GetProgress()
        {
            int _count = 0;

            var characterInfos = Lanretor.Util.SingletonBehaviour<PlayerDataManager>.Instance.SaveData.CharInfoList;

            foreach (var characterInfo in characterInfos)
            {
                if (characterInfo.Ow && this.characterIDs.Contains(characterInfo.Id))
                {
                    _count++;    
                }
            }

            return _count;
        }

        /// <summary>
        /// Clears first so removed assets drop out, then copies each asset's key in list order.
        /// </summary>
        public void UpdateCharacterIDs()
        {
            this.characterIDs.Clear();

            foreach (Characters.CharacterData character in this.characters)
            {
                this.characterIDs.Add(character.key);
            }
        }
    }
}
