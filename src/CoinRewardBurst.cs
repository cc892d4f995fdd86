/*
 * Plays a coin reward effect: a particle burst plus a ring of pooled UI coin sprites. Each sprite
 * pops outward, then flies to a target while shrinking and fading, and is returned to
 * ObjectRecycler. PlayParticles picks the sprite count from the reward size and starts one
 * CoinFlightCoroutine per sprite. Each coroutine chains two MoveTo legs with different easing
 * functions. m_coinImageList tracks sprites still in flight, so OnEnable can despawn any leftovers
 * and reset the pending reward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lanretor.Recycler;
using Lanretor.Util;

[RequireComponent(typeof(ParticleSystem))]
public class CoinRewardBurst : MonoBehaviour
{
    ParticleSystem m_rootParticleSystem;
    List<GameObject> m_coinImageList;

    double _coinsToGain;

    float _coinBurstDuration;
    public float coinBurstDuration
    {
        get { return _coinBurstDuration; }
    }

    /// <summary>
    /// Reward thresholds for sprite counts; PlayParticles checks them from the highest down.
    /// </summary>
    int[] coinTiers = new int[3] { 200, 500, 1500 };

    void Awake()
    {
        m_rootParticleSystem = GetComponent<ParticleSystem>();
        m_coinImageList = new List<GameObject>();

        // Caching the method groups as delegates avoids creating a new delegate for every MoveTo
        // call.
        expoInDelegate = ExpoEaseIn;
        expoOutDelegate = ExpoEaseOut;
        expoInOutDelegate = ExpoEaseInOut;
        backInDelegate = BackEaseIn;

        _coinBurstDuration = 0.75f;
    }

    void OnEnable()
    {
        // Stops any pending GrantCoins invoke and drops an unpaid reward, so a re-enabled burst
        // starts with no carried-over reward or sprites.
        CancelInvoke("GrantCoins");

        _coinsToGain = 0;

        for (int i = 0; i < m_coinImageList.Count; i++)
        {
            ObjectRecycler.Instance.Despawn(m_coinImageList[i]);
        }

        m_coinImageList.Clear();
    }
  
    public void PlayParticles(Vector3 flightTargetLocation,double p_coinsToAdd = 0)
    {
        m_rootParticleSystem.Play();
        _coinsToGain = p_coinsToAdd;

        int numCoinsToSpawn = 10;

        // Example: 600 coins passes the 500 tier but not 1500, giving 20 sprites; 7 coins gives 7,
        // 50 gives 10, and 0 gives none; a fractional amount like 7.9 truncates to 7.
        if (p_coinsToAdd >= coinTiers[2])
        {
            numCoinsToSpawn = 25;
        }
        else if (p_coinsToAdd >= coinTiers[1])
        {
            numCoinsToSpawn = 20;
        }
        else if (p_coinsToAdd >= coinTiers[0])
        {
            numCoinsToSpawn = 15;
        }
        else if (p_coinsToAdd <= 10)
        {
            numCoinsToSpawn = (int)p_coinsToAdd;
        }
        else
        {
            numCoinsToSpawn = 10;
        }

        for (int i = 0; i < numCoinsToSpawn; i++)
        {

            GameObject cloneCoinSprite = ObjectRecycler.Instance.Spawn("coinSpriteUI");
            cloneCoinSprite.transform.parent = m_rootParticleSystem.transform;
            cloneCoinSprite.transform.localScale = Vector3.one * 0.5f;
            cloneCoinSprite.transform.localPosition = Vector3.zero;
            m_coinImageList.Add(cloneCoinSprite);
            // Spreads the sprites evenly on a ring of radius 0.85 around the emitter: with 20
            // sprites each step is 18 degrees.
            float degAngle = 360f / numCoinsToSpawn;
            float targetX = m_rootParticleSystem.transform.position.x + (Mathf.Cos(degAngle * i * Mathf.Deg2Rad) * 0.85f);
            float targetY = m_rootParticleSystem.transform.position.y + (Mathf.Sin(degAngle * i * Mathf.Deg2Rad) * 0.85f);
            // Sprites stay hidden until their coroutine's random start delay ends.
            cloneCoinSprite.SetActive(false);
            StartCoroutine(CoinFlightCoroutine(cloneCoinSprite, new Vector3(targetX, targetY, -300), flightTargetLocation));
        }
    }

    void GrantCoins()
    {
        if (_coinsToGain > 0)
        {
            PlayerDataManager.Instance.AddCoins(_coinsToGain);
            _coinsToGain = 0;
        }

    }

    IEnumerator CoinFlightCoroutine(GameObject p_coin, Vector3 initialFlightTarget, Vector3 finalFlightTarget)
    {
        // Staggers each coin by up to half a second, so the ring does not appear all at once.
        yield return new WaitForSeconds(Random.Range(0.0f, 0.5f));

        p_coin.SetActive(true);

        yield return StartCoroutine(MoveTo(initialFlightTarget, p_coin.transform, expoOutDelegate, Random.Range(0.25f, 0.35f)));
        // The second leg scales and fades the coin while it heads to the final target.
        yield return StartCoroutine(MoveTo(finalFlightTarget, p_coin.transform, expoInOutDelegate, Random.Range(0.75f, 0.85f), true, true));

        yield return new WaitForSeconds(0.5f);
        // Removing the sprite from the list before despawning keeps OnEnable from despawning the
        // same object again.
        m_coinImageList.Remove(p_coin);
        ObjectRecycler.Instance.Despawn(p_coin);

        yield return null;
    }

    IEnumerator MoveTo(Vector3 p_position, Transform p_objectToMove, EaseFunction p_easing, float p_duration = 1.0f, bool willScale = false, bool willFade = false)
    {
        Vector3 startPos = p_objectToMove.position;
        Vector3 targetPos = p_position;

        Vector3 startingScale = p_objectToMove.localScale;
        // Targets for the optional effects: half the size at the start of the leg, and alpha 0.1.
        Vector3 targetScale = p_objectToMove.localScale * 0.5f;

        float startingAlpha = 1f;
        float endAlpha = 0.1f;

        Image coinImage = p_objectToMove.GetComponent<Image>();

        // Alpha is forced to 1 at the start of each leg, so a sprite faded by an earlier flight is
        // visible again.
        Color imageColor = coinImage.color;
        imageColor.a = startingAlpha;
        coinImage.color = imageColor;

        float elapsedSeconds = 0;

        // On the last frame progress can exceed 1; Vector3.Lerp clamps it, so the coin still ends
        // exactly at the target.
        while (elapsedSeconds < p_duration)
        {
            elapsedSeconds += Time.deltaTime;

            // Fade and shrink start only in the second half of the leg, but Lerp uses the full
            // progress, so the first change lands at the midpoint value: alpha 0.55 at t = 0.5.
            if (willFade && elapsedSeconds / p_duration >= 0.5f)
            {
                imageColor.a = Mathf.Lerp(startingAlpha, endAlpha, elapsedSeconds / p_duration);
                coinImage.color = imageColor;
            }

            if (willScale && elapsedSeconds / p_duration >= 0.5f)
            {
                p_objectToMove.localScale = Vector3.Lerp(startingScale, targetScale, elapsedSeconds / p_duration);
            }

            p_objectToMove.transform.position = Vector3.Lerp(startPos, targetPos, p_easing(elapsedSeconds / p_duration));


            Vector3 coinLocalPos = p_objectToMove.transform.localPosition;
            // Local z is pinned to -20 every frame, overriding the z of the eased world position
            // (the ring targets use -300).
            coinLocalPos.z = -20;
            p_objectToMove.transform.localPosition = coinLocalPos;

            yield return new WaitForEndOfFrame();
        }

        yield return null;
    }

    delegate float EaseFunction(float p_time);

    EaseFunction expoInDelegate;
    float ExpoEaseIn(float p_time)
    {
        // 2^(10(t-1)) gives about 0.001 at t = 0 and 1 at t = 1, so t = 0 is special-cased to
        // return exactly 0.
        return (p_time == 0) ? 0 : Mathf.Pow(2, 10 * (p_time - 1));
    }

    EaseFunction backInDelegate;
    float BackEaseIn(float p_time)
    {
        float s = 1.70158f;
        // Back ease-in with overshoot s = 1.70158: the result dips below 0 early (about -0.1 near
        // t = 0.4) before reaching 1 at t = 1.
        return 1 * (p_time) * p_time * ((s + 1) * p_time - s);
    }

    EaseFunction expoOutDelegate;
    float ExpoEaseOut(float p_time)
    {
        // Mirror of ExpoEaseIn; t = 1 is special-cased because 1 - 2^-10 falls just short of 1.
        return (p_time == 1) ? 1 : -Mathf.Pow(2, -10 * p_time) + 1;
    }

    EaseFunction expoInOutDelegate;
    float ExpoEaseInOut(float p_time)
    {
        if (p_time == 0)
        {
            return 0;
        }

        if (p_time == 1)
        {
            return 1;
        }

        // Doubling t splits the curve into a half-height ease-in followed by a half-height
        // ease-out offset by 0.5; e.g. t = 0.25 becomes 0.5, giving 0.5 * 2^-5 ≈ 0.016.
        if ((p_time /= 0.5f) < 1)
        {
            return 0.5f * Mathf.Pow(2, 10 * (p_time - 1));
        }

        return 0.5f * (-Mathf.Pow(2, -10 * --p_time) + 2);
    }
}
