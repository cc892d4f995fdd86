using Lanretor.Util;
using UnityEngine;

[System.Serializable]
public class RMResources
{
	// resource types
	private double _gachapons;
	/// <summary>
	/// Coins and gachapons are plain doubles, while premium and piggy coins use EncryptedInt.
	/// </summary>
	private double _coins;
	private EncryptedInt _premium;
    private EncryptedInt _piggyCoins;

    private bool _coinMult;

    // constructor
    public RMResources ()
    {
        _gachapons = 0;
        _coins = 0;
        _premium = new EncryptedInt (0);
        // New players start with 300 piggy coins.
        _piggyCoins = new EncryptedInt (300);
        _coinMult = false;
    }

	/// <summary>
	/// Represents the amount of Gachapon currency a player has. This will be called when a daily login occurs
	/// or when a player obtains this reward in Licensed assets (they have a chance to win 1-5 gachapons)
	/// </summary>
	/// <value>Gachapos.</value>
	public double Gachapons{
		get{ return _gachapons; }

		set{ 
			// The equality check only skips identical writes; there is no clamping, so negative
			// values are stored as given.
			if (value != _gachapons) {
				_gachapons = value;
			}
		}
	}

	/// <summary>
	/// Represents the amount of Coin currency a player has. Coins are obtained from playing the game.
	/// </summary>
	/// <value>The coins.</value>
	public double Coins{
		get{ return _coins; }

		set{
			if (value != _coins) {
				_coins = value;
			}
		}
	}

	/// <summary>
	/// Represents the amount of Premium currency a player has.
	/// </summary>
	/// <value>The premium.</value>
	public int Premium{
		get{ return _premium.Value; }

		set{ 
			if (value != _premium.Value) {
				_premium.Value = value;
			}
		}
	}

    /// <summary>
    /// Represents the amount of piggy bank coins a player has.
    /// </summary>
    /// <value>The piggy coins.</value>
    public int PiggyCoins {
        get { return _piggyCoins.Value; }

        set {
            if (value != _piggyCoins.Value) {
                _piggyCoins.Value = value;
            }
        }
    }

    /// <summary>
    /// Represents a flag of Additional Coinboost
    /// </summary>
    /// <value>The coinMult.</value>
    public bool CoinMult {
        get { return _coinMult; }

        set {
            if (value != _coinMult) {
                _coinMult = value;
            }
        }
    }
}
