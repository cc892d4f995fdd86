/*
 * A scroller cell that shows a 3D character model wearing one skin, together with lock icon, tint,
 * rarity particle and a "new" badge. SetCharacterSkin must run first, because the other members
 * read the model, character data and skin data it sets. The frame drives the rest:
 * AdjustModelSizeImmediate blends between the selected and unselected pose, and centering or
 * selection starts and stops the particle and a spin coroutine. The "new" flag is kept in
 * PlayerPrefs under the character key plus skin key plus "_new".
 */
using System.Collections;
using Lanretor.Recycler;
using Lanretor.Util;
using UnityEngine;
using UnityEngine.UI;

public class AccessorySelectItem : RMScrollableItem<Characters.CharacterSkin>
{
    public Image background;
    public Sprite selectedBackgroundSprite;
    public Sprite deselectedBackgroundSprite;

    public Vector3 modelPositionUnselected;
    public Vector3 modelPositionSelected;
    public Vector3 modelScaleUnselected;
    public Vector3 modelScaleSelected;

    /// <summary>
    /// The serialized selected and unselected positions plus the character's own offsets, worked
    /// out in SetCharacterSkin.
    /// </summary>
    private Vector3 _adjustedModelPositionSelected;
    private Vector3 _adjustedModelPositionDeselected;
    
    private GameObject characterModel;
    private Coroutine rotateRoutine;
    /// <summary>
    /// The rotation from the character's facing direction, which RotateModelToCenter returns to.
    /// </summary>
    private Quaternion defaultRotation;

    [SerializeField]
    protected Characters.CharacterSkin skinData;
    protected Characters.CharacterData characterData;

    [SerializeField]
    protected RarityList rarityList;

    [SerializeField]
    private GameObject newBadge;


    public override Characters.CharacterSkin GetData()
    {
        return skinData;
    }

    public void SetCharacterSkin(Characters.CharacterData data, Characters.CharacterSkin skin)
    {
        characterData = data;
        skinData = skin;
        // Cells are reused for different skins, so any earlier model is destroyed before the new
        // prefab is created.
        if (characterModel != null) Destroy(characterModel);
        characterModel = Instantiate(data.shopPrefab, transform);
        characterModel.transform.localScale = modelScaleUnselected;
        _adjustedModelPositionSelected = modelPositionSelected + data.positionOffsetSelected;
        _adjustedModelPositionDeselected = modelPositionUnselected + data.positionOffsetDeselected;
        skinPlacer = characterModel.GetComponent<CharacterSkinPlacer>();
        skinPlacer.ReloadPlacers();
        skinPlacer.ClearCharacterSkin();
        // Placers are reloaded and cleared before the skin is placed, so parts from an earlier
        // skin do not remain.
        skinPlacer.PlaceCharacterSkin(skinData);
        characterModel.transform.rotation = Characters.CharacterData.RotationForCharacterDirection(data.facingDirection);
        defaultRotation = characterModel.transform.localRotation;
        UpdatePurchaseState();
        LoadParticles();
        SetNewRibbon();
    }

    public void SetNewRibbon() {
        // A value above 0 means new. A missing key defaults to 0, which hides the badge.
        if (PlayerPrefs.GetInt(characterData.key + skinData.skinKey + "_new", 0) > 0) {
            newBadge.SetActive(true);
        } else {
            newBadge.SetActive(false);
        }
    }

    private void LoadParticles()
    {
        RecycleParticles();
        // Only skins rarer than Common, and never the default skin, get a particle, a shine and a
        // gradient.
        if (skinData.rarity > Characters.CharacterRarity.Common && skinData.skinKey != "default")
        {
            var data = rarityList.DataForRarity(skinData.rarity);
            var particleKey = data.selectParticleKey;
            var spawn = ObjectRecycler.Instance.Spawn(particleKey);
            particle = spawn.GetComponent<ParticleSystem>();
            particle.transform.SetParent(transform);
            // The particle starts at scale 250, which is the unselected value
            // AdjustModelSizeImmediate uses at ratio 1. It stays stopped until the cell is
            // centered or selected.
            particle.transform.localPosition = Vector3.up * - 90f;
            particle.transform.localScale = Vector3.one * 250f;
            particle.Stop();
            particle.Clear();
            shineImage.enabled = true;
            bgGradient.enabled = true;
        }
        else
        {
            shineImage.enabled = false;
            bgGradient.enabled = false;
        }
    }

