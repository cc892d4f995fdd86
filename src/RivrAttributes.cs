/*
 * Serializable data shapes. Comment holds a character key and a numbered message, and RivrPost
 * holds a post's timestamp text, image, message, comments and like counts per LikeType. RivrData
 * holds an int F and an UpgradesData whose five counters are looked up by short string keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Lanretor.Recycler;

[Serializable]
public class Comment
{
    public string img;
    public string nameKey;
    public int messageKey;

    public Comment()
    {
        nameKey = "manley";
        messageKey = 1;
    }

    public Comment(string name, int message)
    {
        nameKey = name;
        messageKey = message;
    }
}

[Serializable]
public class RivrPost
{
    private string dte;
    public string img;
    public string msg;
    public bool isIntro;
    public List<Comment> cmts;
    public Dictionary<LikeType, int> lks;
    
    /// <summary>
    /// The date is stored as text from DateTime.Now in a fixed pattern, and GetDate parses it back
    /// with the identical pattern.
    /// </summary>
    public RivrPost()
    {
        dte = System.DateTime.Now.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");
        img = string.Empty;
        msg = string.Empty;
        cmts = new List<Comment>();
        lks = new Dictionary<LikeType, int>();
    }
    
    public RivrPost(DateTime postDate, string imageURL, string message, bool isIntro = false)
    {
        dte = postDate.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");
        img = imageURL;
        msg = message;
        cmts = new List<Comment>();
        lks = new Dictionary<LikeType, int>();
        this.isIntro = isIntro;
    }

    public void AddComment(string characterKey, int message)
    {
        cmts.Add(new Comment(characterKey, message));
    }

    /// <summary>
    /// Counts accumulate per like type: AddLike(x, 2) then AddLike(x, 3) leaves 5, and the first
    /// call for a type creates its entry.
    /// </summary>
    public void AddLike(LikeType likeType, int count)
    {
        if (lks.ContainsKey(likeType))
        {
            lks[likeType] += count;
        }
        else
        {
            lks.Add(likeType, count);
        }
    }

    public System.DateTime GetDate()
    {
        return System.DateTime.ParseExact(dte, "yyyy-MM-dd\\THH:mm:ss\\Z", null);
    }
}

[Serializable]
public class UpgradesData
{
    public int T;
    public int C;
    public int S;
    public int W;
    public int A;

    public UpgradesData()
    {
    }

    public int GetUpgradesValueForKey(string key)
    {
        // Unknown keys give 0 rather than an error, so "cmr" returns C and "xyz" returns 0.
        if (key == "thm")
            return T;
        else if (key == "cmr")
            return C;
        else if (key == "stk")
            return S;
        else if (key == "wrt")
            return W;
        else if (key == "act")
            return A;

        else
            return 0;
    }
}
[Serializable]
public class RivrData
{
    public int F;
    public UpgradesData U;

    public RivrData()
    {
        U = new UpgradesData();
    }
}
