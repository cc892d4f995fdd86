/*
 * Counts life down by the frame time and hands the object back to ObjectRecycler once it drops
 * below zero. Because ResetTimer is subscribed to the recyclable's spawn delegate, each reuse
 * starts a full countdown again, and OnDestroy removes that subscription.
 */
using UnityEngine;
using Lanretor.Recycler;

public class RecyclerTimedLife : MonoBehaviour
{
    public float life;
    public Recyclable recyclable;
    private float currentLife;

    private void Awake()
    {
        ResetTimer();
        if (recyclable)
        {
            recyclable.OnSpawnDelegate += ResetTimer;
        }
    }

    void OnDestroy()
    {
        if (recyclable)
        {
            recyclable.OnSpawnDelegate -= ResetTimer;
        }
    }

    // Update is called once per frame
    void Update()
    {
        currentLife -= Time.deltaTime;
        if (currentLife < 0)
        {
            ObjectRecycler.Instance.Despawn(this.gameObject);
        }
    }

    private void ResetTimer()
    {
        currentLife = life;
    }
}
