/*
 * Lets the player place stickers over a screenshot area. A pointer press either spawns a new
 * sticker from a usable sheet button (panel open) or grabs an already placed one (panel closed).
 * Dragging moves the grabbed sticker with the pointer. Releasing keeps it if its position falls
 * inside cutoffRect, and otherwise returns it to the pool. dragSprite and canSticker carry state
 * from begin through move to end, so the three handlers depend on that order. While a sticker is
 * held or the panel is open, the game's screenshot control is switched off.
 */
using System;
using System.Collections.Generic;
using Lanretor.EventTracker.Common;
using Lanretor.Recycler;
using Lanretor.Util;
using NorriZo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StickerSheet : MonoBehaviour
{
    public enum ScreenshotMode
    {
        Enabled,
        Open,
        Dragging
    }

    public StickerButton[] imageSheet;
    public Lanretor.UI.CanvasCameraSetter setter;
    public RectTransform stickerRoot;
    public ScreenshotUI ui;
    public Canvas canvas;
    public GameObject stickerPanel;

    /// <summary>
    /// Stickers dropped inside the cutoff area; each is despawned when this component is destroyed.
    /// </summary>
    public List<StickerInstance> activeStickers;

    public bool canSticker;

    /// <summary>
    /// Sticker under the pointer between press and release, null otherwise.
    /// </summary>
    public StickerInstance dragSprite;

    public RectTransform cutoffRect;

    // Start is called before the first frame update
    void Start()
    {
        activeStickers = new List<StickerInstance>();
    }

    public void ShowStickers(bool show)
    {
        stickerPanel.SetActive(show);

        // With no drag in progress, showing the panel turns screenshot control off and hiding it
        // turns control back on. During a drag, control stays off until the drop.
        if (dragSprite == null)
        {
            DisableGameRotation(show);
        }
    }

    protected virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && stickerPanel.activeSelf)
        {
            ShowStickers(false);
        }
    }

    public void OnDestroy()
    {
        // If the recycler is already gone, the stickers are left as they are.
        ObjectRecycler recycler = ObjectRecycler.Instance;

        if (recycler == null)
        {
            return;
        }

        foreach (StickerInstance sticker in activeStickers)
        {
            if (sticker != null)
            {
                ObjectRecycler.Instance.Despawn(sticker.gameObject);
            }
        }
    }

    public StickerInstance CreateSticker(Sprite sprite)
    {
        // Stickers come from the recycler pool by key and must be returned with Despawn rather
        // than destroyed.
        GameObject _go = ObjectRecycler.Instance.Spawn("stickerinstance");
        
        StickerInstance _sticker = _go.GetComponent<StickerInstance>();

        _go.transform.SetParent(stickerRoot);
        // SetParent keeps the world transform by default, which can change local scale, so it is
        // reset to one.
        _go.transform.localScale = Vector3.one;

        _sticker.canvas = canvas;

        Image _image = _go.GetComponent<Image>();

        _image.sprite = sprite;
        // Sizes the sticker to the sprite's own pixel dimensions.
        _image.SetNativeSize();

        return _sticker;
    }

    public void DisableGameRotation(bool disabled)
    {
        GameManager.Instance.ScreenshotControl = !disabled;
    }

    public void BeginStickerTouch(BaseEventData data)
    {
        // The explicit cast throws if the event data is not pointer data.
        PointerEventData _pointerData = (PointerEventData) data;

        if (stickerPanel.activeSelf)
        {
            foreach (StickerButton _btn in imageSheet)
            {
                Image _image = _btn.image;
                RectTransform _myRect = _image.transform as RectTransform;

                if (_btn.IsUsable)
                {
                    bool _inRect =
                        RectTransformUtility.RectangleContainsScreenPoint(_myRect, _pointerData.position, canvas.worldCamera);

                    if (_inRect)
                    {
                        DisableGameRotation(true);

                        // dragSprite is assigned before ShowStickers(false), so hiding the panel
                        // does not turn screenshot control back on mid-drag.
                        dragSprite = CreateSticker(_image.sprite);
                        ShowStickers(false);
                        canSticker = true;
                    }
                }
            }
        }
        else
        {
            // Overlapping placed stickers are all tested; the last one in the list under the
            // pointer becomes the dragged one.
            foreach (StickerInstance _sticker in activeStickers)
            {
                RectTransform _rect = _sticker.transform as RectTransform;
                bool _inRect =
                    RectTransformUtility.RectangleContainsScreenPoint(_rect, _pointerData.position, canvas.worldCamera);

                if (_inRect)
                {
                    DisableGameRotation(true);

                    canSticker = true;
                    dragSprite = _sticker;
                }
            }
        }
    }

    public void DidMoveDrag(BaseEventData data)
    {
        if (canSticker)
        {
            PointerEventData _eventData = data as PointerEventData;

            if (dragSprite != null)
            {
                Vector2 pos;
                // The screen point is mapped into the canvas's local space, then back to world
                // space so the sticker follows the pointer under the canvas camera.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform,
                    _eventData.position, canvas.worldCamera, out pos);
                dragSprite.transform.position = canvas.transform.TransformPoint(pos);
            }
        }
    }

    public void DidEndDrag(BaseEventData data)
    {
        if (dragSprite != null)
        {
            // The test uses the sticker's own position, not the release point, converted into
            // cutoffRect's local space.
            Vector2 _spritePos = canvas.worldCamera.WorldToScreenPoint(dragSprite.transform.position);

            Vector2 _local;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(cutoffRect, _spritePos, canvas.worldCamera, out _local);

            bool _included = cutoffRect.rect.Contains(_local);

            if (_included)
            {
                // A placed sticker moved within the area is not added a second time.
                if (!activeStickers.Contains(dragSprite))
                {
                    activeStickers.Add(dragSprite);
                }
            }
            else
            {
                // Dropping outside removes the sticker even if it had been placed earlier, and
                // returns it to the pool.
                activeStickers.Remove(dragSprite);
                ObjectRecycler.Instance.Despawn(dragSprite.gameObject);
            }

            dragSprite = null;
            canSticker = false;

            DisableGameRotation(false);
        }
    }

    public void SetAvailableStickers(int level)
    {
        // The first level buttons become usable; e.g. level 3 enables indices 0 to 2 and disables
        // the rest, and level 0 disables all of them.
        int counter = 0;
        foreach (StickerButton button in imageSheet)
        {
            button.SetUsable(counter++ < level);
        }
    }
}
