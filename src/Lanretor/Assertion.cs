using UnityEngine;

namespace Lanretor
{
    /// <summary>
    /// Checks of the scene's wiring. A failed check is logged as an error (as Unity's assertions
    /// do by default) and does not stop the caller.
    /// </summary>
    public static class Assertion
    {
        /// <summary>
        /// Logs an error naming the reference when it is null or a destroyed Unity object.
        /// </summary>
        public static void AssertNotNull(object obj, string name)
        {
            // A destroyed Unity object is not a null reference but compares equal to null.
            if (obj == null || (obj is Object unityObject && unityObject == null))
            {
                Debug.LogError("Assertion failed: " + name + " is null");
            }
        }
    }
}
