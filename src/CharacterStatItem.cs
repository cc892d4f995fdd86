/*
 * Shows one character stat as a title and a star row, filling the first starCount stars and
 * emptying the rest.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CharacterStatItem : MonoBehaviour
{
    [SerializeField] private Text title;
    [SerializeField] private CharacterStatStar[] stars;

    [SerializeField] private GameObject starsRoot;

    private CharacterStatMode _type;

    public void SetType(CharacterStatMode type)
    {
        _type = type;

        starsRoot.gameObject.SetActive(true);
    }

	public void SetStat(string title, int starCount)
    {
        this.title.text = title;

        for(int i = 0; i < stars.Length; i++)
        {
            // Example: with 5 stars, starCount 3 fills stars 0 to 2; a negative count fills none.
            stars[i].SetEnabled(i < starCount);
        }
    }
}
