/*
 * One cell of the character picker. It owns a live instance of the character's shop model, dresses
 * it with the equipped skin, adds a rarity particle for rarer skins, and tints and locks the model
 * when the character is not owned. The scroller drives AdjustModelSizeImmediate to blend position,
 * scale and particle size between the selected and unselected looks. Selection starts a continuous
 * spin and clears the character's "new" flag, and deselection eases the model back to its facing
 * rotation.
 */
using System.Collections;
using EnhancedUI.EnhancedScroller;
using Lanretor.Recycler;
using Lanretor.Util;
using UnityEngine;
using UnityEngine.UI;
using Characters;

public class CharacterSelectItem : RMScrollableItem<CharacterData>
{
	public Vector3 modelPositionUnselected;
	public Vector3 modelPositionSelected;

	public Vector3 modelScaleUnselected;
	public Vector3 modelScaleSelected;

	/// <summary>
	/// These are the base positions plus the per-character offsets, fixed in SetData and blended in
	/// AdjustModelSizeImmediate.
	/// </summary>
	private Vector3 _adjustedModelPositionSelected;
	private Vector3 _adjustedModelPositionDeselected;

	private GameObject characterModel;

	private Coroutine rotateRoutine;
	[SerializeField]
	protected RarityList rarityList = null;
	
	/// <summary>
	/// The rest pose that RotateModelToCenter returns the model to.
	/// </summary>
	private Quaternion defaultRotation;

	[SerializeField]
	private GameObject newBadge = null;

	public override CharacterData GetData ()
	{
		return data;
	}

	public void SetData(CharacterData data)
	{
		this.data = data;
		if(characterModel != null)
		{
			// When the cell is rebound, the old model is destroyed first so that only one model
			// belongs to this cell at a time.
			Destroy(characterModel);
		}
		characterModel = Instantiate(data.shopPrefab, transform);
		characterModel.transform.localScale = modelScaleUnselected;
		_adjustedModelPositionSelected = modelPositionSelected + data.positionOffsetSelected;
		_adjustedModelPositionDeselected = modelPositionUnselected + data.positionOffsetDeselected;
		// LoadSkin reads characterModel, so it runs only after the model has been instantiated.
		LoadSkin();
		LoadParticles();
		SetNewRibbon();
	}

	public void SetNewRibbon()
	{
		string newKey = data.key + "_new";
		// The PlayerPrefs key is the character key plus "_new". Any positive value shows the
		// badge, and DidSelect clears it.
		if(PlayerPrefs.GetInt(newKey, 0) > 0)
		{
			newBadge.SetActive(true);
		}
		else
		{
			newBadge.SetActive(false);
		}
	}

	public void ReloadItem()
	{
		LoadSkin();
		LoadParticles();
	}

	public void LoadSkin()
	{
		var skinKey = PlayerDataManager.Instance.GetEquippedAccessoryForCharacterKey(data.key);
		var skinData = data.ShopSkinForKey(skinKey);
		skinPlacer = characterModel.GetComponent<CharacterSkinPlacer>();
		skinPlacer.ReloadPlacers();
		skinPlacer.ClearCharacterSkin();
		skinPlacer.PlaceCharacterSkin(skinData);
		UpdatePurchaseState();
		characterModel.transform.rotation = CharacterData.RotationForCharacterDirection(data.facingDirection);
		// After the facing direction is applied, the model's local rotation is saved as the rest
		// pose.
		defaultRotation = characterModel.transform.localRotation;
	}

	public void LoadParticles()
	{
		RecycleParticles();
		var skinKey = PlayerDataManager.Instance.GetEquippedAccessoryForCharacterKey(data.key);
		var skinData = data.ShopSkinForKey(skinKey);
		// Only a non-default skin rarer than Common gets a particle, gradient and shine. The
		// particle is parented 120 units below the cell and is left stopped and cleared.
		if(skinData.rarity > CharacterRarity.Common && skinKey != "default")
		{
			RarityData rarity = rarityList.DataForRarity(skinData.rarity); 
			string particleKey = rarity.selectParticleKey;
			GameObject go = ObjectRecycler.Instance.Spawn(particleKey);
			particle = go.GetComponent<ParticleSystem>();
			particle.transform.SetParent(transform);
			particle.transform.localPosition = Vector3.up * -120;
			particle.transform.localScale = Vector3.one * 220;
			particle.Stop();
			particle.Clear();
			bgGradient.enabled = true;
			shineImage.enabled = true;
		}
		else
		{
			bgGradient.enabled = false;
			shineImage.enabled = false;
		}
	}

