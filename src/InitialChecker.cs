/*
 * Runs startup checks each time a LoadingScreenEnded event arrives and may open either a bundle
 * offer frame or a trial character frame. It listens for the event only while enabled and removes
 * the listener when disabled. Nothing is shown until the tutorial is finished and purchasing is
 * initialized. The bundle offer is checked first, so a trial frame is considered only when no
 * bundle offer applies.
 */
using UnityEngine;
using Lanretor.Events;
using UniversalEvents;
using Lanretor.Monetization;

using NorriZo;
using Tutorial;
using Lanretor.Util;


public class InitialChecker : MonoBehaviour
{
	// Use this for initialization
	void OnEnable()
    {
        SingletonBehaviour<EventManager>.Instance.AddListener<LoadingScreenEnded>(DidHideLoading);
	}

    void OnDisable()
    {
        var instance = SingletonBehaviour<EventManager>.Instance;
        // The event manager instance can be null by the time this object is disabled, so the
        // listener is removed only when the instance exists.
        if (instance != null)
        {
            instance.RemoveListener<LoadingScreenEnded>(DidHideLoading);
        }
    }

    void DidHideLoading(LoadingScreenEnded didLoadMenu)
    {
        InitialGameChecks();
    }

    /// <summary>
    /// Method to call after frame loading is complete
    /// </summary>
    void InitialGameChecks()
    {
         if (!SingletonBehaviour<TutorialManager>.Instance.IsTutorialFinished()) return;

        if (SingletonBehaviour<PurchaseManager>.Instance.IsInitialized)
		{
			if (SingletonBehaviour<PlayerDataManager>.Instance.ShowBundleOffer())
            {
                // Trial info is cleared and saved before the frame opens, and the trial skin is
                // read only after that.
                SingletonBehaviour<PlayerDataManager>.Instance.ClearTrialInfo();
                SingletonBehaviour<PlayerDataManager>.Instance.Save();

                CharacterSkinItem trialCharacter = SingletonBehaviour<PlayerDataManager>.Instance.GetTrialSkinItem();
                // The offered item reuses the trial character's key, with the skin name "bundle".
                CharacterSkinItem selectedCharacter = new CharacterSkinItem(trialCharacter.characterKey, "bundle");
                //Analytics 
                RMAnalyticsHelper.OnTrialPurchasePrompted(trialCharacter.characterKey);
                RMFrameManager.Instance.ShowBundleFrame(trialCharacter, selectedCharacter);
            }
            else if (SingletonBehaviour<PlayerDataManager>.Instance.ShowTrialCharacter())
            {
                CharacterSkinItem trialCharacter = GameDataManager.Instance.TrialCharacters.NextTrialCharacter();
                // NextTrialCharacter can return null, and in that case nothing is stored or shown.
                if (trialCharacter != null)
                {
                    SingletonBehaviour<PlayerDataManager>.Instance.SetTrialCharacter(trialCharacter);
                    RMFrameManager.Instance.ShowTrialFrame(trialCharacter);
                }
            }
        }
    }

	
}
