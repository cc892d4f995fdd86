/*
 * Base asset whose progress defaults to zero; subclasses override GetProgress.
 */
using System;
using UnityEngine;

namespace Stats
{
	[Serializable]
	public class StringConditionGroup : ScriptableObject
	{
		public virtual int GetProgress()
		{
			return 0;
		}
	}
}
