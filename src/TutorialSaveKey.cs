/*
 * Adds tutorialKey to the player's saved tutorial keys when it is non-empty and not already
 * recorded.
 */
using UnityEngine;
using Lanretor.Util;

public class TutorialSaveKey : MonoBehaviour
{
    public string tutorialKey;

    public void SaveKey() {
        if (!string.IsNullOrEmpty(tutorialKey)) {
            if (!SingletonBehaviour<PlayerDataManager>.Instance.IsTutorialKeyAdded(tutorialKey)) {
                SingletonBehaviour<PlayerDataManager>.Instance.AddTutorialKey(tutorialKey);
            }
        }
    }
    
}
