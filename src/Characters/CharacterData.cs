using System.Collections.Generic;
using Daldedor.Powerups;
using UnityEngine;

namespace Characters
{
    /// <summary>
    /// One playable character: its models, portrait, stunt power-up, stats and skins. Skins are
    /// looked up by key; "default" is the skin every character starts with.
    /// </summary>
    public class CharacterData : ScriptableObject
    {
        public string key;
        /// <summary>
        /// Empty when the character is in no pack (CharacterList reads its Length).
        /// </summary>
        public string packKey = string.Empty;
        public CharacterRarity rarity;

        public Sprite portrait;
        public bool flipPortraitForBadge;
        public Sprite backgroundSprite;

        public GameObject shopPrefab;
        public GameObject gamePrefab;
        public Vector3 positionOffsetSelected;
        public Vector3 positionOffsetDeselected;
        public CharacterDirection facingDirection;
        public bool invertIntroStart;
        public bool invertIntroMovement;

        public PowerupType powerup;

        [SerializeField]
        private List<CharacterStat> stats = new List<CharacterStat>();

        [SerializeField]
        private List<CharacterSkin> shopSkins = new List<CharacterSkin>();

        [SerializeField]
        private List<CharacterSkin> ingameSkins = new List<CharacterSkin>();

        /// <summary>
        /// The shop version of the skin, or null when the character has no such skin.
        /// </summary>
        public CharacterSkin ShopSkinForKey(string skinKey)
        {
            return SkinForKey(shopSkins, skinKey);
        }

        /// <summary>
        /// The in-game version of the skin, or null when the character has no such skin.
        /// </summary>
        public CharacterSkin IngameSkinForKey(string skinKey)
        {
            return SkinForKey(ingameSkins, skinKey);
        }

        /// <summary>
        /// A copy of the shop skins, which the caller may sort.
        /// </summary>
        public List<CharacterSkin> ShopSkins()
        {
            return new List<CharacterSkin>(shopSkins);
        }

        /// <summary>
        /// Common for a key the character has no shop skin for.
        /// </summary>
        public CharacterRarity RarityForSkinKey(string skinKey)
        {
            CharacterSkin skin = ShopSkinForKey(skinKey);
            return skin != null ? skin.rarity : CharacterRarity.Common;
        }

        /// <summary>
        /// The store product of a skin; the "default" skin's product is the character itself.
        /// </summary>
        public string GetProductID(string skinKey)
        {
            CharacterSkin skin = ShopSkinForKey(skinKey);
            return skin != null ? skin.productID : null;
        }

        /// <summary>
        /// The handling of the boat with the skin; a key without an in-game skin gets the default
        /// skin's.
        /// </summary>
        public SkinStats CharacterStatsForKey(string skinKey)
        {
            CharacterSkin skin = IngameSkinForKey(skinKey);
            if (skin == null)
            {
                skin = IngameSkinForKey("default");
            }
            return skin.stats;
        }

        /// <summary>
        /// The rows of the stats panel.
        /// </summary>
        public List<CharacterStat> CharacterStats()
        {
            return stats;
        }

        /// <summary>
        /// The rotation that turns a shop model the given way; a model faces the camera unrotated.
        /// </summary>
        public static Quaternion RotationForCharacterDirection(CharacterDirection direction)
        {
            switch (direction)
            {
                case CharacterDirection.Left:
                    return Quaternion.Euler(0f, 90f, 0f);
                case CharacterDirection.Right:
                    return Quaternion.Euler(0f, -90f, 0f);
                case CharacterDirection.Back:
                    return Quaternion.Euler(0f, 180f, 0f);
                default:
                    return Quaternion.identity;
            }
        }

        /// <summary>
        /// Whether a gachapon roll gives a character (else it gives a skin).
        /// </summary>
        public static bool IsCharacter(GachaponRarity rarity)
        {
            return rarity == GachaponRarity.CommonCharacter || rarity == GachaponRarity.RareCharacter || rarity == GachaponRarity.EpicCharacter;
        }

        /// <summary>
        /// The rarity of the prize a gachapon roll gives.
        /// </summary>
        public static CharacterRarity ConverRarity(GachaponRarity rarity)
        {
            switch (rarity)
            {
                case GachaponRarity.RareCharacter:
                case GachaponRarity.RareAccessory:
                    return CharacterRarity.Rare;
                case GachaponRarity.EpicCharacter:
                case GachaponRarity.EpicAccessory:
                    return CharacterRarity.Epic;
                default:
                    return CharacterRarity.Common;
            }
        }

        private static CharacterSkin SkinForKey(List<CharacterSkin> skins, string skinKey)
        {
            foreach (CharacterSkin skin in skins)
            {
                if (skin != null && skin.skinKey == skinKey)
                {
                    return skin;
                }
            }
            return null;
        }
    }
}
