/*
 * Presents a trial offer for one character skin. It spawns the character's shop model under
 * spawnRoot, dresses it in the chosen skin, colours the background and places a selection particle
 * from the Legendary rarity data, then spins the model with a coroutine. ShowTrialCharacter must
 * run first, since it sets the data, rarity and selected character that the particle, start and
 * close actions read. Accepting starts the trial and the intro; closing declines it.
 */
using System.Collections;
using Common.Audio;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using Lanretor.Recycler;
using NorriZo;
using UnityEngine;
using UnityEngine.UI;
using Characters;
using Lanretor.Events;
using Lanretor.Util;
using Extension;

public class TrialFrame : ScalingFrame
{
    [SerializeField] private Text trialName;
    [SerializeField] private Image backgroundGradient;
    [SerializeField] protected RarityList rarityList;

    public CharacterList characterList;
    public Transform spawnRoot;

    private CharacterData data;
    private GameObject characterModel;
    private CharacterSkinItem selectedCharacter;

    private RarityData rarityData;
    private GameObject particle;

    private Coroutine rotateRoutine;
    /// <summary>
    /// Scales the character data's selected position offset into this frame's spawn space.
    /// </summary>
    private const float CSF_TO_TF_MAGIC_NUMBER = 0.004285714f;

    public void ShowCharacterInfo()
    {
        RMFrameManager.Instance.ShowCharacterStats(data);
    }

    public void LoadParticles()
    {
        // Returns the previous particle to the recycler before spawning a new one, so repeated
        // calls keep only one particle.
        if (particle != null)
            ObjectRecycler.Instance.Despawn(particle);

        string particleKey = rarityData.selectParticleKey;

        particle = ObjectRecycler.Instance.Spawn(particleKey);
        particle.transform.SetParent(transform);
        // Places the particle 165 units below the frame's centre at a uniform scale of 330.
        particle.transform.localPosition = 165f * -1 * Vector3.up;
        particle.transform.localScale = 330 * Vector3.one;
        particle.GetComponent<ParticleSystem>().Play();
    }

    public void ShowTrialCharacter(CharacterSkinItem characterItem)
    {
        selectedCharacter = characterItem;

        data = characterList.CharacterDataForKey(characterItem.characterKey);
        // Rarity is fixed to Legendary here for every character.
        rarityData = rarityList.DataForRarity(CharacterRarity.Legendary);

        if(characterModel != null) {
            Destroy(characterModel);
		}

		// The model is instantiated under this frame and then reparented, so the local position
		// set below is relative to spawnRoot.
		characterModel = Instantiate(data.shopPrefab, transform);
        characterModel.transform.SetParent(spawnRoot);

        characterModel.transform.localPosition = CSF_TO_TF_MAGIC_NUMBER * data.positionOffsetSelected;
        characterModel.transform.localScale = Vector3.one;
        trialName.text = Localizer.GetText(Localizer.GetCharacterTitleKey(data.key + ".default"));
        backgroundGradient.color = rarityData.backgroundColor;

        CharacterSkin skin = data.ShopSkinForKey(characterItem.skinKey);

        CharacterSkinPlacer skinPlacer = characterModel.GetComponent<CharacterSkinPlacer>();
        // Placers are reloaded on the fresh model before the skin is placed.
        skinPlacer.ReloadPlacers();
        skinPlacer.PlaceCharacterSkin(skin);

        characterModel.transform.rotation = CharacterData.RotationForCharacterDirection(data.facingDirection);
        LoadParticles();
        skinPlacer.SetTint(0);

        StartRotation();
        RMAnalyticsHelper.OnTrialOfferPrompted(selectedCharacter.characterKey);
    }

    public void StartRotation()
    {
        // Stopping the old coroutine first keeps repeated calls from stacking spins.
        if(rotateRoutine != null)
            StopCoroutine(rotateRoutine);

        rotateRoutine = StartCoroutine(RotateModelContinuous());
    }

    private IEnumerator RotateModelContinuous()
    {
        while (true)
        {
            Vector3 rotateVector = new Vector3(0, 90f, 0);

            // Turns 90 degrees per second about the Y axis, scaled by frame time: a full turn
            // every 4 seconds.
            characterModel.transform.Rotate(rotateVector * Time.deltaTime);
            yield return null;
        }
    }

    public void DidStartTrial()
    {
        if (selectedCharacter != null)
        {
            // The trial counter reset gets true on accept and false on decline in DidPressClose.
            SingletonBehaviour<PlayerDataManager>.Instance.ResetTrialCounter(true);
            SingletonBehaviour<PlayerDataManager>.Instance.StartTrialCharacter(selectedCharacter);
            RMAnalyticsHelper.OnCharacterSelected(selectedCharacter.characterKey, CharacterOrSkinSelectLocation.TrialOffer);
            ((ChaserGameManager)SingletonBehaviour<GameManager>.Instance).ReloadCharacter ();
            RMAnalyticsHelper.OnTrialOfferAccepted(selectedCharacter.characterKey);
            RMFrameManager.Instance.HideAll(true);
            SingletonBehaviour<GameManager>.Instance.PlayIntro();
		}
    }

    public void DidPressClose()
    {
        SingletonBehaviour<PlayerDataManager>.Instance.ResetTrialCounter(false);
        RMAnalyticsHelper.OnTrialOfferDeclined(selectedCharacter.characterKey);
        RMFrameManager.Instance.HideCurrent(true);
    }

    public override void DidPressAndroidBack()
    {
        if (isFocused)
        {
            base.DidPressAndroidBack();
            DidPressBack();
        }
    }
}
