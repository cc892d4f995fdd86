/*
 * A field-only PropertyAttribute with no data, usable as a marker on serialized fields.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class LayerAttribute : PropertyAttribute
{
	public LayerAttribute()
	{
		
	}
}
