/*
 * Editor-only debug panel for boat, skin and chase values, driven by keys each frame: R calls
 * Refresh and X shows or hides the panel. Start logs an error every time the component starts.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoatStatsHUD : MonoBehaviour {

	[SerializeField] private GameObject panel;

	[Header ("Boat Speed")]
	[SerializeField] private Text _speedTierIndex;

	[SerializeField] private Text _velocity;

	[Header ("Skin Stats")]
	[SerializeField] private Text _skinName;

	[SerializeField] private Text _speedTiers;

	[Header ("Shark Stuff")]
	[SerializeField] private Text _chaseImmunity;
	[SerializeField] private Text _timeBelowMinimum;
	[SerializeField] private Text _chaseState;
	[SerializeField] private Image _chaseProgress;

	private Boat boat;
	private ChaserGameManager chaserGameManager;
	private bool startReading = false;
	void Start () {
		Debug.LogError ("This script should only be loaded in editor mode.");
	}

	// Update is called once per frame
	void Update () {
		// GetKeyDown is true only in the frame the key goes down, and R is checked first, so
		// pressing R and X in the same frame only refreshes.
		if (Input.GetKeyDown (KeyCode.R)) {
			Refresh ();
		}

		else if (Input.GetKeyDown (KeyCode.X)) {
			ToggleClose ();
		}
	}

	private void Refresh () {
	}

	// Close and open window;
	private void ToggleClose () {
		panel.SetActive(!panel.activeSelf);
		
	}
}
