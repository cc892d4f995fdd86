/*
 * Holds an image and a text. SetContent and SetColors fill them, and the Check Sizes context-menu
 * command resizes the text rect to its preferred width or height when the matching flag is set.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Lanretor.Recycler;

public class RivrLayout : MonoBehaviour
{
    public Image image;
    public Text text;
    public LayoutElement layoutElement;
    public bool preferredWidth;
    public bool preferredHeight;

    [ContextMenu("Check Sizes")]
    void ResizeText()
    {
        Vector2 size = text.rectTransform.sizeDelta;
        // An axis whose flag is off keeps its current size.
        if (preferredHeight)
            size.y = text.preferredHeight;

        if (preferredWidth)
            size.x = text.preferredWidth;

        text.rectTransform.sizeDelta = size;

    }

    public void SetContent(Sprite sprite, string content)
    {
        image.sprite = sprite;
        this.text.text = content;
    }

    public void SetColors(Color imageColor, Color contentColor)
    {
        image.color = imageColor;
        text.color = contentColor;
    }
}
