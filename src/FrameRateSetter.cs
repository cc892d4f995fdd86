using UnityEngine;

public class FrameRateSetter : MonoBehaviour {

	[SerializeField]
	private int targetFrameRate;

	// Use this for initialization
	void Start () {
		// Applied once at start; a later change to the field has no effect until Start runs again.
		Application.targetFrameRate = targetFrameRate;
	}
}
