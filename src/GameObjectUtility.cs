/*
 * Recursive helpers for a transform tree: one sets a layer on an object and all its descendants,
 * the other finds the first descendant whose name matches a regular expression.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public static class GameObjectUtility
{
	public static void SetLayersRecursively(this GameObject obj, int layer)
	{
		obj.layer = layer;
		
		foreach(Transform child in obj.transform)
		{
			child.gameObject.SetLayersRecursively(layer);
		}
	}
	
	public static Transform FindNameRecursively(Transform trans, string regexPattern)
	{		
		//recursion within direct child scope
		foreach(Transform child in trans)
		{
			// IsMatch finds the pattern anywhere in the name, so "Hand" matches "LeftHand_01"; use
			// ^ and $ for exact names. The root itself is never tested.
			if(Regex.IsMatch(child.name, regexPattern))
			{
				return child;
			}
 
			var deepDiveResult = FindNameRecursively(child, regexPattern);
			// Unity's implicit bool conversion is false for null and for destroyed objects.
			if(deepDiveResult)
			{
				return deepDiveResult;
			}
		}
		
		//recursion outside of direct child scope
		foreach(Transform child in trans)
		{
			var deepDiveResult = FindNameRecursively(child, regexPattern);
			if(deepDiveResult)
			{
				return deepDiveResult;
			}
		}
		
		return null;
	}
}
