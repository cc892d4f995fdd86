/*
 * Moves a patroller's rigidbody through a list of patrol points once DistanceTriggered activates
 * it, pausing at each point for that point's arriveWait. Start snaps the patroller to the
 * one-indexed starting point and aims at the next one. FixedUpdate then alternates between Moving
 * toward nextPosition and Waiting, advancing currentIndex after each wait. Without loop the index
 * stops at the last point, where the patroller keeps arriving and waiting in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
 
namespace Daldedor.MapGeneration
{
    public class ObstacleMover : DistanceTriggered { 

        public enum MoveableState{
            Moving,
            Waiting
        }

		public Transform patroller;
		public Rigidbody rigidBody;
		public List<PatrolPoint> patrolPoints;

        [Tooltip("The starting index where the patroller will come from, one indexed")]
        public int startingIndex;
        public float speed;
        public bool loop;
        public bool pingpong;
        public bool faceDirection;
        public float turnSpeed = 45;
        public MoveableState state;

        private Vector3 nextPosition;
        private int currentIndex;
        private float waitTime;

        protected override void OnDrawGizmos()
        {
            base.OnDrawGizmos();
            
            Gizmos.color = Color.white;
            for (int i = 0; i < patrolPoints.Count-1; ++i)
            {
                Gizmos.DrawCube(patrolPoints[i].marker.position, new Vector3(.2f, .2f, .2f));
                Gizmos.DrawLine(patrolPoints[i].marker.position, patrolPoints[i + 1].marker.position);
            }

            for(int i = 0; i < patrolPoints.Count; ++ i){
                // The start point is drawn red, matching the one-indexed startingIndex; the others
                // are drawn yellow.
                if(i == startingIndex - 1){
                    Gizmos.color = Color.red;
                } else 
                {
                    Gizmos.color = Color.yellow;
                }
                Gizmos.DrawCube(patrolPoints[i].marker.position, new Vector3(.2f, .2f, .2f));
            }
        }

        protected override void Start()
        {
            base.Start();
            // startingIndex is one-indexed, so it must be at least 1 to name a real patrol point.
            currentIndex = startingIndex - 1;
            MoveToIndex(currentIndex);
            nextPosition = GetNextPosition(currentIndex);
			// The rigidbody comes from the patroller, replacing any inspector value, and
			// FixedUpdate moves it.
			rigidBody = patroller.GetComponent<Rigidbody>();
        }

        private void MoveToIndex(int index){
            currentIndex = startingIndex -1;
            patroller.position = patrolPoints[currentIndex].marker.position;
            state = MoveableState.Moving;
        }

        private int GetNextIndex(int currentIndex){
            if (loop){
				// Wraps past the end: with 4 points, index 3 goes to 0.
				return (currentIndex + 1) % patrolPoints.Count;
            } else {
                // Without loop the index sticks at the last point, so the patroller stays there.
                return Mathf.Clamp(currentIndex + 1,0, patrolPoints.Count - 1);
            }
        }



        private Vector3 GetNextPosition(int currentIndex){
            var i = GetNextIndex(currentIndex);
            if(i < patrolPoints.Count){
                return patrolPoints[i].marker.position;
            } else {
                return patrolPoints[patrolPoints.Count - 1].marker.position; 
            }
        }


        protected override void FixedUpdate()
        {
            base.FixedUpdate();
            if(isMoving){
            float delta = Time.fixedDeltaTime;
            if (state == MoveableState.Moving)
            {
				rigidBody.MovePosition(Vector3.MoveTowards(patroller.position, nextPosition, Time.fixedDeltaTime * speed));

                if(faceDirection){
                    var singleStep = turnSpeed * Time.fixedDeltaTime;
					// RotateTowards treats singleStep as radians, so the facing turns by at most
					// turnSpeed radians per second.
					rigidBody.transform.forward = Vector3.RotateTowards(patroller.transform.forward, (nextPosition - patroller.position).normalized, singleStep, 0.0f);
				}

				// Arriving within 0.005 units switches to Waiting, using the wait of the point
				// just reached, which is GetNextIndex(currentIndex).
				if (Vector3.Distance(patroller.transform.position, nextPosition) < .005f)
                {
                    state = MoveableState.Waiting;
                    waitTime = patrolPoints[GetNextIndex(currentIndex)].arriveWait;
                }
            }
            // Checked in the same step, so a zero wait moves on at once.
            if (state == MoveableState.Waiting)
            {
                waitTime -= delta;
                if(waitTime <= 0){
                    currentIndex = GetNextIndex(currentIndex);
                    nextPosition = GetNextPosition(currentIndex);
                    state = MoveableState.Moving;
                }
            }    
        }
    }
    }

}
