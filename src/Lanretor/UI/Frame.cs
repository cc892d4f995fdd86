/*
 * A screen-level UI component that records a FrameState, reports each show, hide and focus change
 * to its IFrameDelegate, and gates input through a CanvasGroup. Show and Hide go straight to
 * DidShow and DidHide. Subclasses can override these steps, the routines and the back-button
 * hooks. Gaining focus shows a hidden frame and losing focus hides a shown one, subject to
 * shouldShow and shouldHide. DidLoadFrame announces a loaded frame through OnFrameLoadAction and a
 * FrameLoadedEvent.
 */
using System.Collections;
using System.Collections.Generic;
using Bribedex.Mobile;
using Lanretor.Events;
using UnityEngine;
using UnityEngine.UI;
using static Lanretor.UI.Frame;

namespace Lanretor.UI
{
    public class Frame : MonoBehaviour
    {
        public enum FrameState
        {
            Showing,
            Shown,
            Hiding,
            Hidden
        }

        public FrameManager parent;
        /// <summary>
        /// Called on every state and focus change with no null check, so it must be assigned before
        /// Show, Hide, DidFocus or DidUnfocus run.
        /// </summary>
        public IFrameDelegate frameDelegate;
        public CanvasGroup menuGroup;
        public Canvas canvas;
        private bool isVisible;
        [SerializeField] private string id;
        public bool isFocused;
        public bool shouldHide = true;
        public bool shouldShow = true;
        public bool needsDestroy;
        public bool needsMinimize;
        public FrameState state = FrameState.Hidden;
        public List<GameObject> toMove = new List<GameObject>();
        public RectTransform scrollViewToMove = new RectTransform();
        protected Coroutine animationRoutine;
        public System.Action OnFrameLoadAction;
        protected AspectRatio aspectRatio;

        public string Identifier
        {
            get
            {
                return id;
            }
        }

        protected virtual void Awake()
        {
            // Measured once from the screen size at Awake and kept for subclasses.
            aspectRatio = Device.RatioForSize(Screen.width, Screen.height);
        }

        /// <summary>
        /// Sets the bottom offset of scrollViewToMove to zero and keeps its left offset; offsetMin
        /// holds (left, bottom).
        /// </summary>
        public virtual void UpdateIPhoneXUI()
        {
            if (scrollViewToMove != null)
            {
                RectTransform contentPanelTransform = scrollViewToMove.GetComponent<RectTransform>();
                contentPanelTransform.offsetMin = new Vector2(contentPanelTransform.offsetMin.x, 0);
            }
        }

        #region Showing

        public void Show(bool animate = true)
        {
            Interactable = false;

            DidShow();
        }

        protected virtual IEnumerator ShowRoutine()
        {
            yield return null;
        }

        protected virtual void WillShow()
        {
            state = FrameState.Showing;
            frameDelegate.FrameWillShow(this);
        }

        protected virtual void DidShow()
        {
            state = FrameState.Shown;
            frameDelegate.FrameDidShow(this);
            Interactable = true;
        }

        #endregion

        #region Hiding

        /// <summary>
        /// Leaves the frame non-interactable after hiding, because DidHide does not re-enable
        /// input; only a later DidShow turns it back on.
        /// </summary>
        public void Hide(bool animate = true)
        {
            Interactable = false;
            DidHide();
        }

        protected virtual IEnumerator HideRoutine()
        {
            yield return null;
        }

        protected virtual void WillHide()
        {
            state = FrameState.Hiding;
            frameDelegate.FrameWillHide(this);
        }

        protected virtual void DidHide()
        {
            state = FrameState.Hidden;
            frameDelegate.FrameDidHide(this);
        }

        #endregion
        #region Focus

        /// <summary>
        /// A Hiding frame counts as hidden here, so gaining focus during a hide starts a show. The
        /// delegate is notified before isFocused changes.
        /// </summary>
        public virtual void DidFocus()
        {
            frameDelegate.FrameDidFocus(this);
            isFocused = true;
            if (state == FrameState.Hidden || state == FrameState.Hiding)
            {
                if (shouldShow)
                {
                    Show();
                }
            }
        }

        /// <summary>
        /// Mirrors DidFocus: a Showing or Shown frame is hidden on unfocus unless shouldHide is
        /// false.
        /// </summary>
        public virtual void DidUnfocus()
        {
            frameDelegate.FrameDidUnfocus(this);
            isFocused = false;
            if (state == FrameState.Showing || state == FrameState.Shown)
            {
                if (shouldHide)
                {
                    Hide();
                }
            }
        }

        #endregion
        #region Interact

        /// <summary>
        /// Write-only, and does nothing when no CanvasGroup is assigned.
        /// </summary>
        public bool Interactable
        {
            set
            {
                if (menuGroup != null)
                {
                    menuGroup.interactable = value;
                }
            }
        }
        #endregion

        public virtual void DidPressBack()
        {

        }

        

        public virtual void DidPressAndroidBack()
        {
        }

        /// <summary>
        /// Unity maps the Android back button to KeyCode.Escape, so this catches that button and
        /// the desktop Escape key alike.
        /// </summary>
        protected virtual void Update()
        {
            if (UnityEngine.Input.GetKeyDown(KeyCode.Escape))
            {
                DidPressAndroidBack();
            }
        }

        protected virtual void DidLoadFrame()
        {
            if (OnFrameLoadAction != null)
            {
                OnFrameLoadAction();
            }
            // Listeners match the key "did_load_" plus Identifier, for example "did_load_shop" for
            // the id "shop".
            EventManager.Instance.TriggerEvent(new FrameLoadedEvent("did_load_" + Identifier));
        }

        protected virtual void DidLoadFrameDelayed()
        {
            // Defers DidLoadFrame until after the current frame has rendered.
            StartCoroutine(WaitUntilEndOfFrame());
        }

        IEnumerator WaitUntilEndOfFrame()
        {
            yield return new WaitForEndOfFrame();
            DidLoadFrame();
        }
    }

    /// <summary>
    /// Carries the key built in DidLoadFrame.
    /// </summary>
    public class FrameLoadedEvent : GameEvent
    {
        public string key;

        public FrameLoadedEvent(string key)
        {
            this.key = key;
        }
    }
}
