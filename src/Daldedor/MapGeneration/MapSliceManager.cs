/*
 * Streams map slices along z around boatZPosition. Update spawns slice prefabs at frontDistance
 * while the boat is within spawnAheadDistance of it, and recycles and destroys the oldest slice
 * once the boat is well past it. Slices come from a queue of AreaData built from the current
 * AreaPattern. The pattern's transition area comes first, and again after any area flagged
 * useTransitionSliceAfter. Each area supplies sliceCount slices before the next is dequeued. A
 * pattern change, by call or by a SLICE_PATTERN tutorial event, rebuilds everything through
 * ResetValues. activeSlices stays ordered oldest first, which both culling and resets rely on.
 */
using System.Collections.Generic;
using GameCreator.Core;
using Lanretor;
using Lanretor.Events;
using Lanretor.Util;
using Shapes2D;
using Tutorial;
using UnityEngine;

namespace Daldedor.MapGeneration
{
    public class MapSliceManager : MonoBehaviour
    {
        public PatternList masterList;
        [SerializeField] private string defaultPatternKey;
        private AreaPattern areaPattern;
        /// <summary>
        /// Upcoming areas with the next one at the head; refilled to at least 10 entries whenever
        /// it drops below 8.
        /// </summary>
        private List<AreaData> areaQueue;
        private AreaData currentArea;

        private List<MapSlice> activeSlices;

        /// <summary>
        /// z where the next slice will be placed; it grows by each spawned slice's length.
        /// </summary>
        public float frontDistance;
        public float spawnAheadDistance;
        /// <summary>
        /// Advanced by each culled slice's length, so it follows the rear edge of the retained
        /// slices.
        /// </summary>
        public float backDistance;
        public float spawnBehindDistance;
        private int areasShown = 0;
        private int lastAreaListed = 0;

        // Will trigger new area
        private int remainingSlices = 0;
        public float boatZPosition = 0f;

        /// <summary>
        /// Extra distance the boat must travel beyond a slice's far end before that slice is
        /// culled.
        /// </summary>
        public float rearCullDelta = 50;

        /// <summary>
        /// Key of the last generated slice, passed to GetRandomSlice for the next pick.
        /// </summary>
        private string lastKey = null;

        [SerializeField] private MapCurveAnimator animator;

        public string CurrentAreaID
        {
            get { return currentArea.name; }
        }

        private void OnEnable()
        {
            // The listener is added on enable and removed on disable, so a disabled manager
            // ignores tutorial events.
            EventManager.Instance.AddListener<TutorialActionEvent>(LoadActionEvent);
        }

        private void OnDisable()
        {
            EventManager eventManager = EventManager.Instance;
            // The EventManager instance may be unavailable when this component disables.
            if (eventManager != null)
            {
                eventManager.RemoveListener<TutorialActionEvent>(LoadActionEvent);
            }
        }

        private void LoadActionEvent(TutorialActionEvent actionEvent)
        {
            // Only SLICE_PATTERN events that carry a patternKey entry switch the pattern, and that
            // entry is cast to string.
            if (actionEvent.eventKey == "SLICE_PATTERN"
                && actionEvent.table.ContainsKey("patternKey"))
            {
                SetAreaPattern((string) actionEvent.table["patternKey"]);
            }
        }

        private void Awake()
        {
            activeSlices = new List<MapSlice>();

            frontDistance = 0;
            backDistance = -50;
            areaQueue = new List<AreaData>();

            lastKey = null;
        }

        public AreaPattern PatternForKey(string key)
        {
            return masterList.PatternForKey(key);
        }

        public void SetDefaultPattern(string areaPatternKey)
        {
            defaultPatternKey = areaPatternKey;
        }

        public void LoadDefaultPattern()
        {
            SetAreaPattern(defaultPatternKey);
        }

        public void SetAreaPattern(string areaPatternKey)
        {
            // Selecting the active pattern again does nothing, so the map is not rebuilt.
            if (areaPattern && areaPattern.key == areaPatternKey)
            {
                return;
            }

            AreaPattern choicePattern = PatternForKey(areaPatternKey);
            // Unknown keys fall back to the pattern for defaultPatternKey.
            if (choicePattern == null)
            {
                choicePattern = PatternForKey(defaultPatternKey);
            }

            areaPattern = choicePattern;

            ResetValues();
        }

        private void Update()
        {
            // Add the next zone in front
            if (boatZPosition + spawnAheadDistance > frontDistance)
            {
                // At most one slice spawns per frame, so a large jump in boatZPosition fills in
                // over several frames.
                SpawnNextSlice();
            }

            if (boatZPosition - spawnBehindDistance > backDistance)
            {
                // A slice at z 0 with length 20 and rearCullDelta 50 is culled once the boat
                // passes z 70.
                if (activeSlices[0].transform.position.z + activeSlices[0].sliceLength + rearCullDelta < boatZPosition)
                {
                    ReturnPreviousSlice();
                }
            }

            animator.SetPosition(boatZPosition);
        }

