using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The Rivr feed's cast: the users who comment on posts, the reaction icons, and the post
/// captions by the character's "wrt" (writers) upgrade level.
/// </summary>
public class RivrUserList : ScriptableObject
{
    [SerializeField]
    private List<RivrUserData> users = new List<RivrUserData>();

    [SerializeField]
    private List<RivrLikeType> likeTypes = new List<RivrLikeType>();

    /// <summary>
    /// A caption applies to the levels from range.x to range.y.
    /// </summary>
    [SerializeField]
    private List<RivrCaptionData> captions = new List<RivrCaptionData>();

    /// <summary>
    /// A random caption among those for the level; null when none is for it.
    /// </summary>
    public string GetPostKey(int writersLevel)
    {
        List<string> keys = new List<string>();
        foreach (RivrCaptionData caption in captions)
        {
            if (writersLevel >= caption.range.x && writersLevel <= caption.range.y)
            {
                keys.Add(caption.captionKey);
            }
        }
        if (keys.Count == 0)
        {
            return null;
        }
        return keys[Random.Range(0, keys.Count)];
    }

    /// <summary>
    /// A random user who is not among those already picked; any user once all have been.
    /// </summary>
    public string RandomCommenter(List<string> exclude)
    {
        List<string> keys = new List<string>();
        foreach (RivrUserData user in users)
        {
            if (!exclude.Contains(user.userKey))
            {
                keys.Add(user.userKey);
            }
        }
        if (keys.Count == 0)
        {
            return users[Random.Range(0, users.Count)].userKey;
        }
        return keys[Random.Range(0, keys.Count)];
    }

    public Sprite GetLikeSpriteForType(LikeType likeType)
    {
        foreach (RivrLikeType like in likeTypes)
        {
            if (like.likeType == likeType)
            {
                return like.sprite;
            }
        }
        return null;
    }

    public Sprite GetSpriteForKey(string userKey)
    {
        foreach (RivrUserData user in users)
        {
            if (user.userKey == userKey)
            {
                return user.sprite;
            }
        }
        return null;
    }
}
