/*
 * Shows the boat's life, distance and coin count as text; each setter writes one value to its Text
 * field, formatted by that value's default ToString.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoatUI : MonoBehaviour {

  
    public Text lifeText;
    public Text distanceText;
    public Text coinsText;



    public void SetLife(float life)
    {
        lifeText.text = "" + life;
    }

    public void SetDistance(float distance)
    {
        distanceText.text = "" + distance;
    }

    public void SetCoins(int coins)
    {
        coinsText.text = "" + coins;
    }
}
