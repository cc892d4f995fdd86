/*
 * Instantiates the assigned prefab on Trigger and destroys the last created instance on UnTrigger.
 */
using UnityEngine;

public class ShowPrefabTrigger : MonoBehaviour {
    public GameObject prefab;
    public GameObject instance;

    public void Trigger() {
        if (prefab) {
            instance = Instantiate(prefab);
        }
    }

    public void UnTrigger() {
        Destroy(instance);
    }

    
}
