/*
 * Relays Attack to the nearest HippoObstacle on this object or its parents, if there is one.
 */
using Daldedor.MapGeneration;
using UnityEngine;

public class HippoForwader : MonoBehaviour
{
	public void Attack () {
        var hippo = GetComponentInParent<HippoObstacle>();
        if(hippo)
        {
            hippo.Attack();
        }
	}
	
}
