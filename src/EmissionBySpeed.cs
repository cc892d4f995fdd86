/*
 * Each physics step maps the rigidbody's speed through a curve to the particle system's emission
 * rate.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class EmissionBySpeed : MonoBehaviour
{
	private ParticleSystem particles;
	public Rigidbody movementBody;
	public AnimationCurve speedCurve;
	public Vector2 spawnRange;
	public float speedMultiplier = 1f;
	public bool IsEnabled = true;

	void Start()
	{
		this.particles = GetComponent<ParticleSystem>();
	}

	void FixedUpdate()
	{
		if(this.IsEnabled)
		{
			var vel = this.movementBody.velocity;
			float magnitude = vel.magnitude;

			// speedMultiplier is the speed at which the curve input reaches 1: speed 5 with a
			// multiplier of 10 gives 0.5, and a linear curve with spawnRange (0, 20) then yields
			// 10.
			float clampedValue = Mathf.Clamp(magnitude/this.speedMultiplier, 0, 1);
			float evalField = this.speedCurve.Evaluate(clampedValue);

			float spawnvalue = Mathf.Lerp(spawnRange.x, spawnRange.y, evalField);

			this.SetSpawnRate(spawnvalue);
		}
	}

	void SetSpawnRate(float spawnRate)
	{
		// The emission module writes through to the particle system, so it does not need to be
		// assigned back.
		var emissionModule = this.particles.emission;

		emissionModule.rate = new ParticleSystem.MinMaxCurve(spawnRate);
	}
}