	public void UpdatePurchaseState()
	{
		bool purchased = PlayerDataManager.Instance.IsCharacterPurchased(data.key);
		if(purchased)
		{
			// Owned characters get tint 0 and no lock; all others get the selected-tint value and
			// the lock icon.
			skinPlacer.SetTint(0);
			lockImage.gameObject.SetActive(false);
		}
		else
		{
			skinPlacer.SetTint(Balance.SELECTED_TINT_ALPHA);
			lockImage.gameObject.SetActive(true);
		}
	}

	public override void DidSelect ()
	{
		base.DidSelect();
		string newKey = data.key + "_new";
		if(PlayerPrefs.GetInt(newKey, 0) > 0)
		{
			PlayerPrefs.SetInt(newKey, 0);
			// The global NewItemCount drops by one for each cleared flag and is held at zero, so a
			// count of 0 stays 0 instead of becoming -1.
			int newItemCount = PlayerPrefs.GetInt("NewItemCount", 0) - 1;
			if(newItemCount < 0)
			{
				newItemCount = 0;
			}
			PlayerPrefs.SetInt("NewItemCount", newItemCount);
		}
		StartRotation();
	}

	public override void DidDeselect ()
	{
		base.DidDeselect();
		StopRotation();
	}

	public override void AdjustModelSizeImmediate (float ratio)
	{
		base.AdjustModelSizeImmediate(ratio);
		// A ratio of 0 gives the selected look and 1 the unselected look. Particle start size is
		// 70 - 60 * ratio, so it is 70 at 0, 40 at 0.5 and 10 at 1.
		characterModel.transform.localPosition = Vector3.Lerp(_adjustedModelPositionSelected, _adjustedModelPositionDeselected, ratio);
		characterModel.transform.localScale = Vector3.Lerp(modelScaleSelected, modelScaleUnselected, ratio);
		if(particle != null)
		{
			particle.transform.localScale = Vector3.Lerp(Vector3.one * 330, Vector3.one * 250, ratio);
			particle.GetComponent<ParticleSystem>().startSize = 70 - 60 * ratio;
		}
		if(newBadge.activeSelf)
		{
			newBadge.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.45f, ratio);
		}
	}

	public void StartRotation()
	{
		if(rotateRoutine != null)
		{
			// Any spin or return-to-center already running is stopped first, so two routines never
			// turn the model at once.
			StopCoroutine(rotateRoutine);
		}
		rotateRoutine = StartCoroutine(RotateModelContinuous());
	}

	private IEnumerator RotateModelContinuous()
	{
		while(true)
		{
			// Turns 90 degrees per second about Y regardless of frame rate, until the routine is
			// stopped.
			Vector3 rotateVector = new Vector3(0, 90, 0);
			characterModel.transform.Rotate(rotateVector * Time.deltaTime);
			yield return null;
		}
	}

	private IEnumerator RotateModelToCenter()
	{
		float duration = 0.25f;
		float currentTime = 0;
		Quaternion originalRotation = characterModel.transform.localRotation;
		while(currentTime < duration)
		{
			// Lerps from the current pose to the rest pose over 0.25 s. The final assignment lands
			// exactly on the rest pose, because the loop ends before t reaches 1.
			characterModel.transform.localRotation = Quaternion.Lerp(originalRotation, defaultRotation, currentTime / duration);
			currentTime += Time.deltaTime;
			yield return null;
		}
		characterModel.transform.localRotation = defaultRotation;
	}

	public void StopRotation()
	{
		if(rotateRoutine != null)
		{
			StopCoroutine(rotateRoutine);
		}
		// Unity does not allow StartCoroutine on an inactive object, so a hidden cell simply stops
		// spinning without easing back.
		if(isActiveAndEnabled)
		{
			rotateRoutine = StartCoroutine(RotateModelToCenter());
		}
	}
}
