/*
 * Instantiates the small splash prefab whenever something enters this trigger. The splash is
 * placed at the point on this collider's bounds nearest the other object's position, with its
 * height set to 0.05.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class WaterCollision : MonoBehaviour
{
    public GameObject bigSplashPrefab;
    public GameObject smallSplashPrefab;

    Collider collider;

    float splashHeight = 0.05f;

    void Start()
    {
        collider = GetComponent<Collider>();
    }

    private void OnTriggerEnter(Collider otherCollider)
    {
        GameObject newSplash = Instantiate(smallSplashPrefab);
        Vector3 point = collider.ClosestPointOnBounds(otherCollider.transform.position);
        point.y = splashHeight;
        newSplash.transform.position = point;
    }
}
