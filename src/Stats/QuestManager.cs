/*
 * Declares an empty QuestManager class with no fields or methods.
 */
using Lanretor.Util;
using UnityEngine;

namespace Stats
{	
	public class QuestManager
	{
	}
}