        public void SpawnNextSlice()
        {
            // A new area starts only after the current one has used all its slices. After a reset
            // remainingSlices is 0, so the first spawn dequeues the transition area.
            if (remainingSlices <= 0)
            {
                AdvanceToNextArea();
            }

            // GenerateSlice sees the count before the decrement, so a value of 1 means this is the
            // area's final slice.
            MapSlice newSlice = GenerateSlice(remainingSlices);
            // Slices abut: lengths 20 then 40 are placed at z 0 and z 20, and frontDistance ends
            // at 60.
            newSlice.transform.position = new Vector3(0, 0, frontDistance);
            frontDistance += newSlice.sliceLength;

            newSlice.transform.SetParent(transform);
            activeSlices.Add(newSlice);

            remainingSlices--;
        }

        private void ReturnPreviousSlice()
        {
            if (activeSlices.Count > 0)
            {
                MapSlice mapSlice = activeSlices[0];
                backDistance += mapSlice.sliceLength;

                activeSlices.Remove(mapSlice);

                mapSlice.Recycle();
                // Placers are returned through Recycle before the GameObject is destroyed.
                Destroy(mapSlice.gameObject);
            }
        }

        public void ResetValues()
        {
            // The count is taken first because each ReturnPreviousSlice call shrinks the list.
            int slicesCount = activeSlices.Count;
            areasShown = 0;
            
            for (int i = 0; i < slicesCount; i++)
            {
                ReturnPreviousSlice();
            }

            frontDistance = backDistance = 0f;
            lastAreaListed = remainingSlices = 0;

            boatZPosition = 0f;

            areaQueue.Clear();
            // A full reset always starts with the transition area, then pattern areas from index
            // 0.
            areaQueue.Add(areaPattern.transition);
            PopulateAreaQueue();
            currentArea = areaQueue[0];
            // Runs Update at once, so the first slice spawns at z 0 when spawnAheadDistance is
            // positive and the animator picks up position 0.
            Update();

            animator.ResetValues();
        }

        /// <summary>
        /// Like ResetValues, but keeps the queued areas and only makes sure the transition area is
        /// at the head. lastAreaListed is still zeroed, so later refills restart from the pattern's
        /// first area.
        /// </summary>
        public void QuickResetValues()
        {
            int slicesCount = activeSlices.Count;
            areasShown = 0;
            for (int i = 0; i < slicesCount; i++)
            {
                ReturnPreviousSlice();
            }

            frontDistance = backDistance = 0f;
            lastAreaListed = remainingSlices = 0;

            boatZPosition = 0f;

            // We always start with some level of transition
            if (areaQueue[0] != areaPattern.transition)
            {
                areaQueue.Insert(0, areaPattern.transition);
            }

            currentArea = areaQueue[0];
            Update();

            animator.ResetValues();
        }

        public void PopulateAreaQueue()
        {
            // Fills until there are at least 10 entries. A transition added after the tenth area
            // can bring the count to 11. Each area is requested by a steadily increasing index.
            while (areaQueue.Count < 10)
            {
                AreaData nextArea = areaPattern.AreaDataForIndex(lastAreaListed++);
                areaQueue.Add(nextArea);
                if (nextArea.useTransitionSliceAfter)
                {
                    areaQueue.Add(areaPattern.transition);
                }
            }
        }

        public void AdvanceToNextArea()
        {
            currentArea = areaQueue[0];
            areaQueue.RemoveAt(0);
            // The refill threshold of 8 sits below the fill target of 10, so the queue is not
            // topped up on every area change.
            if (areaQueue.Count < 8)
            {
                PopulateAreaQueue();
            }

            remainingSlices = currentArea.sliceCount;

            areasShown++;
            
            GameDataManager.Instance.currentAreaID = currentArea.name;
            // Analytics fire only during a game: the previous slice is reported completed, then
            // the area entry is logged with the floored run distance.
            if (GameManager.Instance.InGame)
            {
                RMAnalyticsHelper.OnSliceCompleted(GameDataManager.Instance.currentRunData);
                RMAnalyticsHelper.OnAreaEntered( Mathf.FloorToInt( GameManager.Instance.CurrentDistance));
            }
        }

        private MapSlice GenerateSlice(int remainingSlice)
        {
            AreaSlice nextSlice;
            
            // An area's lastTile, if it has one, fills its final slice. Every other slice is a
            // random pick that is given the previous key.
            if (remainingSlice == 1 && currentArea.HasLastTile())
            {
                nextSlice = currentArea.lastTile;
            }
            else
            {
                nextSlice = currentArea.GetRandomSlice(lastKey);
            }

            // If no slice is chosen, the method returns null and leaves lastKey and the analytics
            // untouched.
            if (nextSlice != null)
            {
                GameDataManager.Instance.currentSliceID = nextSlice.key;
                
                if (GameManager.Instance.InGame)
                {
                    RMAnalyticsHelper.OnSliceCompleted(GameDataManager.Instance.currentRunData);
                    RMAnalyticsHelper.OnSliceEntered( Mathf.FloorToInt( GameManager.Instance.CurrentDistance));
                }
                

                GameObject newPrefab = nextSlice.prefab;
                lastKey = nextSlice.key;
                // The prefab's root must carry MapSlice, because GetComponent looks only on the
                // new instance's root.
                return Instantiate(newPrefab).GetComponent<MapSlice>();
            }

            return null;
        }
    }
}
