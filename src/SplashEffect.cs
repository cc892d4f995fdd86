/*
 * Acts as a water trigger volume that spawns pooled splash effects at the surface height
 * ySpawnPos. Entering objects with a Splasher get a splash from their own key, throttled per
 * splasher. Leaving objects with an ExitSplasher get an exit effect that is recycled after one
 * second.
 */
using UnityEngine;
using Common.Audio;
using Lanretor.Recycler;

public class SplashEffect : MonoBehaviour
{
    public float ySpawnPos;
    public float spawnSpacing = 0.1f;


    public virtual void OnTriggerEnter(Collider collider)
    {
        if (collider.GetComponent<Splasher>() != null)
        {
            Splasher splasher = collider.GetComponent<Splasher>();
            // With spawnSpacing 0.1 and a last spawn at time 2.0, the next splash can start only
            // after time 2.1; the time is recorded even when no sound plays.
            if (splasher.lastSpawnTime + spawnSpacing < Time.time)
            {
                if (splasher.playSfx)
                {
                    AudioManager.Instance.PlaySFX(AudioId.WaterPlop);
                }
                splasher.lastSpawnTime = Time.time;
                var obj = ObjectRecycler.Instance.Spawn(splasher.splashKey);

                var spawnPosition = collider.transform.position;
                spawnPosition.y = ySpawnPos;

                obj.transform.position = spawnPosition;
            }
        }
    }

    public virtual void OnTriggerExit(Collider collider)
    {
        if (collider.GetComponent<ExitSplasher>() != null)
        {
            ExitSplasher splasher = collider.GetComponent<ExitSplasher>();

            GameObject effect = ObjectRecycler.Instance.Spawn(splasher.exitSplashEffect);
            Vector3 position = collider.transform.position;
            position.y = ySpawnPos;
            effect.transform.position = position;

            effect.GetComponent<Recyclable>().DelayedRecycling(1f);

            
        }
    }

    public void ResetSplasher()
    {

    }
}
