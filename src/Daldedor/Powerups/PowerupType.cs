/*
 * The five power-up kinds, numbered from 0 in the order listed.
 */
namespace Daldedor.Powerups
{
    public enum PowerupType
    {
        CoinMagnet,
        CoinShower,
        ExtraLife,
        SlowMotion,
        SpeedBoost
    }
}
