/*
 * Inspector-facing records that pair a sprite with a user key and comment keys, or with a
 * LikeType, plus a caption key with a Vector2 range.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Lanretor.Recycler;

[Serializable]
public class RivrUserData
{
    public Sprite sprite;
    public string userKey;
    public string[] commentKeys;
}

[Serializable]
public class RivrLikeType
{
    public LikeType likeType;
    public Sprite sprite;
}

[Serializable]
public class RivrCaptionData
{
    public string captionKey;
    public Vector2 range;
}
