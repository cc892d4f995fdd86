/*
 * Holds local audio settings, an ad counter and, for each character key, a short list of posts
 * that AddRivrPost keeps capped.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class RMLocalSettings
{
    //* Key: chatacter key, Value: Rivr post
    public Dictionary <string, List<RivrPost>> _rivrPostsDic = new Dictionary<string, List<RivrPost>>();

    public int interstitialAdCounter;
    public float bgmVolume = 1.0f;
    public float sfxVolume = 1.0f;
    public bool bgmOn = true;
    public bool sfxOn = true;

    public RMLocalSettings ()
    {
        this._rivrPostsDic = new Dictionary<string, List<RivrPost>>();
    }

    public List<RivrPost>GetRivrPostListForKey(string charKey)
    {
        // The dictionary indexer throws KeyNotFoundException for a key that was never added.
        return this._rivrPostsDic[charKey];
    }

    public void AddRivrPost(RivrPost rivrPost, string charKey)
    {
        List<RivrPost> rivrPostList;

        if(this._rivrPostsDic.ContainsKey(charKey) == false)
        {
            rivrPostList = new List<RivrPost>();

            this._rivrPostsDic.Add(charKey, rivrPostList);
        }
        else
        {
            rivrPostList = this._rivrPostsDic[charKey];
        }

        // Keeps at most five posts: when five are stored, adding a sixth removes index 0, the
        // oldest, so the count stays at five.
        if(rivrPostList.Count >= 5)
        {
            rivrPostList.RemoveAt(0);
        }

        rivrPostList.Add(rivrPost);
    }

}
