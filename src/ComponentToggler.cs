/*
 * Keeps two sets of behaviours in opposite enabled states: Start applies the inspector value and
 * Toggle flips it, so value true enables onToggle and disables offToggle.
 */
using UnityEngine;

public class ComponentToggler : MonoBehaviour
{
	public Behaviour[] onToggle;
	public Behaviour[] offToggle;

	public bool value = true;

	void Start()
	{
		SetValue(value);
	}

	void SetValue(bool toggle)
	{
		value = toggle;
		foreach(var behaviour in onToggle)
		{
			behaviour.enabled = toggle;
		}

		foreach(var behaviour in offToggle)
		{
			behaviour.enabled = !toggle;
		}
	}

	public void Toggle()
	{
		SetValue(!value);
	}
}
