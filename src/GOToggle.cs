/*
 * Keeps two groups of objects in opposite states. Activate(true) enables the on list and disables
 * the off list, and Activate(false) does the reverse. Nothing changes unless shouldToggle is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class GOToggle : MonoBehaviour
{
	[SerializeField]
	private List<GameObject> onObj;
	[SerializeField]
	private List<GameObject> offObj;

	public bool shouldToggle;

	public void AddOnObject(GameObject obj)
	{
		if (onObj == null)
		{
			onObj = new List<GameObject>();
		}
		onObj.Add(obj);
	}

	public void AddOffObject(GameObject obj)
	{
		if (offObj == null)
		{
			offObj = new List<GameObject>();
		}
		offObj.Add(obj);
	}

	public void Activate(bool isActive)
	{
		if (!shouldToggle)
			return;

		foreach (GameObject obj in onObj)
		{
			obj.SetActive(isActive);
		}

		foreach (GameObject obj in offObj)
		{
			obj.SetActive(!isActive);
		}
	}

}
