/*
 * Shows an upgrade level as a filled image plus a level text, switching sprite and text format
 * once the level reaches the maximum. SetProgress sets everything. SetProgressTextOnly leaves the
 * fill alone and swaps the sprite only when the complete state changes, tracked by isComplete.
 * SetProgressBarFill sets only the fill, for animation.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanretor.Util;

public class RivrUpgradeProgressBar : MonoBehaviour {
	public Image progressBarImage;
	public Text levelText;
	public Sprite progressBarIncomplete;
	public Sprite progressBarComplete;
	
    /// <summary>
    /// {0} receives the current level and {1} the maximum; the localized text used at max level
    /// gets the same two arguments.
    /// </summary>
    [SerializeField] private string progressText = "{0} / {1}";
    [SerializeField] private string localizedKey;
	#region Private Fields
	private bool isComplete;
	#endregion
	
	#region Methods
	public void SetProgress(int currentLevel, int maxLevel)
	{
        // A zero maximum shows a full bar instead of dividing by zero; for example, level 3 of 5
        // gives 0.6 and the text "3 / 5".
        if (maxLevel != 0)
            progressBarImage.fillAmount = (float)currentLevel / maxLevel;
        else
            progressBarImage.fillAmount = 1.0f;
		
		if (currentLevel < maxLevel)
		{
			isComplete = false;
			progressBarImage.sprite = progressBarIncomplete;
            levelText.text = string.Format(progressText, currentLevel, maxLevel);
		}
		else
		{
			isComplete = true;
			progressBarImage.sprite = progressBarComplete;
            levelText.text = string.Format(Localizer.GetText(localizedKey), currentLevel, maxLevel);
        }
       
	}

	public void SetProgressTextOnly(int currentLevel, int maxLevel)
	{
		if (currentLevel < maxLevel)
		{
			if (isComplete)
			{
				isComplete = false;
				progressBarImage.sprite = progressBarIncomplete;
			}

            levelText.text = string.Format(progressText, currentLevel, maxLevel);
        }
        else
		{
			// At max level the text is rewritten only on the change into the complete state, not
			// on every call.
			if (!isComplete)
			{
				isComplete = true;
				progressBarImage.sprite = progressBarComplete;
                levelText.text = string.Format(Localizer.GetText(localizedKey), currentLevel, maxLevel);
            }
		}
	}
	
	public void SetProgressBarFill(float current)
	{
		progressBarImage.fillAmount = current;
	}
	#endregion
}
