/*
 * This placer draws its key once in Start from a WeightedRandomizer filled with the string-int
 * pairs in list, before the base Start may call Replace.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Lanretor.Util;

namespace Lanretor.Recycler
{
	[ExecuteInEditMode]
	public class WeightedPlacer : RecyclablePlacer
	{
		public List<StringIntPair> list;
		
		public override void Start()
		{
			WeightedRandomizer<string> rand = new WeightedRandomizer<string>();
			foreach (StringIntPair pair in list)
			{
				rand.AddOption(pair.key, pair.value);
			}
			// key must be set before base.Start, because Replace reads it through GetKey.
			key = rand.GetOne();

			base.Start();
		}
	}

	[Serializable]
	public class StringIntPair
	{
		public string key;
		public int value;
		
		public StringIntPair(string key, int value)
		{
			this.key = key;
			this.value = value;
		}
	}
}
