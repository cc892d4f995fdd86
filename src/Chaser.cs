/*
 * Moves a chasing creature along the boat's recent path and drives its animators through hide,
 * swim, breach and dive triggers. Update samples the boat position into a DistanceList at a fixed
 * poll interval. When following, it places this object and behindTransform a chosen path length
 * back along that trail. ResetGame must run before play, because it creates the trail and takes
 * the boat from GameManager. Attack and EnableAttack share isAttacking to report an attack start
 * and a dodge.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Stats;
using Lanretor.Util;

public class Chaser : MonoBehaviour {
	[Range(0,1)]
	public float chaseProgress = 0;
	public Vector2 chaseDistance;
    public float pollUpdate;
    private float lastUpdate;
    public DistanceList distanceList;
    public Boat boat;
    public Transform behindTransform;
    private Vector3 behindPoint;
    public bool isShown;
    public Vector3 offset = Vector3.zero;
    public int count = 10;
    public bool follow;

    public Animator[] animators;
    public GameObject root;
    public GameObject attackObject;
    public Vector2 xClamp;
    public float maxBehindDistance = 10;
    public float frontDistance;

    public bool onWater;
    public bool isAttacking;

    public void ResetGame()
    {
        distanceList = new DistanceList();
        // The trimmed trail stays only a little longer than this value, so a follow distance
        // beyond it can make CalculatePointBehind return Vector3.zero.
        distanceList.behindDistance = maxBehindDistance;
        boat = GameManager.Instance.boat;
        isAttacking = false;
        transform.localRotation = Quaternion.identity;
        foreach(var animator in animators)
        {
            // Clears pending Swim and Breach triggers from the last run so the hidden state is not
            // overridden straight away.
            animator.SetTrigger("Hide");
            animator.ResetTrigger("Swim");
            animator.ResetTrigger("Breach");
        }
    }

    public void Update()
    {
        if(GameManager.Instance.InGame)
        {
            // Samples at most once per pollUpdate seconds; with pollUpdate 0 a point is added
            // every frame.
            if (lastUpdate + pollUpdate < Time.time)
            {
                distanceList.AddPoint(boat.transform.position + offset);
                lastUpdate = Time.time;
            }

            if (follow)
            {
                // chaseProgress picks the gap between the two ends of chaseDistance; with x = 2, y
                // = 6 and progress 0.25 the chaser trails 3 units back along the path.
                var distance = Mathf.Lerp(chaseDistance.x, chaseDistance.y, chaseProgress);
                behindPoint = distanceList.CalculatePointBehind(distance, boat.transform.position + offset);
                // Only the sideways axis is clamped, so the chaser may sit off the recorded path.
                behindPoint.x = Mathf.Clamp(behindPoint.x, xClamp.x, xClamp.y);
                behindTransform.position = behindPoint;

                transform.position = behindPoint;
                // Aims at a point one unit ahead of the boat, shifted by the same offset used for
                // sampling.
                transform.LookAt(boat.transform.position + boat.transform.forward + offset);
            }
        }
    }

    public void EndGame()
    {
        // An attacking chaser keeps its breach instead of diving when the game ends.
        if (!isAttacking)
        {
            foreach (var animator in animators)
            {
                animator.SetTrigger("Dive");
            }
        }
    }

    public bool CanAttack()
    {
        return onWater;
    }

    public void Attack()
    {
        foreach (var animator in animators)
        {
            animator.SetTrigger("Breach");
        }
        isAttacking = true;
        StatManager.Instance.Trigger(StatTriggers.SharkStartAttack, 1);
    }

    public void Hide()
    {
        isShown = false;
        root.SetActive(isShown);
    }

    public void Show()
    {
        isShown = true;
        root.SetActive(isShown);
        foreach(var animator in animators)
        {
            animator.SetTrigger("Swim");
            animator.ResetTrigger("Breach");
        }
    }

    public void EnableAttack(bool enabled)
    {
        attackObject.SetActive(enabled);
        // Turning the attack off while an attack is in progress counts as a dodge and ends the
        // attack.
        if (!enabled)
        {
            if (isAttacking)
            {
                StatManager.Instance.Trigger(StatTriggers.DodgeShark, 1);
            }
            isAttacking = false;
        }
    }

    public void PlayIntro()
    {
        foreach (var animator in animators)
        {
            animator.SetTrigger("Breach");
        }
        root.SetActive(true);
    }

    IEnumerator AnimatedDepth(float start, float end, float rate)
    {
        var current = start;
        while(current != end)
        {
            current = Mathf.MoveTowards(current, end, Time.deltaTime * rate);
            yield return null;
        }
    }

    float depth;

    public void OnDrawGizmos()
    {
        // Draws only during play after ResetGame: red segments from the boat through each sample,
        // newest first, and a blue sphere at the chase point.
        if (Application.isPlaying && boat != null && distanceList != null)
        {
            var last = boat.transform.position;
            Gizmos.color = Color.red;
            for (int i = 0; i < distanceList.Count; i++)
            {
                var item = distanceList.ItemForIndex(i);
                Gizmos.DrawLine(last, item.point);
                last = item.point;
                Gizmos.DrawSphere(last, 0.05f);
            }

            Gizmos.color = Color.blue;
            Gizmos.DrawSphere(behindPoint, 0.2f);
        }
    }
}
