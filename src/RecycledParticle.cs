/*
 * Replays this object's particle system each time its Recyclable is spawned from the pool; the
 * handler is attached in Awake and detached in OnDestroy.
 */
using UnityEngine;

public class RecycledParticle : MonoBehaviour
{
    public Lanretor.Recycler.Recyclable recyclable;

    void Awake()
    {
        recyclable.OnSpawnDelegate += OnParticleSpawn;
    }
    void OnDestroy()
    {
        recyclable.OnSpawnDelegate -= OnParticleSpawn;
    }

    void OnParticleSpawn()
    {
        GetComponent<ParticleSystem>().Play();
    }
}
