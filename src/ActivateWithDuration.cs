/*
 * Shows exactly one object of obs at a time, switching to the next one every duration seconds
 * after delay and wrapping back to the first.
 */
using UnityEngine;

public class ActivateWithDuration : MonoBehaviour 
{
	public float duration = 2f;
	public float delay;
	public GameObject[] obs;

	int index = 0;

	// Use this for initialization
	void Start () 
	{
		// The immediate call activates obs[0] before the first scheduled switch; obs needs at
		// least one element.
		Toggle();
		InvokeRepeating("Toggle", delay, duration);
	
	}
	

	void Toggle()
	{
		foreach(GameObject ob in obs)
		{
			ob.SetActive(false);
		}
		obs[index].SetActive(true);
		// With three objects, index 2 becomes 3 % 3 = 0.
		index = ++index % obs.Length;
	}
}
