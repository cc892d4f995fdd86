/*
 * A ScriptableObject that lists purchasable character skins and skin bundles and indexes them into
 * dictionaries in OnEnable, so lookups by skin or by store product ID need no list scan. Skins are
 * keyed by characterKey and skinKey joined with a dot, and each getter returns null when its key
 * is absent.
 */
using System.Collections.Generic;
using UnityEngine;
using Lanretor.Util;

namespace Lanretor.UI
{
    [CreateAssetMenu(fileName = "CharacterInappList", menuName = "Lanretor/UI/Character Inapp List")]
    public class CharacterInappList : ScriptableJSONObject
    {
        public CharacterInAppData[] characterList;
        public CharacterBundleData[] characterBundles;

        private Dictionary<string, CharacterSkinItem> characterSkinDict;
        private Dictionary<string, string> productIDDict;
        private Dictionary<string, CharacterInAppData> characterDataDict;
        private Dictionary<string, CharacterBundleData> characterBundleDict;

        private void OnEnable()
        {
            characterSkinDict = new Dictionary<string, CharacterSkinItem>();
            productIDDict = new Dictionary<string, string>();
            characterDataDict = new Dictionary<string, CharacterInAppData>();

            // Dictionary.Add throws on a repeated key, so each characterKey.skinKey pair and each
            // productID may appear only once in characterList. Example: characterKey "hero" with
            // skinKey "red" gives the key "hero.red".
            foreach (var item in characterList)
            {
                string key = item.characterSkin.characterKey + "." + item.characterSkin.skinKey;
                productIDDict.Add(key, item.productID);
                characterDataDict.Add(key, item);
                characterSkinDict.Add(item.productID, item.characterSkin);
            }

            // Bundles are indexed by their base skin, so two bundles that share a base skin also
            // throw here.
            characterBundleDict = new Dictionary<string, CharacterBundleData>();

            foreach (var item in characterBundles)
            {
                string key = item.baseSkin.characterKey + "." + item.baseSkin.skinKey;
                characterBundleDict.Add(key, item);
            }
        }

        public CharacterInAppData GetCharacterInappData(CharacterSkinItem skinItem)
        {
            string key = skinItem.characterKey + "." + skinItem.skinKey;
            if (characterDataDict.ContainsKey(key))
            {
                return characterDataDict[key];
            }
            return null;
        }

        public CharacterBundleData GetCharacterBundleData(CharacterSkinItem skinItem)
        {
            string key = skinItem.characterKey + "." + skinItem.skinKey;
            if (characterBundleDict.ContainsKey(key))
            {
                return characterBundleDict[key];
            }
            return null;
        }

        public string GetProductIDForCharacterSkin(CharacterSkinItem item)
        {
            string key = item.characterKey + "." + item.skinKey;
            if (productIDDict.ContainsKey(key))
            {
                return productIDDict[key];
            }
            return null;
        }
        
        /// <summary>
        /// Returns the stored item's Copy() rather than the instance held in the asset.
        /// </summary>
        public CharacterSkinItem GetCharacterDataForProductId(string productID)
        {
            if (characterSkinDict.ContainsKey(productID))
            {
                return characterSkinDict[productID].Copy();
            }
            return null;
        }
    }

    [System.Serializable]
    public class CharacterBundleData
    {
        /// <summary>
        /// Supplies the lookup key for GetCharacterBundleData.
        /// </summary>
        public CharacterSkinItem baseSkin;
        public List<CharacterSkinItem> bundleSkins;
    }
    
    [System.Serializable]
    public class CharacterInAppData : InAppData
    {
        /// <summary>
        /// Supplies both the skin key and the reverse lookup from productID.
        /// </summary>
        public CharacterSkinItem characterSkin;
    }
    
}