    public void UpdatePurchaseState()
    {
        skinPlacer = characterModel.GetComponent<CharacterSkinPlacer>();
        var skinPurchased = SingletonBehaviour<PlayerDataManager>.Instance.CharacterSkinUnlocked(characterData.key, skinData.skinKey);
        if (skinPurchased)
        {
            // An unlocked skin has no tint and no lock icon. A locked skin gets the Balance tint
            // alpha and shows the lock.
            skinPlacer.SetTint(0);
            lockImage.gameObject.SetActive(false);
        }
        else
        {
            skinPlacer.SetTint(Balance.SELECTED_TINT_ALPHA);
            lockImage.gameObject.SetActive(true);
        }
    }

    public override void UpdateCentered(bool isCentered)
    {
        base.UpdateCentered(isCentered);
        //start particle if center
        if (particle != null)
        {
            if (isCentered)
            {
                particle.Play();
            }
            else
            {
                particle.Stop();
                particle.Clear();
            }
        }
    }

    public override void DidSelect()
    {
        base.DidSelect();
        background.sprite = selectedBackgroundSprite;
        if (particle != null) particle.GetComponent<ParticleSystem>().Play();
        //start rotating
        StartRotation();
    }

    public void CheckNewStatus() {
        //for this particular one, check player prefs and see if it's new, set to not new
        if (PlayerPrefs.GetInt(characterData.key + skinData.skinKey + "_new", 0) > 0) {
            PlayerPrefs.SetInt(characterData.key + skinData.skinKey + "_new", 0);
            // The global new-item count is kept from going below zero.
            int oldCount = PlayerPrefs.GetInt("NewItemCount", 0) - 1;
            if (oldCount < 0) oldCount = 0;
            PlayerPrefs.SetInt("NewItemCount", oldCount);
            int subOldCount = PlayerPrefs.GetInt(characterData.key + "NewSkinCount", 0);
            PlayerPrefs.SetInt(characterData.key + "NewSkinCount", subOldCount - 1);
        }
    }

    public override void DidDeselect()
    {
        base.DidDeselect();
        background.sprite = deselectedBackgroundSprite;
        if (particle != null)
        {
            particle.GetComponent<ParticleSystem>().Stop();
            particle.GetComponent<ParticleSystem>().Clear();
        }
        StopRotation();
    }

    public override void AdjustModelSizeImmediate(float ratio)
    {
        base.AdjustModelSizeImmediate(ratio);
        // A ratio of 0 gives the selected pose and 1 the unselected pose. At 0.5 the particle
        // scale is 290, its start size is 70 - 30 = 40, and the badge is scaled to 0.725.
        characterModel.transform.localPosition = Vector3.Lerp(_adjustedModelPositionSelected, _adjustedModelPositionDeselected, ratio);
        characterModel.transform.localScale = Vector3.Lerp(modelScaleSelected, modelScaleUnselected, ratio);
        if (particle != null)
        {
            particle.transform.localScale = Vector3.Lerp(Vector3.one * 330f, Vector3.one * 250f, ratio);
            particle.GetComponent<ParticleSystem>().startSize = (70f - 60f * ratio);
        }
        // The badge is only scaled while it is visible.
        if (newBadge.activeSelf) {
            newBadge.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.45f, ratio);
        }
    }

    private IEnumerator RotateModelContinuous()
    {
        while (true)
        {
            var rotateVector = new Vector3(0f, 90f, 0f);
            // The model spins 90 degrees per second around the Y axis, scaled by frame time, until
            // the coroutine is stopped.
            characterModel.transform.Rotate(rotateVector * Time.deltaTime);
            yield return null;
        }
    }

    private IEnumerator RotateModelToCenter()
    {
        var duration = .25f;
        var currentTime = 0f;
        var originalRotation = characterModel.transform.localRotation;
        // The model eases back to defaultRotation over 0.25 seconds, then snaps to it exactly,
        // since the last lerp step stops short of 1.
        while (currentTime < duration)
        {
            characterModel.transform.localRotation = Quaternion.Lerp(originalRotation, defaultRotation, currentTime / duration);
            currentTime += Time.deltaTime;
            yield return null;
        }

        characterModel.transform.localRotation = defaultRotation;
    }

    public void StartRotation()
    {
        // Any running spin or return is stopped first, so only one rotation coroutine drives the
        // model at a time.
        if (rotateRoutine != null) StopCoroutine(rotateRoutine);
        rotateRoutine = StartCoroutine(RotateModelContinuous());
    }

    public void StopRotation()
    {
        if (rotateRoutine != null) StopCoroutine(rotateRoutine);
        // Unity cannot start a coroutine on an inactive object, so the return to centre is skipped
        // when the cell is disabled.
        if (isActiveAndEnabled) rotateRoutine = StartCoroutine(RotateModelToCenter());
    }
}
