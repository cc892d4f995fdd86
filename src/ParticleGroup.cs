using UnityEngine;


/// <summary>
/// Plays and stops several particle systems as one, tracking the state with its own flag.
/// </summary>
public class ParticleGroup : MonoBehaviour {
	public ParticleSystem[] particles;

	bool _isPlaying;
	public bool IsPlaying
	{
		get{ return _isPlaying; }
	}

	public bool IsStopped
	{
		get{ return !_isPlaying; }
	}

	public void Play()
	{
		// Repeated Play calls are ignored until Stop is called.
		if(IsPlaying)
			return;
		foreach(var particle in particles) {
			//clear any previous but not fully seen debris to avoid errors later
			if(particle.isPlaying) {
				// Any system still playing is cleared before restarting, so leftover particles
				// never overlap the new burst.
				particle.Stop();
				particle.Clear();
			}
			particle.Play();
		}
		_isPlaying = true;
	}

	public void Stop()
	{
		if(IsStopped)
			return;
		foreach(var particle in particles) {
			particle.Stop();
		}
		_isPlaying = false;
	}
}
