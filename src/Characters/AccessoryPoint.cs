using UnityEngine;

namespace Characters
{
    /// <summary>
    /// A place on a character model where a skin's accessory is attached; it holds at most one.
    /// </summary>
    public class AccessoryPoint : MonoBehaviour
    {
        public AccessoryLocation accessoryLocation;

        private GameObject accessory;

        /// <summary>
        /// Replaces the accessory held here with a copy of the prefab, placed as the prefab is
        /// placed relative to this point. A null prefab leaves the point empty.
        /// </summary>
        public void SetAccessoryData(GameObject prefab)
        {
            ClearPoint();
            if (prefab != null)
            {
                accessory = Instantiate(prefab, transform);
            }
        }

        public void ClearPoint()
        {
            if (accessory != null)
            {
                Destroy(accessory);
            }
            accessory = null;
        }
    }
}
