/*
 * Names the material and index that a skin gives to the TexturePoint at one texture location;
 * CharacterSkinPlacer passes both to SetTextureData.
 */
using UnityEngine;
namespace Characters {
    [System.Serializable]
    public class TextureTarget {
        public TextureLocation texLocation;
        public Material material;
        public int index;
        public TextureTarget(TextureLocation texLocation, Material material, int index) {
            this.texLocation = texLocation;
            this.material = material;
            this.index = index;
        }
    }
}
