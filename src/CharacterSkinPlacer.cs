/*
 * Applies a CharacterSkin to a character hierarchy. It indexes the TexturePoint and AccessoryPoint
 * components below this object by location, then hands each of the skin's texture targets and
 * accessory prefabs to the matching point. After placing, it caches the child renderers so SetTint
 * can write the "_Tint" shader float on all their materials. Indexing happens in OnEnable or
 * ReloadPlacers, and PlaceCharacterSkin must run before SetTint because renderers is assigned only
 * there.
 */
using Characters;
using System.Collections.Generic;
using UnityEngine;
public class CharacterSkinPlacer : MonoBehaviour {
    private Dictionary<AccessoryLocation, AccessoryPoint> accessoryDict;
    private Dictionary<TextureLocation, TexturePoint> textureDict;
    public float tintValue;
    protected Renderer[] renderers;
    public void ReloadPlacers() {
        accessoryDict = AccessoryPointsInChildren(gameObject);
        textureDict = TexturePointsInChildren(gameObject);
    }
    public void OnEnable() {
        accessoryDict = AccessoryPointsInChildren(gameObject);
        textureDict = TexturePointsInChildren(gameObject);
    }
    public static Dictionary<AccessoryLocation, AccessoryPoint> AccessoryPointsInChildren(GameObject root) {
        Dictionary<AccessoryLocation, AccessoryPoint> result = new Dictionary<AccessoryLocation, AccessoryPoint>();
        // Passing true includes inactive points; two points sharing a location make Add throw.
        AccessoryPoint[] points = root.GetComponentsInChildren<AccessoryPoint>(true);
        foreach (AccessoryPoint acc in points) {
            result.Add(acc.accessoryLocation, acc);
        }
        return result;
    }
    public static Dictionary<TextureLocation, TexturePoint> TexturePointsInChildren(GameObject root) {
        Dictionary<TextureLocation, TexturePoint> result = new Dictionary<TextureLocation, TexturePoint>();
        TexturePoint[] points = root.GetComponentsInChildren<TexturePoint>(true);
        foreach (TexturePoint tex in points) {
            result.Add(tex.texLocation, tex);
        }
        return result;
    }
    /// <summary>
    /// Static, so it can apply a skin using lookups built from any hierarchy.
    /// </summary>
    public static void PlaceCharacterSkin(CharacterSkin skin, Dictionary<TextureLocation, TexturePoint> textureDict, Dictionary<AccessoryLocation, AccessoryPoint> accessoryDict) {
        if (skin == null) {
            return;
        }
        foreach (TextureTarget tex in skin.texTargets) {
            // The indexer throws if the skin names a texture location with no point here, whereas
            // missing accessory locations below are skipped.
            TexturePoint point = textureDict[tex.texLocation];
            point.SetTextureData(tex.material, tex.index);
        }
        foreach (ObjectTarget obj in skin.objTargets) {
            if (!accessoryDict.ContainsKey(obj.accLocation)) {
                continue;
            }
            AccessoryPoint point = accessoryDict[obj.accLocation];
            point.SetAccessoryData(obj.prefab);
        }
    }
    public void SetTint(float value) {
        tintValue = value;
        // Relies on PlaceCharacterSkin having assigned renderers.
        if (renderers.Length > 0) {
            // In play mode, per-renderer material instances keep the tint on this character; in
            // edit mode, sharedMaterials edits the material assets themselves, so every renderer
            // using them changes.
            if (Application.isPlaying) {
                foreach (Renderer renderer in renderers) {
                    if (renderer == null) {
                        continue;
                    }
                    Material[] materials = renderer.materials;
                    foreach (Material mat in materials) {
                        mat.SetFloat("_Tint", tintValue);
                    }
                    renderer.materials = materials;
                }
            } else {
                foreach (Renderer renderer in renderers) {
                    Material[] materials = renderer.sharedMaterials;
                    foreach (Material mat in materials) {
                        mat.SetFloat("_Tint", tintValue);
                    }
                    renderer.sharedMaterials = materials;
                }
            }
        }
    }
    public void ClearCharacterSkin() {
        // Clears only accessory points; texture points keep whatever was last set on them.
        foreach (AccessoryPoint point in accessoryDict.Values) {
            point.ClearPoint();
        }
    }
    public void PlaceCharacterSkin(CharacterSkin skin) {
        PlaceCharacterSkin(skin, textureDict, accessoryDict);
        // Collected after placing, so the list reflects the hierarchy as the skin left it;
        // inactive renderers are not included.
        renderers = GetComponentsInChildren<Renderer>();
    }
}
