/*
 * Shows a sequence of sprites in an Image. DidTap fires the Animator's "TurnPage" trigger, and
 * DidFinishPage moves to the next sprite or, after the last one, records "TUT_MENU" and destroys
 * the slideshow.
 */
using UnityEngine;
using Lanretor.Util;
using UnityEngine.UI;

public class TutorialSlideshow : MonoBehaviour
{
    public Sprite[] pages;
    
    public int currentPage = 0;

    public Image spriteImage;
    
    /// <summary>
    /// pages must hold at least one sprite, or the indexing throws.
    /// </summary>
    public void Start() {
        currentPage = 0;
        spriteImage.sprite = pages[currentPage];
    }

    public void DidTap() {
        GetComponent<Animator>().SetTrigger("TurnPage");
    }

    public void DidFinishPage() {
        currentPage++;
        if (currentPage >= pages.Length) {
            SingletonBehaviour<PlayerDataManager>.Instance.AddTutorialKey("TUT_MENU");
            Destroy(gameObject);
            return;
        }
        spriteImage.sprite = pages[currentPage];
    }
}
