/*
 * Serializable player statistics: best distance and best coin count, plus three achievement
 * dictionaries keyed by string. The constructor starts both bests at zero and creates empty
 * dictionaries, so callers can add entries immediately.
 */
using System.Collections.Generic;

using UnityEngine;

// ============================================================================ //
// CLASS: RMStats
// . Container for all player's stats related properties that will be saved.
// ============================================================================ //
[System.Serializable]
public class RMStats
{
	private float _bestDistance;
	public float BestDistance 
	{
		get
		{
			return _bestDistance;
		}
		set
		{
			// The setter assigns whenever the value differs and does not keep a maximum, so a
			// lower value replaces the best.
			if (value != _bestDistance) {
				_bestDistance = value;
			}
		}
	}

    private float _bestCoins;
    public float BestCoins
    {
        get
        {
            return _bestCoins;
        }
        set
        {
            if (value != _bestCoins)
            {
                _bestCoins = value;
            }
        }
    }

    
    /* Achievements Data */
    public Dictionary<string,bool> AchClaimStatus;
    public Dictionary<string,double> AchTallies;
    public Dictionary<string,bool> AchCompletionNotified;

    public RMStats()
    {
		_bestDistance = 0;
        _bestCoins = 0;
        AchClaimStatus = new Dictionary<string, bool>();
        AchTallies = new Dictionary<string, double>();
        AchCompletionNotified = new Dictionary<string, bool>();
    }
}
