/*
 * Picks a uniformly random entry from keys on each GetKey call, falling back to the inherited key
 * when keys is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lanretor.Recycler
{
	public class RandomRecyclablePlacer : RecyclablePlacer
	{
		public List<string> keys;
		public override string GetKey()
		{
			if (keys.Count > 0)
			{
				return keys[UnityEngine.Random.Range(0, keys.Count)];
			}
			return base.GetKey();
		}
	}
}
