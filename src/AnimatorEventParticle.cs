/*
 * Exposes a public call that starts the serialized particle system.
 */
using UnityEngine;

public class AnimatorEventParticle : MonoBehaviour
{
	[SerializeField]
	private ParticleSystem particle;

	public void PlayParticle()
	{
		particle.Play();
	}
}
