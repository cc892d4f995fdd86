using Characters;
using Lanretor.PlayFab;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One leaderboard row: rank, name, score and a picture.
/// </summary>
public class LeaderboardItem : MonoBehaviour
{
    public Text rankText;
    public Text nameText;
    public Text scoreText;
    public Image picture;

    public ILeaderboardSource itemDelegate;

    /// <summary>
    /// A player known only by PlayFab id shows the id and the portrait of the character picked
    /// for that id.
    /// </summary>
    public void InitializeWithPlayfabId(string playFabId, int score, int rank, CharacterData character)
    {
        SetTexts(playFabId, score, rank);
        if (character != null)
        {
            picture.sprite = character.portrait;
        }
    }

    /// <summary>
    /// A Facebook player shows the name and, once loaded, the profile picture of the entry.
    /// </summary>
    public void InitializeWithName(string playerName, int score, int rank, PlayFabFacebookScore entry)
    {
        SetTexts(playerName, score, rank);
        if (entry != null && entry.picture != null)
        {
            Texture2D texture = entry.picture;
            picture.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
    }

    void SetTexts(string playerName, int score, int rank)
    {
        rankText.text = rank.ToString();
        nameText.text = playerName;
        scoreText.text = score.ToString();
    }
}
