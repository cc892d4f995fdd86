/*
 * Runs a tutorial as an ordered list of states held in an asset. OnEnable indexes the states by
 * stateKey and builds each action's parameter table, and Start then loads the first state.
 * Entering a state destroys the previous state's spawned instances, spawns each action's prefab
 * and broadcasts, through the EventManager, a TutorialActionEvent carrying the action's key and
 * table. ReceiveEvent advances when a key matches the state's exitKey, or jumps to a named state
 * through its navigation keys; stepping past the last state invokes OnTutorialComplete with
 * tutorialKey.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lanretor.Util;
using Lanretor.Events;
using System;
using System.Globalization;

namespace Tutorial {

    [CreateAssetMenu(fileName = "TutorialData", menuName = "Lanretor/Tutorial/TutorialData")]
    public class TutorialData : ScriptableJSONObject {
        public string tutorialKey;

        public List<TutorialState> tutorialStates;

        public Dictionary<string, TutorialState> statesDict;

        private TutorialState currentState;

        /// <summary>
        /// Position in tutorialStates; it may pass the end, which LoadState treats as completion.
        /// </summary>
        private int currentIndex;

        public Action<string> OnTutorialComplete;
        public Action<string> OnTutorialBegin;

        /// <summary>
        /// Must run before Start or ReceiveEvent, since statesDict and every action's Hashtable are
        /// built here. A duplicate stateKey makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public void OnEnable() {
            statesDict = new Dictionary<string, TutorialState>();
            for (int i = 0; i < tutorialStates.Count; i++) {
                tutorialStates[i].OnRebuild();
                statesDict.Add(tutorialStates[i].stateKey, tutorialStates[i]);
            }
        }

        public void Start() {
            currentIndex = 0;
            LoadState();
        }

        /// <summary>
        /// Example with states A (exitKey "tap"), B (empty exitKey) and C (navigation "back" to A):
        /// Start enters A, "tap" moves to B, and B's empty exitKey moves straight on to C; "back"
        /// then looks up A and reloads it at its index. Keys are ignored until Start has loaded a
        /// state.
        /// </summary>
        public void ReceiveEvent(string key) {
            if (currentState == null) return;
            if (currentState.exitKey == key) {
                NextState();
            } else {
                string navAction = currentState.NavigationActionForKey(key);
                if (navAction != null) {
                    // Throws KeyNotFoundException if the target stateKey is not in statesDict;
                    // IndexOf finds the first list entry holding that state.
                    TutorialState state = statesDict[navAction];
                    currentIndex = tutorialStates.IndexOf(state);
                    LoadState();
                }
            }
        }

        private void NextState(){
            currentIndex++;
            LoadState();
        }

        /// <summary>
        /// Destroys the instances spawned for the current state's actions; a destroyed GameObject
        /// compares equal to null, so a repeated call skips it.
        /// </summary>
        private void ExitState() {
            if (currentState != null) {
                for (int i = 0; i < currentState.actions.Length; i++) {
                    TutorialAction action = currentState.actions[i];
                    if (action.instance != null) {
                        GameObject.Destroy(action.instance);
                    }
                }
            }
        }
        
        private void LoadState() {
            // Exit runs before the bounds check, so finishing the tutorial also removes the last
            // state's spawned objects.
            ExitState();
            if (currentIndex >= tutorialStates.Count) {
                if (OnTutorialComplete != null) {
                    OnTutorialComplete(tutorialKey);
                }
                return;
            };
            currentState = tutorialStates[currentIndex];
            for (int i = 0; i < currentState.actions.Length; i++) {
                TutorialAction action = currentState.actions[i];
                if (action.prefab != null) {
                    action.instance = GameObject.Instantiate(action.prefab);
                }
                // Every action fires its event whether or not it has a prefab; listeners match on
                // actionKey and read their parameters from the table.
                SingletonBehaviour<EventManager>.Instance.TriggerEvent(new TutorialActionEvent(action.actionKey, action.Hashtable()));
            }

            // An empty exitKey advances at once by recursing through NextState. The state's events
            // have already fired, but the next LoadState in the same call destroys its prefab
            // instances.
            if (currentState.exitKey.Length == 0) {
                NextState();
            }
        }
    }

    /// <summary>
    /// A named step: its actions run on entry, exitKey advances to the next state in list order,
    /// and navigationKeys map other event keys to a target stateKey.
    /// </summary>
    [System.Serializable]
    public class TutorialState {
        
        public string stateKey;
        
        public string exitKey;
        
        public TutorialAction[] actions;

        public NavigationKey[] navigationKeys;

        public void OnRebuild() {
            for (int i = 0; i < actions.Length; i++) {
                actions[i].OnRebuild();
            }
        }

        /// <summary>
        /// Returns the target of the first navigation entry whose eventKey equals key, or null when
        /// none matches.
        /// </summary>
        public string NavigationActionForKey(string key) {
            for (int i = 0; i < navigationKeys.Length; i++) {
                if (navigationKeys[i].eventKey == key) {
                    return navigationKeys[i].targetStateKey;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// One step performed on entering a state: an optional prefab to spawn, with instance holding
    /// the spawned copy, plus a key and parameter table sent in the broadcast event.
    /// </summary>
    [System.Serializable]
    public class TutorialAction {
        public string actionKey;

        public GameObject prefab;

        public GameObject instance;

        public SerialTable table;
        
        /// <summary>
        /// Returns the table built by OnRebuild, which is null until that has run.
        /// </summary>
        public Hashtable Hashtable() {
            return table.GetTable();
        }

        public void OnRebuild() {
            table.BuildTable();
        }
    }

    /// <summary>
    /// Converts inspector-editable string entries into typed Hashtable values. Example: the entries
    /// {isPaused, "true", _bool} and {offset, "1.5,2", _vector2} yield true and Vector2(1.5, 2). A
    /// number or bool that fails to parse becomes 0 or false, a vector string with too few comma
    /// parts is skipped and extra parts are ignored. The first entry for a key wins, and a type
    /// with no branch here is dropped.
    /// </summary>
    [System.Serializable]
    public class SerialTable {
        public SerialEntry[] entries;
        Hashtable table;

        public Hashtable GetTable() {
            return table;
        }

        public void BuildTable() {
            table = LoadTable(entries);
        }

        static Hashtable LoadTable(SerialEntry[] entries) {
            Hashtable table = new Hashtable();
            for (int i = 0; i < entries.Length; i++) {
                SerialEntry entry = entries[i];
                if (entry.type == SerialValueType._bool) {
                    bool val;
                    // bool.TryParse ignores case, so "True" and "true" both give true.
                    bool.TryParse(entry.value, out val);
                    if (!table.ContainsKey(entry.key)) {
                        table.Add(entry.key, val);
                    }
                } else if (entry.type == SerialValueType._float) {
                    float val;
                    // The invariant culture makes "1.5" parse the same way whatever the device
                    // locale.
                    float.TryParse(entry.value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out val);
                    if (!table.ContainsKey(entry.key)) {
                        table.Add(entry.key, val);
                    }
                } else if (entry.type == SerialValueType._int) {
                    int val;
                    // Unlike the float branches, int parsing uses the current culture.
                    int.TryParse(entry.value, out val);
                    if (!table.ContainsKey(entry.key)) {
                        table.Add(entry.key, val);
                    }
                } else if (entry.type == SerialValueType._string) {
                    if (!table.ContainsKey(entry.key)) {
                        table.Add(entry.key, entry.value);
                    }
                } else if (entry.type == SerialValueType._vector2) {
                    // The value is split before parsing, so a comma can never act as a thousands
                    // separator inside a component.
                    string[] vector2 = entry.value.Split(',');
                    if (vector2.Length >= 2) {
                        float x;
                        float y;
                        float.TryParse(vector2[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out x);
                        float.TryParse(vector2[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out y);
                        if (!table.ContainsKey(entry.key)) {
                            table.Add(entry.key, new Vector2(x, y));
                        }
                    }
                } else if (entry.type == SerialValueType._vector3) {
                    string[] vector3 = entry.value.Split(',');
                    if (vector3.Length >= 3) {
                        float x;
                        float y;
                        float z;
                        float.TryParse(vector3[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out x);
                        float.TryParse(vector3[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out y);
                        float.TryParse(vector3[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out z);
                        if (!table.ContainsKey(entry.key)) {
                            table.Add(entry.key, new Vector3(x, y, z));
                        }
                    }
                } else if (entry.type == SerialValueType._vector4) {
                    string[] vector4 = entry.value.Split(',');
                    if (vector4.Length >= 4) {
                        float x;
                        float y;
                        float z;
                        float w;
                        float.TryParse(vector4[0], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out x);
                        float.TryParse(vector4[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out y);
                        float.TryParse(vector4[2], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out z);
                        float.TryParse(vector4[3], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out w);
                        if (!table.ContainsKey(entry.key)) {
                            table.Add(entry.key, new Vector4(x, y, z, w));
                        }
                    }
                }
            }

            return table;
        }
    }

    /// <summary>
    /// One raw key/value pair, whose value SerialTable.LoadTable parses according to type.
    /// </summary>
    [System.Serializable]
    public class SerialEntry {
        public string key;
        public string value;
        public SerialValueType type;
    }

}
