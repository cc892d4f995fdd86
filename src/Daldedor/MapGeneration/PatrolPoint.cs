/*
 * Holds a patrol marker transform and a wait time, which is zero when the constructor is given
 * none.
 */
using UnityEngine;

namespace Daldedor.MapGeneration
{
    [System.Serializable]
    public class PatrolPoint
    {
        public Transform marker;
        public float arriveWait;

        public PatrolPoint(Transform marker, float waitTime = 0)
        {
            this.marker = marker;
            arriveWait = waitTime;
        }
    }
}
