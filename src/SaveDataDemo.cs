/*
 * Save data for the demo, built on PlayFabData. Counters are held in EncryptedInt, alongside audio
 * settings, power-up quantities and character entries. Init fills defaults, including three
 * power-ups. GetUserData flattens coins, power-ups and settings into string key/value pairs, and
 * IngestUserData reads back only those keys that are present. DailiesEarned, MembershipType,
 * CoinRestockTimer and Characters are not part of that user-data dictionary.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Lanretor.PlayFab;
using Lanretor.Util;
using UnityEngine;
using PlayFab.ClientModels;

[Serializable]
public class SaveDataDemo : PlayFabData
{
	private EncryptedInt _coins;
	private EncryptedInt _dailesEarned;
	private EncryptedInt _membershipType;
	private float _coinRestockTimer;
	
	private List<EncryptedInt> _powerUps;
	
	private bool _isMusicEnabled;
	private bool _isSFXEnabled;
	
	private List<FieldDataDemo> _characters;
	
	public int Coins {
		get {
			return _coins.Value;
		}
		set {
			if (value != _coins.Value) {
				_coins.Value = value;
				// In a setter, GetCurrentMethod().Name is "set_Coins". Substring(4) strips "set_",
				// so the notification carries "Coins". It fires only when the value differs.
				NotifyPropertyChanged (MethodBase.GetCurrentMethod ().Name.Substring (4));
			}
		}
	}
	
	public int DailiesEarned {
		get {
			return _dailesEarned.Value;
		}
		set {
			if (value != _dailesEarned.Value) {
				_dailesEarned.Value = value;
				NotifyPropertyChanged (MethodBase.GetCurrentMethod ().Name.Substring (4));
			}
		}
	}

	public int MembershipType {
		get {
			return _membershipType.Value;
		}
		set {
			if (value != _membershipType.Value) {
				_membershipType.Value = value;
				NotifyPropertyChanged (MethodBase.GetCurrentMethod ().Name.Substring (4));
			}
		}
	}
	
	public float CoinRestockTimer {
		get {
			return _coinRestockTimer;
		}
		set {
			// Unlike the EncryptedInt properties, this setter and the two bool setters below raise
			// no change notification.
			if (value != _coinRestockTimer) {
				_coinRestockTimer = value;
			}
		}
	}
	
	public List<EncryptedInt> PowerUps {
		get {
			// Returns the live list, so callers can edit entries directly without any
			// notification.
			return _powerUps;
		}
	}
	
	public int GetPowerUp (int powerUpNumber)
	{
		// powerUpNumber must be within the list; after Init that means 0 to 2. Anything else
		// throws ArgumentOutOfRangeException.
		return _powerUps [powerUpNumber].Value;
	}
	
	public void SetPowerUp (int powerUpNumber, int value)
	{
		_powerUps [powerUpNumber].Value = value;
	}
	
	public bool IsMusicEnabled {
		get {
			return _isMusicEnabled;
		}
		set {
			if (value != _isMusicEnabled) {
				_isMusicEnabled = value;
			}
		}
	}
	
	public bool IsSFXEnabled {
		get {
			return _isSFXEnabled;
		}
		set {
			if (value != _isSFXEnabled) {
				_isSFXEnabled = value;
			}
		}
	}

	public List<FieldDataDemo> Characters {
		get {
			return _characters;
		}
	}
	
	protected override void Init ()
	{
		Debug.Log ("Initializing save data with default values");
		_coins = new EncryptedInt (0);
		_powerUps = new List<EncryptedInt> ();
		_isMusicEnabled = true;
		_isSFXEnabled = true;
		_dailesEarned = new EncryptedInt(0);
		_membershipType = new EncryptedInt(0);
		// Seeds power-ups 10, 5 and 12 at indices 0, 1 and 2.
		AddDemoData ();
	}
	
	private void AddDemoData ()
	{
		_powerUps.Add (new EncryptedInt (10));
		_powerUps.Add (new EncryptedInt (5));
		_powerUps.Add (new EncryptedInt (12));
	}
	
	private string GetPowerUpsJSON ()
	{
		// Keys are list positions as strings; the defaults serialize as {"0":10,"1":5,"2":12}.
		Dictionary<string, int> dict = new Dictionary<string, int> ();
		int i = 0;
		foreach (EncryptedInt powerUp in _powerUps) {
			dict.Add (Convert.ToString (i), powerUp.Value);
			i++;
		}

		return MiniJSON.Json.Serialize (dict);
	}
	
	private void IngestPowerUpsJSON (string jsonString)
	{
		Dictionary<string, object> dict = MiniJSON.Json.Deserialize (jsonString) as Dictionary<string, object>;
		
		Debug.Log ("the type is: " + dict.GetType ());
		
		foreach (KeyValuePair<string, object> powerUp in dict) {
			Debug.Log ("the key: " + powerUp.Key + " qty: " + powerUp.Value);
			// Writes into existing entries by key, so a key at or past the list's count throws.
			// Entries whose key is absent keep their current value.
			_powerUps [Convert.ToInt32 (powerUp.Key)].Value = Convert.ToInt32 (powerUp.Value);
		}
	}
	
	private string GetSettingsJSON ()
	{
		Dictionary<string, int> dict = new Dictionary<string, int> ();
		// Booleans are stored as 1 or 0, e.g. {"music":1,"sfx":1}. IngestSettingsJSON turns them
		// back with Convert.ToBoolean, where nonzero means true.
		dict.Add ("music", Convert.ToInt32 (_isMusicEnabled));
		dict.Add ("sfx", Convert.ToInt32 (_isSFXEnabled));
		
		return MiniJSON.Json.Serialize (dict);
	}
	
	private void IngestSettingsJSON (string jsonString)
	{
		Debug.Log ("HERE");
		
		Dictionary<string, object> dict = MiniJSON.Json.Deserialize (jsonString) as Dictionary<string, object>;
		
		foreach (KeyValuePair<string, object> setting in dict) {
			Debug.Log ("the key: " + setting.Key + " qty: " + setting.Value);
		}
		
		// Both keys are required; a missing one throws KeyNotFoundException.
		_isMusicEnabled = Convert.ToBoolean (dict ["music"]);
		_isSFXEnabled = Convert.ToBoolean (dict ["sfx"]);
	}
	
	private string GetCharactersJSON ()
	{
		List<string> list = new List<string> ();
		foreach (FieldDataDemo character in _characters) {
			// Each character supplies its own serialized string. The ingest side deserializes them
			// back into the existing entries in the same order.
			list.Add (character.SerializedValue);
		}
		
		return MiniJSON.Json.Serialize (list);
	}
	
	private void IngestCharactersJSON (string jsonString)
	{
		List<string> list = MiniJSON.Json.Deserialize (jsonString) as List<string>;
		
		int i = 0;
		foreach (string character in list) {
			_characters [i].Deserialize (character);
			i++;
		}
	}
	
	public override Dictionary<string, string> GetUserData ()
	{
		Dictionary<string, string> dict = new Dictionary<string, string> ();
		
		// Only coins, power-ups and settings are sent; coins are written as a decimal string.
		dict.Add ("Coins", _coins.Value.ToString ());
		dict.Add ("PowerUps", GetPowerUpsJSON ());
		dict.Add ("Settings", GetSettingsJSON ());
		return dict;
	}
	
	public override void IngestUserData (Dictionary<string, UserDataRecord> userData)
	{
		// The base runs first; the keys below are then applied over it.
		base.IngestUserData (userData);
		
		UserDataRecord coins;
		// Each key is optional. An absent key leaves the current value untouched.
		if (userData.TryGetValue ("Coins", out coins)) {
			_coins.Value = Convert.ToInt32 (coins.Value);
		}
		
		UserDataRecord powerUps;
		if (userData.TryGetValue ("PowerUps", out powerUps)) {
			IngestPowerUpsJSON (powerUps.Value);
		}
		
		UserDataRecord settings;
		if (userData.TryGetValue ("Settings", out settings)) {
			IngestSettingsJSON (settings.Value);
		}
	}
	
	protected override void PreSerialize ()
	{
		base.PreSerialize();
		Debug.Log("the coins: " + Coins);
		Debug.Log("the dailies: " + DailiesEarned);
		Debug.Log("the membership: " + MembershipType);
	}
	
	protected override void PostDeserialize ()
	{
		// Logs the restored state after the base class finishes deserializing.
		base.PostDeserialize();
		Debug.Log ("Save data deserialized");
		Debug.Log ("Coins: " + _coins.Value);
		
		Debug.Log ("PowerUps:");
		foreach (EncryptedInt powerUp in _powerUps) {
			Debug.Log ("Qty: " + powerUp);
		}
		
		Debug.Log ("Coins Timer: " + _coinRestockTimer);
		
		Debug.Log ("Music Enabled: " + _isMusicEnabled);
		Debug.Log ("SFX Enabled: " + _isSFXEnabled);
	}
}
