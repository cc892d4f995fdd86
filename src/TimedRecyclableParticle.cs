/*
 * Adds particle playback to timed recycling: plays on spawn and stops on recycle, after the base
 * handling runs.
 */
using UnityEngine;

public class TimedRecyclableParticle : TimedRecycle {
	private ParticleSystem particles;

	protected override void Awake()
	{
		base.Awake ();
		particles = this.GetComponent<ParticleSystem>();
	}

	protected override void DidRecycle()
	{
		base.DidRecycle ();
		particles.Stop();
	}

	protected override void DidSpawn()
	{
		base.DidSpawn ();
		particles.Play();
	}
}
