/*
 * Tracks whether a sticker button is usable. SetUsable is the only way to change the flag, and it
 * also swaps the Image between the active and inactive sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class StickerButton : MonoBehaviour
{
    [SerializeField]
    Sprite activeImage;
    [SerializeField]
    public Sprite inactiveImage;
    [SerializeField]
    public Image image;
    bool _isUsable;
    public bool IsUsable
    {
        get
        {
            return _isUsable;
        }
    }

    public void SetUsable(bool isUsable)
    {
        _isUsable = isUsable;
        
        if (_isUsable)
        {
            image.sprite = activeImage;
        }
        else
        {
            image.sprite = inactiveImage;
        }
    }

}
