/*
 * Keeps a trail of sampled positions, newest first, and trims the oldest once the total length
 * exceeds behindDistance. Each item stores the length of its segment to the next-older item.
 * CalculatePointBehind walks this trail from a live position to find the point a given path length
 * back.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DistanceList {
	List<DistanceItem> distances;
	private float currentDistance;
	public float behindDistance;

	public DistanceList(){
		distances = new List<DistanceItem> ();
        currentDistance = 0;
	}

    public float CurrentDistance { get => currentDistance; set => currentDistance = value; }

    public DistanceItem ItemForIndex(int index)
    {
        return distances[index];
    }

    public int Count
    {
        get
        {
            return distances.Count;
        }
    }

	public void AddPoint(Vector3 point){
        if (distances.Count > 0)
        {
            var first = distances[0];
            var distance = first.DistanceFrom(point);
            // Each item's distance is its segment to the previous newest point; ratio is the
            // reciprocal, so a leftover length times ratio gives a lerp fraction.
            distances.Insert(0, new DistanceItem(point, 
                             distance, 1f / distance));
            currentDistance += distance;

        }
        else {
            distances.Insert(0, new DistanceItem(point, 0, 0));
        }
        // Drops the oldest point while the length without its segment stays above behindDistance.
        // With behindDistance 10 and four segments of 4, one is dropped (16 to 12); dropping the
        // next would leave 8, so trimming stops.
        if(currentDistance > behindDistance){
			DistanceItem current;
			var count = distances.Count;
            for (int i = count - 1; i - 1 >= 0; i--){
				current = distances[i - 1];
				if(currentDistance - current.distance > behindDistance){
					currentDistance -= current.distance;
					distances.RemoveAt(i);
					continue;
				} else {
					break;
				}
			}
		}
    }
		

    public void ClearList(){
        distances.Clear();
        currentDistance = 0;
    }

    public Vector3 CalculatePointBehind(float distance, Vector3 point)
    {
        // Returns Vector3.zero while the trail is not longer than the requested distance.
        if (currentDistance > distance)
        {
            // The first stretch runs from the live position to the newest sample.
            var boatDistance = Vector3.Distance(point, distances[0].point);
            if (distance <= boatDistance)
            {
                var value = distance / boatDistance;
                return Vector3.Lerp(point, distances[0].point, value);
            }

            distance -= boatDistance;
            for (int i = 0; i < distances.Count; i++)
            {
                if (distance <= distances[i].distance)
                {
                    // Its between point at i and i +1 
                    var d = distance * distances[i].ratio;
                    // With 2 units left on a segment of length 4, d = 2 * 0.25 = 0.5, the
                    // segment's midpoint.
                    return Vector3.Lerp(distances[i].point, distances[i + 1].point, d);
                }
                distance -= distances[i].distance;
            }


            return distances[distances.Count - 1].point;
        }
        return Vector3.zero;
    }
}

[System.Serializable]
public struct DistanceItem
{
    public Vector3 point;
    public float distance;
    public float ratio;

    public DistanceItem(Vector3 point, float distance, float ratio)
    {
        this.point = point;
        this.distance = distance;
        this.ratio = ratio;
    }

    public float DistanceFrom(Vector3 point)
    {
        return Vector3.Distance(this.point, point);
    }
}
