/*
 * Chooses and runs one of three tutorials in order (in-game, then gacha, then rivr), based on
 * which tutorial keys PlayerDataManager already holds. LoadTutorialData makes a TutorialData
 * current, subscribes to button, condition, frame and action events and forwards their keys to it
 * through ReceiveEvent. When the data reports completion, its key is saved and EndTutorial removes
 * the listeners and clears currentData. Action events also control the tap button, the full-result
 * flag and early key saving. The two event classes at the end carry the keys and parameters sent
 * through the EventManager.
 */
using Lanretor.Events;
using Lanretor.UI;
using Lanretor.Util;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial {
    // Loads the correct tutorial data and manages it
    public class TutorialManager : SingletonBehaviour<TutorialManager> {
        [HideInInspector]
        public static Hashtable dictionary;
        public Button tapButton;
        public TutorialCutout cutout;

        TutorialData currentData;
        public TutorialData rivrTutorial;
        public TutorialData gachaTutorial;
        public TutorialData ingameTutorial;

        /// <summary>
        /// True from LoadTutorialData until EndTutorial; while it is false, ShowFullResult returns
        /// true.
        /// </summary>
        public bool hasTutorial;
        public bool testMode;
        Coroutine _tapSkipRoutine;
        bool endValue;

        bool _showFullResult = true;

        /// <summary>
        /// While a tutorial runs, returns the value set by the last ACTIVATE_FULL_RESULT action;
        /// otherwise returns true.
        /// </summary>
        public bool ShowFullResult {
            get {
                if (hasTutorial) {
                    return _showFullResult;
                } else {
                    return true;
                }
            }
        }

        /// <summary>
        /// Only the registered singleton instance initializes. Any other copy destroys its own
        /// GameObject, and if no instance is registered, nothing happens.
        /// </summary>
        protected override void Awake () {
            if (SingletonBehaviour<TutorialManager>.Instance != null) {
                if (SingletonBehaviour<TutorialManager>.Instance == this) {
                    Initialize();
                } else {
                    Destroy(gameObject);
                }
            }
        }

        /// <summary>
        /// Runs when a loading screen ends and the three tutorials are not all finished. The gacha
        /// check needs the gacha key to be missing and the rivr check needs it present, so at most
        /// one of them loads here. The rivr flag in GameDataManager is cleared even when too few
        /// games have been played to load the rivr tutorial.
        /// </summary>
        private void DidHideLoading (UniversalEvents.LoadingScreenEnded loadingEvent) {
            if (!IsTutorialFinished ()){
                SingletonBehaviour<TutorialManager>.Instance.TryLoadGachaTutorial();
                if (GameDataManager.Instance.ShouldShowRivrTutorial){
                    SingletonBehaviour<TutorialManager>.Instance.TryLoadRivrTutorialWithGamesPlayed();

                    GameDataManager.Instance.UpdateShouldShowRivrTutorial (false);
                }
            }
        }

        private void Initialize () {

        }

        public bool ShouldShowRivrTutorialWithGamesPlayed () {
            // Same as ShouldShowRivrTutorial, plus a minimum number of games played taken from
            // Balance.TUTORIAL_RIVR_GAMES_UNTIL.
            return ShouldShowRivrTutorial() && SingletonBehaviour<PlayerDataManager>.Instance.GetTotalGamesPlayedCount() >= Balance.TUTORIAL_RIVR_GAMES_UNTIL;
        }

        public bool ShouldShowRivrTutorial () {
            // Rivr is due once the in-game and gacha keys are saved and its own key is not.
            return SingletonBehaviour<PlayerDataManager>.Instance.IsTutorialKeyAdded(ingameTutorial.tutorialKey) &&
                SingletonBehaviour<PlayerDataManager>.Instance.IsTutorialKeyAdded(gachaTutorial.tutorialKey) &&
                !SingletonBehaviour<PlayerDataManager>.Instance.IsTutorialKeyAdded(rivrTutorial.tutorialKey);
        }

        public bool ShouldShowGachaTutorial () {
            return SingletonBehaviour<PlayerDataManager>.Instance.IsTutorialKeyAdded(ingameTutorial.tutorialKey) &&
                !SingletonBehaviour<PlayerDataManager>.Instance.IsTutorialKeyAdded(gachaTutorial.tutorialKey);
        }

        public bool ShouldShowInitialTutorial () {
            return !SingletonBehaviour<PlayerDataManager>.Instance.IsTutorialKeyAdded(ingameTutorial.tutorialKey);
        }

        public bool IsTutorialFinished () {
            return SingletonBehaviour<PlayerDataManager>.Instance.IsTutorialKeyAdded(ingameTutorial.tutorialKey) &&
                SingletonBehaviour<PlayerDataManager>.Instance.IsTutorialKeyAdded(gachaTutorial.tutorialKey) &&
                SingletonBehaviour<PlayerDataManager>.Instance.IsTutorialKeyAdded(rivrTutorial.tutorialKey);
        }

        public void TryLoadIngameTutorial () {
            // In test mode, none of the TryLoad methods loads anything.
            if (testMode) {
                return;
            }
            if (ShouldShowInitialTutorial()) {
                LoadTutorialData(ingameTutorial);
            }
        }

        public void TryLoadGachaTutorial () {
            if (testMode) {
                return;
            }
            if (ShouldShowGachaTutorial()) {
                LoadTutorialData(gachaTutorial);
            }
        }

        // Returns true if it sucesfully loads Rivr tutorial
        public bool TryLoadRivrTutorial () {
            if (testMode) {
                return false;
            }
            
            // Refuses to load rivr while it is already current, because loading it again would add
            // the listeners and the completion handler a second time.
            if (currentData == rivrTutorial) {
                return false;
            }
            

            if (ShouldShowRivrTutorial()) {
                LoadTutorialData(rivrTutorial);
                return true;
            } else {
                return false;
            }
        }

        public bool TryLoadRivrTutorialWithGamesPlayed () {
            if (testMode) {
                return false;
            }

            if (currentData == rivrTutorial)
            {
                return false;
            }

            if (ShouldShowRivrTutorialWithGamesPlayed()) {
                LoadTutorialData(rivrTutorial);
                return true;
            } else {
                return false;
            }
        }

        void SaveTutorialKey (string tutorialKey) {
            // Adds the key only once, so a key already earned through EARN_TUTORIAL_KEY is not
            // added again when the tutorial completes.
            if (!SingletonBehaviour<PlayerDataManager>.Instance.IsTutorialKeyAdded(tutorialKey)) {
                SingletonBehaviour<PlayerDataManager>.Instance.AddTutorialKey(tutorialKey);
            }
        }

        public void OnTutorialDataComplete (string tutorialKey) {
            SaveTutorialKey(tutorialKey);
            EndTutorial();
        }

        /// <summary>
        /// Loads whatever data it is given without checking keys; the TryLoad methods make those
        /// checks. The four listeners and the completion handler stay in place until EndTutorial
        /// removes them.
        /// </summary>
        public void LoadTutorialData (TutorialData data) {
            currentData = data;
            hasTutorial = true;

            SingletonBehaviour<EventManager>.Instance.AddListener<UniversalEvents.ButtonPressEvent>(OnButtonPress);
            SingletonBehaviour<EventManager>.Instance.AddListener<TutorialConditionEvent>(OnTutorialConditionReceive);
            SingletonBehaviour<EventManager>.Instance.AddListener<FrameLoadedEvent>(OnFrameLoaded);
            SingletonBehaviour<EventManager>.Instance.AddListener<TutorialActionEvent>(OnTutorialActionReceive);

            currentData.OnTutorialComplete += OnTutorialDataComplete;
            currentData.Start();

            RMAnalyticsHelper.OnTutorialStarted(data.tutorialKey);
        }

        public void EndTutorial () {
            hasTutorial = false;

            EventManager em = SingletonBehaviour<EventManager>.Instance;
            if (em != null) {
                em.RemoveListener<UniversalEvents.ButtonPressEvent>(OnButtonPress);
                em.RemoveListener<TutorialConditionEvent>(OnTutorialConditionReceive);
                em.RemoveListener<FrameLoadedEvent>(OnFrameLoaded);
                em.RemoveListener<TutorialActionEvent>(OnTutorialActionReceive);
            }

            // currentData is cleared, so OnFrameLoaded and the other handlers ignore later events.
            currentData.OnTutorialComplete -= OnTutorialDataComplete;
            currentData = null;

            RMAnalyticsHelper.OnTutorialCompleted();
        }

        public void OnEnable () {
            SingletonBehaviour<EventManager>.Instance.AddListener<UniversalEvents.LoadingScreenEnded>(DidHideLoading);
        }

        public void OnDisable () {
            // An active tutorial is ended first, so disabling the manager saves no key but still
            // clears currentData and its listeners.
            if (hasTutorial) {
                EndTutorial();
            }

            EventManager eventManager = SingletonBehaviour<EventManager>.Instance;
            if (eventManager != null) {
                eventManager.RemoveListener<UniversalEvents.LoadingScreenEnded>(DidHideLoading);
            }
        }

        /// <summary>
        /// A tap takes one of two paths. While a timed tap window is running, the tap cancels the
        /// window, broadcasts did_tap_next for listeners such as SkipListener and applies the
        /// window's end state at once. Otherwise, the tap goes straight to the current data.
        /// </summary>
        public void DidTap () {
            if (currentData != null) {
                if (_tapSkipRoutine != null) {
                    StopCoroutine(_tapSkipRoutine);
                    _tapSkipRoutine = null;
                    SingletonBehaviour<EventManager>.Instance.TriggerEvent(new TutorialConditionEvent("did_tap_next"));
                    SetEndTap(endValue);
                } else if (currentData != null) {
                    currentData.ReceiveEvent("did_tap_next");
                }
            }
        }

        public void OnFrameLoaded (FrameLoadedEvent frameLoadEvent) {
            if (currentData != null) {
                currentData.ReceiveEvent(frameLoadEvent.key);
            }
        }

        public void OnButtonPress (UniversalEvents.ButtonPressEvent pressEvent) {
            if (currentData != null) {
                currentData.ReceiveEvent(pressEvent.key);
            }
        }

        public void OnTutorialConditionReceive (TutorialConditionEvent tutorialEvent) {
            // did_tap_next is filtered out here because DidTap already forwards taps, and its
            // broadcast when a tap window is cancelled must not also advance the tutorial.
            if (currentData != null && tutorialEvent.eventKey != "did_tap_next") {
                currentData.ReceiveEvent(tutorialEvent.eventKey);
            }
        }

        public void OnTutorialActionReceive (TutorialActionEvent actionEvent) {
            if (actionEvent != null) {
                // Each cast in this method unboxes a table value, so the value must be stored as
                // exactly bool or float; any other type throws InvalidCastException.
                if (actionEvent.eventKey == "ACTIVATE_FULL_RESULT") {
                    if (actionEvent.table.ContainsKey("showFull")) {
                        _showFullResult = (bool)actionEvent.table["showFull"];
                    }
                } else if (actionEvent.eventKey == "ACTIVATE_TAP") {
                    // With a duration, the button shows the opposite of isActive for that many
                    // real seconds and then switches to isActive. For example, isActive true with
                    // duration 2 hides the button for 2 s and then shows it.
                    if (actionEvent.table.ContainsKey("isActive")) {
                        endValue = (bool)actionEvent.table["isActive"];
                      
                        if (actionEvent.table.ContainsKey("duration")) {
                            float duration = (float)actionEvent.table["duration"];
                            if (_tapSkipRoutine != null) {
                                StopCoroutine(_tapSkipRoutine);
                            }
                            _tapSkipRoutine = StartCoroutine(ActivateTapForDuration(duration, endValue));
                        } else {
                            tapButton.gameObject.SetActive(endValue);
                        }
                    }
                } else if (actionEvent.eventKey == "SKIP_TOUCHES"){
                    // Shows the tap button for duration seconds and then hides it; a tap during
                    // that time ends the window early through DidTap. The table must contain
                    // duration.
                    float duration = (float)actionEvent.table["duration"];
                    endValue = false;
                    if (_tapSkipRoutine != null) {
                        StopCoroutine(_tapSkipRoutine);
                    }
                    _tapSkipRoutine = StartCoroutine(ActivateTapForDuration(duration, endValue));
                } else if (actionEvent.eventKey == "EARN_TUTORIAL_KEY") {
                    // Saves the current key without ending the tutorial; a null or empty key is
                    // skipped.
                    if (currentData != null) {
                        string key = currentData.tutorialKey;
                        if (key != null && key.Length > 0) {
                            SaveTutorialKey(key);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Waits in real time, so a change to Time.timeScale does not stretch or shrink the window.
        /// Clearing _tapSkipRoutine at the end tells DidTap that no window is running.
        /// </summary>
        IEnumerator ActivateTapForDuration (float duration, bool valueAtEnd) {
            tapButton.gameObject.SetActive(!valueAtEnd);
            yield return new WaitForSecondsRealtime(duration);
            SetEndTap(valueAtEnd);
            _tapSkipRoutine = null;
        }

        void SetEndTap (bool value) {
            tapButton.gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// Carries an action name and its parameter table, read by TutorialManager and TutorialCutout.
    /// </summary>
    public class TutorialActionEvent : Lanretor.Events.GameEvent {
        public string eventKey;
        public Hashtable table;

        public TutorialActionEvent (string key, Hashtable table) {
            this.eventKey = key;
            this.table = table;
        }
    }

    /// <summary>
    /// Carries a condition key; TutorialManager forwards it to the current data, and SkipListener
    /// reacts to did_tap_next.
    /// </summary>
    public class TutorialConditionEvent : Lanretor.Events.GameEvent {
        public string eventKey;

        public TutorialConditionEvent (string key) {
            this.eventKey = key;
        }
    }
}
