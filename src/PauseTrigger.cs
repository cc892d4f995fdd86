/*
 * Sets the game's time scale to 0 or 1 through the GameManager singleton, either from tutorial
 * action events keyed "ACTIVATE_TIME" or from direct calls on PauseTrigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lanretor.Util;

public class PauseEventListener : TutorialActionEventListener {
    protected override void Awake() {
        listenKey = "ACTIVATE_TIME";
    }

    public void Pause() {
        SetTimeScale(0f);
    }

    public void Unpause() {
        SetTimeScale(1f);
    }

    protected override void LoadEvent(Tutorial.TutorialActionEvent evt) {
        if (evt.table.ContainsKey("isPaused")) {
            // The cast needs a boxed bool, which SerialTable stores for _bool entries; a value of
            // any other type throws InvalidCastException.
            bool isPaused = (bool)evt.table["isPaused"];
            if (isPaused) {
                Pause();
            } else {
                Unpause();
            }
        }
    }
    void SetTimeScale(float value) {
        SingletonBehaviour<GameManager>.Instance.SetTimeScale(value);
    }
}

public class PauseTrigger : MonoBehaviour {
    public void Pause() {
        SetTimeScale(0f);
    }

    public void Unpause() {
        SetTimeScale(1f);
    }

    void SetTimeScale(float value) {
        SingletonBehaviour<GameManager>.Instance.SetTimeScale(value);
    }

    IEnumerator WaitRoutine(float time) {   
        // The realtime wait uses unscaled time, so it still elapses while the time scale is 0.
        yield return new WaitForSecondsRealtime(time);
        Unpause();
    }
}
