/*
 * Carousel cell that holds one data object and reacts to its distance from center and to being
 * centered. The owning frame calls AdjustModelSizeImmediate with a 0-to-1 ratio while scrolling,
 * and UpdateCentered when the nearest cell changes. An optional particle plays only while the cell
 * is centered and is returned to ObjectRecycler when the cell is recycled.
 */
using EnhancedUI.EnhancedScroller;
using Lanretor.Recycler;
using Lanretor.Singletons;
using UnityEngine;
using UnityEngine.UI;

public class RMScrollableItem<T> : ScrollableItem where T : UnityEngine.Object
{
	public static float MIN_OUTLINE_SIZE = 0;
	public static float MAX_OUTLINE_SIZE = 4;

	public T data;

	[SerializeField]
	protected Image lockImage;
	[SerializeField]
	protected Image bgGradient;

	[SerializeField]
	protected bool useGradient = true;

	protected CharacterSkinPlacer skinPlacer;

	[SerializeField]
	protected Transform shineBackground;
	[SerializeField]
	protected Vector2 shineScale;

	[SerializeField]
	protected Image shineImage;

	protected ParticleSystem particle;

	public bool _isCentered;
	public bool IsCentered
	{
		get
		{
			return _isCentered;
		}
		set
		{
			_isCentered = value;
		}
	}

	public virtual void AdjustModelSizeImmediate(float ratio)
	{
		// Ratio 0 (at center) gives the shine shineScale.x, a gradient scale of 0.8 and a white
		// lock at 0.75. Ratio 1 gives shineScale.y, a gradient shrunk to zero and a grey lock at
		// 0.5. Lerp clamps the ratio to the 0 to 1 range.
		shineBackground.localScale = Vector3.Lerp(Vector3.one * shineScale.x, Vector3.one * shineScale.y, ratio);
		bgGradient.transform.localScale = Vector3.Lerp(Vector3.one * 0.8f, Vector3.one * 0.0f, ratio);

		// The lock is resized and tinted only while it is active.
		if (lockImage.gameObject.activeSelf)
		{
			lockImage.transform.localScale = Vector3.Lerp(Vector3.one * 0.75f, Vector3.one * 0.5f, ratio);
			lockImage.color = Color.Lerp(Color.white, Color.grey, ratio);
		}
	}


	public override void RecycleView()
	{
		base.RecycleView();
		RecycleParticles();
	}

	protected virtual void RecycleParticles()
	{
		if (particle != null && particle.gameObject != null)
		{
			if (particle.gameObject == null)
			{
				Debug.LogError("I AM ERRORING");
			}
			// The particle goes back to the pool and the reference is cleared, so later
			// UpdateCentered calls skip it.
			ObjectRecycler.Instance.Despawn(particle.gameObject);
			particle = null;
		}
	}

	public virtual T GetData()
	{
		return data;
	}

	public virtual void SetGradientColor(Color color)
	{
		bgGradient.color = color;
	}

	public virtual void SetInactiveColor(Color color)
	{
		shineImage.color = color;
	}


	public virtual void RecheckCentered()
	{
		// Reapplies the stored flag to restart or stop the particle.
		UpdateCentered(_isCentered);
	}

	public virtual void UpdateCentered(bool isCentered)
	{
		_isCentered = isCentered;
		if (particle != null)
		{
			// Stop plus Clear also removes particles already emitted, not only new emission.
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
}
