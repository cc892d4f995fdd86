/*
 * Starts the listed particle systems when rowing begins, unless canSpawn is off, and stops them
 * when rowing ends whatever canSpawn is.
 */
using UnityEngine;

public class RowAnimation : MonoBehaviour 
{ 
	public ParticleSystem[] particleSystems;
	public bool canSpawn = true;

	public void BeginRow()
	{
		TriggerParticle(true);
	}

	public void EndRow()
	{
		TriggerParticle(false);
	}

	private void TriggerParticle(bool isEnabled)
	{
		if (canSpawn && isEnabled)
		{
			foreach (ParticleSystem p in particleSystems)
			{
				p.Play();
			}
		}
		else if (!isEnabled)
		{
			foreach (ParticleSystem p in particleSystems)
			{
				p.Stop();
			}
		}
	}
}
