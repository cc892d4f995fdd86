using System;
using UnityEngine;

/// <summary>
/// Trial切符好感度（？）
/// </summary>
[Serializable]
public class RMTrialInfo
{
    // whether player is actively trying a character
    private bool _isTrying;

    // whether player has tried the offered character yet
    private bool _hasTried;

    // how long until trial period is over
    private int _triesLeft;

    // how long until next trial is added to the queue
    private int _gamesUntilTrial;

    // transient but needs to be saved
    private string _lastTrialDate;

    // the next character to be offered for trial
    private string _trialCharacterKey = "default";
    private string _trialSkinKey = "default";

    /// <summary>
    ///　The constructor of a class for trial information
    /// </summary>
    public RMTrialInfo ()
    {
        _isTrying = _hasTried = false;
        // The countdown starts at Balance.TRIAL_COUNTER_ACCEPT; _triesLeft starts at zero.
        _gamesUntilTrial = Balance.TRIAL_COUNTER_ACCEPT;
        _trialCharacterKey = "default";
        _trialSkinKey = "default";
        // Set 25 hours back so a check for a day since the last trial passes on a fresh save.
        _lastTrialDate = DateTime.Now.AddHours(-25).ToString ("yyyy-MM-dd\\THH:mm:ss\\Z");
    }

    /// <summary>
    /// プロパティ：トライアルを実施しているかを取得
    /// </summary>
    public bool IsTrying {
        get { return _isTrying; }

        set {
                _isTrying = value;
        }
    }

    /// <summary>
    ///　プロパティ：トライアルの結果の実績
    /// </summary>
    public bool HasTried {
        get { return _hasTried; }

        set {
                _hasTried = value;
        }
    }


    /// <summary>
    /// how long until trial period is over
    /// </summary>
    public int TriesLeft {
        get { return _triesLeft; }

        set {
                _triesLeft = value;
        }
    }

    /// <summary>
    /// GamesUntilTrial
    /// </summary>
    public int GamesUntilTrial
    {
        get { return _gamesUntilTrial; }

        set
        {
                _gamesUntilTrial = value;
        }
    }

    /// <summary>
    /// TrialCharacter
    /// </summary>
    public CharacterSkinItem TrialCharacter
    {
        // Builds a new item on every read; there is no setter, so use SetNextTrialCharacter to
        // change it.
        get { return new CharacterSkinItem(_trialCharacterKey, _trialSkinKey); }
    }

    /// <summary>
    /// LastTrialDate
    /// </summary>
    public DateTime LastTrialDate
    {
        get
        {
            // Throws FormatException if the stored text is malformed.
            return DateTime.ParseExact(_lastTrialDate, "yyyy-MM-dd\\THH:mm:ss\\Z", null);
        }
        set
        {
            if (value.Equals(DateTime.ParseExact(_lastTrialDate, "yyyy-MM-dd\\THH:mm:ss\\Z", null)) == false)
            {
                _lastTrialDate = value.ToString("yyyy-MM-dd\\THH:mm:ss\\Z");
            }
        }
    }

    /// <summary>
    /// SetNextTrialCharacter
    /// </summary>
    /// <param name="characterKey"></param>
    /// <param name="skinKey"></param>
    public void SetNextTrialCharacter(string characterKey,string skinKey)
    {
        // Both keys are stored as given; no check is made that the character or skin exists.
        _trialCharacterKey = characterKey;
        _trialSkinKey = skinKey;
    }
}
