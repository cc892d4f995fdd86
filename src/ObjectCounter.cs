/*
 * Tracks the direct children of this transform. keys is the recorded list, and on every editor or
 * play-mode frame newKeys is rebuilt with the children not yet recorded; the RECORD context menu
 * appends newKeys to keys.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class ObjectCounter : MonoBehaviour {
    public List<Transform> keys;
    public List<Transform> newKeys;

    public void Awake() {
        if (keys == null) {
            keys = new List<Transform>();
        }
        newKeys = new List<Transform>();
    }

    public void Update() {
        newKeys.Clear();

        int i = 0;
        // Destroyed children compare equal to null, so they are dropped in place; i only advances
        // when nothing was removed.
        while (i < keys.Count) {
            if (keys[i] == null) {
                keys.RemoveAt(i);
            } else {
                i++;
            }
        }

        foreach (Transform child in transform) {
            if (!newKeys.Contains(child) && !keys.Contains(child)) {
                newKeys.Add(child);
            }
        }
    }

    [ContextMenu("RECORD")]
    public void Record() {
        foreach (Transform key in newKeys) {
            keys.Add(key);
        }
        newKeys = new List<Transform>();
    }
}
