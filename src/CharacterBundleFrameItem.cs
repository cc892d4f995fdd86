/*
 * Shows a bundle entry with a title, optional top and price texts, an image and a row of shop
 * character models, one for each non-default skin. LoadCharacters spaces the models between the
 * left and right anchors in a zig-zag. It builds each model through CreateObject, which
 * instantiates the prefab and dresses it with the skin.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class CharacterBundleFrameItem : MonoBehaviour
{
    [SerializeField]
    private Text titleText = null;
    [SerializeField]
    private Text topText = null;
    [SerializeField]
    private Text priceText = null;
    [SerializeField]
    private Image imageField = null;
    [SerializeField]
    private RectTransform left = null;
    [SerializeField]
    private RectTransform right = null;
    [SerializeField]
    private RectTransform itemRoot = null;
    [SerializeField]
    private RarityList rarityList = null;

    public void SetImage(Sprite sprite)
    {
        imageField.sprite = sprite;
    }

    public void SetValue(string titleValue, string topValue, string priceValue)
    {
        titleText.text = titleValue;
        if(topText != null)
        {
            topText.text = topValue;
        }
        if(priceText != null)
        {
            priceText.text = priceValue;
        }
    }

    public void LoadCharacters(Characters.CharacterData data, List<CharacterSkinItem> skins)
    {
        // Models sit at even steps along the segment from left to right, starting one step in from
        // left. The step is the segment divided by the full skin count, so a skipped default entry
        // still counts toward the spacing.
        Vector3 nodeBase = left.transform.position;
        Vector3 rootUp = right.transform.position;
        float differenceYAcross = rootUp.y - nodeBase.y;
        Vector3 diff = rootUp - nodeBase;
        Vector3 stepRight = diff.normalized;
        // Turning the unit direction 90 degrees in the XY plane gives the perpendicular used to
        // move every second model off the line.
        stepRight = new Vector3(-stepRight.y, stepRight.x, 0);
        diff = diff / skins.Count;

        nodeBase = nodeBase + diff;
        int addedCount = 0;
        foreach(CharacterSkinItem panel in skins)
        {
            if(panel.skinKey == "default")
            {
                continue;
            }

            GameObject go = CreateObject(data.shopPrefab, data.ShopSkinForKey(panel.skinKey));
            go.transform.SetParent(itemRoot);
            go.transform.localPosition = Vector3.zero;
            // Even placements stay on the line and odd ones shift along the perpendicular by the
            // vertical gap between the anchors. With left at (0,0) and right at (300,0) that gap
            // is zero, so the row stays straight.
            Vector3 rightUp = (addedCount++ % 2 == 0) ? Vector3.zero : stepRight * differenceYAcross;
            go.transform.position = nodeBase - rightUp;
            nodeBase = nodeBase + diff;
            go.transform.localScale = Vector3.one * 75;
            go.transform.rotation = Characters.CharacterData.RotationForCharacterDirection(data.facingDirection);
        }

    }

    public GameObject CreateObject(GameObject prefab, Characters.CharacterSkin skindata)
    {
        GameObject result = Instantiate<GameObject>(prefab);
        CharacterSkinPlacer skin = result.GetComponent<CharacterSkinPlacer>();
        skin.PlaceCharacterSkin(skindata);
        // Tint 0 is the same value CharacterSelectItem applies to purchased characters.
        skin.SetTint(0);
        return result;
    }
}
