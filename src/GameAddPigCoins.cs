/*
 * Event that carries a coin amount, fixed at construction and exposed only through a read-only
 * getter.
 */
using Lanretor.Events;

public class GameAddPigCoins : GameEvent
{
    private int _coins;

    public GameAddPigCoins(int coins)
    {
        this._coins = coins;
    }

    public int Coins
    {
        get
        {
            return _coins;
        }
    }
}
