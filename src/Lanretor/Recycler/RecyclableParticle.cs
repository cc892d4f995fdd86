/*
 * Stops its ParticleSystem whenever it is recycled and, if playOnSpawn is set, plays it on spawn;
 * the child flags decide whether child systems follow.
 */
using UnityEngine;

namespace Lanretor.Recycler
{
	[RequireComponent(typeof(ParticleSystem))]
	public class RecyclableParticle : Recyclable
	{
		public bool playOnSpawn;
		
		public bool playChildren = true;
		public bool stopChildren = true;

		public override void OnSpawn()
		{
			base.OnSpawn();
			if (playOnSpawn)
				GetComponent<ParticleSystem>().Play(playChildren);
		}

		public override void OnRecycle()
		{
			base.OnRecycle();
			GetComponent<ParticleSystem>().Stop(stopChildren);
		}
	}
}
