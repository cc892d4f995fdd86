/*
 * Frame that runs the in-game photo flow. It starts in the pre-shot view. TakeScreenshot locks
 * input, flashes, hides the controls and asks GameManager to capture the screen area between two
 * marker rects, passing DidSaveScreenshot as the completion callback. That callback loads the
 * saved PNG into the preview, records a post for the current boat and shows its localized caption.
 * A tutorial event can toggle whether the camera may move.
 */
using System.IO;
using Lanretor.Events;
using Lanretor.UI;
using Lanretor.Util;
using NorriZo;
using Tutorial;
using UnityEngine;
using UnityEngine.UI;

public class ScreenshotUI : Frame
{
    public GameObject prescreenshotObj;
    public GameObject screenshotObj;
    public Animator flashAnimator;
    public Animator screenshotAnimator;
    public Image screenshotImage;
    public GameObject controls;
    public CanvasGroup group;
    public string boaterKey;

    public Text captionText;
    public RectTransform botLeft;
    public RectTransform topRight;

    [SerializeField]
    private Button _stickerButton;

    void OnEnable()
    {
        SingletonBehaviour<EventManager>.Instance.AddListener<TutorialActionEvent>(DidReceiveTutorialEvent);
    }

    void OnDisable()
    {
        EventManager eventManager = SingletonBehaviour<EventManager>.Instance;
        if(eventManager != null)
        {
            eventManager.RemoveListener<TutorialActionEvent>(DidReceiveTutorialEvent);
        }
    }

    private void DidReceiveTutorialEvent(TutorialActionEvent actionEvent)
    {
        // The canMove value is cast straight to bool, so the table must hold a boxed bool under
        // that key.
        if(actionEvent.eventKey == "SCREENSHOT_MOVEMENT")
        {
            if(actionEvent.table.ContainsKey("canMove"))
            {
                SingletonBehaviour<GameManager>.Instance.ScreenshotControl = (bool)actionEvent.table["canMove"];
            }
        }
    }

    public void Start()
    {
        ShowPreshot(true);
        int stickerCount = SingletonBehaviour<RivrDataManager>.Instance.GetStickersProgressForKey(boaterKey);

        GetComponent<StickerSheet>().SetAvailableStickers(stickerCount);

        // The sticker button is enabled only when the boat has at least one sticker.
        this._stickerButton.interactable = stickerCount > 0;
    }

    public void ShowPreshot(bool preshot)
    {
        // boaterKey is refreshed from the current boat on every view switch, so both Start's
        // sticker lookup and the post recorded later use the active boat.
        boaterKey = SingletonBehaviour<GameManager>.Instance.boat.boatKey;
        prescreenshotObj.SetActive(preshot);
        screenshotObj.SetActive(!preshot);
    }

    public void TakeScreenshot()
    {
        group.interactable = false;

        flashAnimator.SetTrigger("Flash");
        controls.SetActive (false);

        var cam = GetComponentInParent<Canvas>().worldCamera;

        // The corners are projected through the canvas camera into screen pixels. Corners at
        // (100,200) and (500,600) give a 400x400 rect starting at (100,200).
        Vector3 bl = cam.WorldToScreenPoint(botLeft.position);
        Vector3 tp = cam.WorldToScreenPoint(topRight.position);

        Vector2 size = new Vector2( tp.x - bl.x, tp.y - bl.y );

        Rect screenRect = new Rect(bl.x, bl.y, size.x, size.y);

        SingletonBehaviour<GameManager>.Instance.TakeScreenshot(screenRect, DidSaveScreenshot);
    }

    public void DidSaveScreenshot(string filename)
    {
        controls.SetActive (true);
        ShowPreshot (false);

        string path = Application.persistentDataPath + "/" + filename + ".png";

        // If the file is missing, the preview keeps its previous sprite, but input is still
        // re-enabled and the post is still recorded.
        if (File.Exists (path)) {
            byte[] data = File.ReadAllBytes (path);
            // LoadImage replaces the initial 1024x1024 size with the PNG's own dimensions, so the
            // sprite rect covers the whole loaded image.
            var texture = new Texture2D (1024, 1024);
            texture.LoadImage (data);
            Sprite s = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));

            screenshotImage.sprite = s;
        }

        group.interactable = true;

        RivrPost post = SingletonBehaviour<RivrDataManager>.Instance.AddRivrPost(boaterKey, filename);
        captionText.text = Localizer.GetText("rivr.captions." + post.msg);
    }

    public void DidPressRivr()
    {
        RMFrameManager.Instance.ShowRivrProfile(SingletonBehaviour<PlayerDataManager>.Instance.GetSelectedCharacterKey());
    }

    public void Continue()
    {
        SingletonBehaviour<GameManager>.Instance.ResumeAfterScreenshot();
    }
}
