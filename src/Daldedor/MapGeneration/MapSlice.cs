/*
 * Describes one segment of the generated map. In the editor it snaps its length to a multiple of
 * four, stretches the child named Common along z to match, and copies the length to every
 * SmartPlacer child. At runtime MapSliceManager reads sliceLength to lay slices end to end, and
 * calls Recycle before destroying a slice, which returns each RecyclablePlacer child.
 */
using System;
using Lanretor.Recycler;
using UnityEngine;

namespace Daldedor.MapGeneration
{
    public class MapSlice : MonoBehaviour
    {
        [Range(1f, 320f)]
        [Tooltip("Length of Slice, 20 is default")]
        public float sliceLength = 20f;

        private float maxSliceLength = 20f;
        private float sliceDivisor = 4f;

        public float sliceDifficulty;

        public bool showActual = true;

        public ChaserPath chaserPath = null;

        private void OnValidate()
        {
            // Truncates to a multiple of sliceDivisor: 23 gives (int)5.75 = 5, so 20. Any value
            // under 4 snaps to 0.
            int xValue = (int)(sliceLength/sliceDivisor);
            sliceLength = xValue * sliceDivisor;

            // Scale is relative to the 20-unit base, so a 40-long slice gets z scale 2.
            float zScale = sliceLength/maxSliceLength;
            
            Transform baseTransform = transform.Find("Common");

            if (baseTransform)
            {
                Vector3 currentScale = baseTransform.transform.localScale;
                currentScale.z = zScale;

                baseTransform.transform.localScale = currentScale;
            }

            SmartPlacer[] smartPlacers = GetComponentsInChildren<SmartPlacer>();

            foreach (SmartPlacer smart in smartPlacers)
            {
                smart.length = sliceLength;
            }

        }

        public void OnPrefabSave()
        {
        
        }

        public void Recycle()
        {
            ReturnPlacers();
        }

        public void ReturnPlacers()
        {
            RecyclablePlacer[] pickups = GetComponentsInChildren<RecyclablePlacer>();
            foreach (RecyclablePlacer recyclablePlacer in pickups)
            {
                recyclablePlacer.Return();
            }
        }

        public void ReplacePlacers()
        {
            RecyclablePlacer[] pickups = GetComponentsInChildren<RecyclablePlacer>();
            foreach (RecyclablePlacer recyclablePlacer in pickups)
            {
                recyclablePlacer.Replace();
            }
        }
    }
}
