/*
 * Pairs an accessory location with the prefab a skin places there; the constructor leaves prefab
 * null.
 */
using UnityEngine;
namespace Characters {
    [System.Serializable]
    public class ObjectTarget {
        public AccessoryLocation accLocation;
        public GameObject prefab;
        public ObjectTarget(AccessoryLocation accLocation) {
            this.accLocation = accLocation;
        }
    }
}
