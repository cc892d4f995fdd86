/*
 * Singleton entry point that positions the shared CoinRewardBurst and plays it. Start caches the
 * world position of the CoinFrame's coin image, and SpawnCoinBurst uses it as the flight target.
 * SpawnCoinBurstToLocation takes an explicit target instead. Start must run before SpawnCoinBurst,
 * or the coins fly to the origin.
 */
using UnityEngine;

using Lanretor.Util;

public class CoinBurstSpawner : SingletonBehaviour<CoinBurstSpawner>
{
    [SerializeField]
    CoinRewardBurst _coinRewardBurst;

    Vector3 m_coinFramePosition;

    void Start()
    {
        m_coinFramePosition = FindObjectOfType<CoinFrame>().coinImage.transform.position;
    }

    public float coinBurstDuration
    {
        get
        {
            return 0.85f;
        }
    }

    public void SpawnCoinBurst(Vector3 p_position, double p_coinsToGrant)
    {
        _coinRewardBurst.transform.position = p_position;

        _coinRewardBurst.PlayParticles(m_coinFramePosition, p_coinsToGrant);
    }

    public void SpawnCoinBurstToLocation(Vector3 p_position, double p_coinsToGrant, Vector3 targetLocation)
    {
        _coinRewardBurst.transform.position = p_position;

        _coinRewardBurst.PlayParticles(targetLocation, p_coinsToGrant);
    }
}
