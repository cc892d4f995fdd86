using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Lanretor.Recycler;

/// <summary>
/// An empty component with no behaviour yet.
/// </summary>
public class RivrEmote : MonoBehaviour
{
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
