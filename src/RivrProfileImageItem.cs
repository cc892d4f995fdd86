/*
 * Fills an image post row. It loads the post picture from a local PNG, adds one emote per like
 * type with its count and one line per comment, and registers its corner items under keys built
 * from the row index. Emote and comment objects come from the shared ObjectRecycler pool and go
 * back through Reset. The row owns the texture and sprite it creates, and destroys them before
 * loading a new picture and when it is destroyed. It needs SetTheme to have run first for
 * themeData and the rich-text colours.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using Lanretor.Recycler;

public class RivrProfileImageItem : RivrProfileItem
{
    public Image photoBg;
    public GameObject emoteContainer;
    public RectTransform emoteRoot;
    public RectTransform commentRoot;
    public List<GameObject> emoteList;
    public List<GameObject> commentList;

    public RivrUserList rivrUserList;

    [SerializeField]
    CalvoniaItem topRight, botLeft;

    /// <summary>
    /// Created at runtime here and freed by ReleaseLoadedImage, because Unity does not free runtime
    /// textures and sprites with their GameObject.
    /// </summary>
    private Texture2D loadedTexture;
    private Sprite loadedSprite;

    private void ReleaseLoadedImage()
    {
        if (loadedSprite != null)
        {
            Destroy(loadedSprite);
            loadedSprite = null;
        }
        if (loadedTexture != null)
        {
            Destroy(loadedTexture);
            loadedTexture = null;
        }
    }

    private void OnDestroy()
    {
        ReleaseLoadedImage();
    }

    private void Awake()
    {
        emoteList = new List<GameObject>();
        commentList = new List<GameObject>();
    }

    public override void SetRivrPost(RivrPost rivrPost, int index)
    {
        base.SetRivrPost(rivrPost, index);
        Vector2 sizeDelta = GetComponent<RectTransform>().sizeDelta;
        // Image posts use a fixed row height of 640.
        sizeDelta.y = 640;
        GetComponent<RectTransform>().sizeDelta = sizeDelta;

        string filePath = RivrDataManager.Instance.GetURLForIMGKey(rivrPost.img);
        // The previous picture is released before loading, so repeated calls do not leak textures.
        ReleaseLoadedImage();
        Texture2D texture = LoadPNG(filePath);
        if (texture != null)
        {
            loadedTexture = texture;
            // The pivot at (0, 0) is the sprite's bottom-left corner.
            loadedSprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0, 0));
            SetImage(loadedSprite);
        }
        else
        {
            // With no file, the row falls back to the character portrait that SetCharacterName
            // stored.
            image.sprite = sprite;
        }

        // Each like type becomes one emote labelled with its count.
        foreach (KeyValuePair<LikeType, int> kvp in rivrPost.lks)
        {
            Sprite likeSprite = rivrUserList.GetLikeSpriteForType(kvp.Key);
            AddEmote(likeSprite, kvp.Value.ToString());
        }

        foreach (Comment comment in rivrPost.cmts)
        {
            Sprite sp = rivrUserList.GetSpriteForKey(comment.nameKey);
            string nameKey = comment.nameKey;
            int messageKey = comment.messageKey;

            // Comment text is looked up as rivr.comments.<name>.name and
            // rivr.comments.<name>.<message number>.
            AddComment(sp, Localizer.GetText("rivr.comments." + nameKey + ".name"), Localizer.GetText("rivr.comments." + nameKey + "." + messageKey));
        }

		if (topRight != null)
		{
            // Keys use the row index from Refresh, so the newest post registers
            // rivr_image_0_top_right.
            topRight.itemKey = "rivr_image_" + index + "_top_right";
			topRight.RegisterButton();
		}

		if (botLeft != null)
		{
			botLeft.itemKey = "rivr_image_" + index + "_bot_left";
			botLeft.RegisterButton();
		}
	}

    /// <summary>
    /// Returns null when the file does not exist, which SetRivrPost treats as the fallback case.
    /// The texture uses the 16-bit RGBA4444 format.
    /// </summary>
    public Texture2D LoadPNG(string filePath)
    {
        Texture2D tex = null;
        if (File.Exists(filePath))
        {
            byte[] fileData = File.ReadAllBytes(filePath);
            tex = new Texture2D(2, 2, TextureFormat.RGBA4444, false);
            tex.LoadImage(fileData); //..this will auto-resize the texture dimensions.
        }
        return tex;
    }

    public void AddEmote(Sprite sprite, string value)
    {
        GameObject emote = ObjectRecycler.Instance.Spawn("rivremote");
        RivrLayout layout = emote.GetComponent<RivrLayout>();
        // The count colour comes from the themeData that SetTheme assigned.
        layout.SetColors(Color.white, themeData.emotesCountColor);
        layout.SetContent(sprite, value);
        emoteList.Add(emote);

        emote.transform.SetParent(emoteRoot);
        emote.transform.localScale = Vector3.one;
        // After reparenting, the scale is reset and the depth zeroed so the pooled object lies
        // flat in the layout.
        Vector3 temp = ((RectTransform)emote.transform).anchoredPosition3D;
        temp.z = 0;
        ((RectTransform)emote.transform).anchoredPosition3D = temp;
    }

    public void AddComment(Sprite sprite, string name, string comment)
    {
        GameObject commentObj = ObjectRecycler.Instance.Spawn("rivrcomment");
        RivrLayout layout = commentObj.GetComponent<RivrLayout>();
        layout.preferredHeight = true;
        // commenterColor and commentColor are hex strings from SetTheme with no leading hash, so
        // the markup becomes <color=#RRGGBBAA>.
        layout.SetContent(sprite, "<color=#" + commenterColor + ">" + name + "</color> <color=#" + commentColor + ">" + comment + "</color>");
        commentList.Add(commentObj);

        commentObj.transform.SetParent(commentRoot);
        commentObj.transform.localScale = Vector3.one;
        Vector3 temp = ((RectTransform)commentObj.transform).anchoredPosition3D;
        temp.z = 0;
        ((RectTransform)commentObj.transform).anchoredPosition3D = temp;
    }

    /// <summary>
    /// Returns every pooled emote and comment to the recycler and empties both lists so they can be
    /// refilled.
    /// </summary>
    public void Reset()
    {
        for (int i = 0; i < emoteList.Count; i++)
        {
            emoteList[i].GetComponent<Recyclable>().Return();
        }
        emoteList.Clear();

        for (int i = 0; i < commentList.Count; i++)
        {
            commentList[i].GetComponent<Recyclable>().Return();
        }
        commentList.Clear();
    }
}
