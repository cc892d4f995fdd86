/*
 * Gives a sticker object a reference to a Canvas.
 */
using UnityEngine;

public class StickerInstance : MonoBehaviour
{
    public Canvas canvas;
}
