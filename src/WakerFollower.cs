/*
 * Each frame picks one transform from the list, the leftmost or rightmost by world x depending on
 * the flags, and hands it to the WakeMaker on this object as its target.
 */
using UnityEngine;

/// <summary>
/// Moves a transforms position based on another set of transforms.
/// </summary>
[RequireComponent(typeof(WakeMaker))]
public class WakerFollower : MonoBehaviour
{
    public bool keepLeft;
    public bool keepRight;
    public Transform[] transforms;
    WakeMaker maker;

    void Start()
    {
        maker = GetComponent<WakeMaker>();
    }

    public void Update()
    {
        Transform target = null;
        // The first entry is the starting pick. With both flags set, each candidate is tested for
        // left and then right; with neither set, the first entry wins. An empty array leaves the
        // maker's target unchanged.
        foreach (var t in transforms)
        {
            if (target == null)
            {
                target = t;
            }
            else
            {
                if (keepLeft)
                {
                    if (t.position.x < target.position.x)
                    {
                        target = t;
                    }
                }
                if (keepRight)
                {
                    if (t.position.x > target.position.x)
                    {
                        target = t;
                    }
                }
            }
            maker.target = target;
        }
    }
}
