using System.Collections.Generic;
using UnityEngine;

namespace Characters
{
    /// <summary>
    /// A look of a character: the materials and accessories that CharacterSkinPlacer puts on its
    /// model. A character has a shop version of each skin (for the menus' models) and an in-game
    /// version (for the boat), with the same skinKey.
    /// </summary>
    public class CharacterSkin : ScriptableObject
    {
        public string skinKey;
        public CharacterRarity rarity;
        /// <summary>
        /// The store product that sells this skin (on the shop version).
        /// </summary>
        public string productID;

        public List<TextureTarget> texTargets = new List<TextureTarget>();
        public List<ObjectTarget> objTargets = new List<ObjectTarget>();

        /// <summary>
        /// How the boat handles with this skin (on the in-game version).
        /// </summary>
        public SkinStats stats = new SkinStats();
    }
}
