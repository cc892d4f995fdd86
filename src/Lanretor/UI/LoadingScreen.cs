/*
 * Drives a progress value from 0 to 1 on show and from 1 to 0 on hide, one step per frame through
 * coroutines, then runs the caller's callback. A single routine field records the running
 * animation: Show only starts when it is empty, while Hide always replaces it.
 */
namespace Lanretor.UI {
	using UnityEngine;
	using System.Collections;
	using System;

	public class LoadingScreen : MonoBehaviour {
		Coroutine routine;

		void Start () {
		}
        
        GameObject LoadResourcesGameObject(string file) {
            return Resources.Load<GameObject>(file);
        }

        public virtual void Show(System.Action callback) {
            // Ignored while any routine is running, including a hide, so a second Show neither
            // restarts progress nor queues its callback.
            if (routine == null) {
                routine = StartCoroutine(ShowScreen(callback));
            }
        }

        IEnumerator ShowScreen(System.Action callback) {
            float progress = 0f;
            while (progress < 1f) {
                // Rate of one unit per second: at 60 fps each frame adds about 0.0167, so the ramp
                // takes roughly one second whatever the frame rate.
                progress += Time.deltaTime * 1f;
                progress = Mathf.Clamp(progress, 0f, 1f);

                SetProgress(progress);
                yield return null;
            }

            SetProgress(1f);
            yield return null;

            if (callback != null) {
                callback();
            }

            // Cleared last, so a new Show is accepted only after this callback has run.
            routine = null;
        }

        void SetProgress(float progress) {
        }

		public virtual void Hide(System.Action callback) {
			// Stopping the running routine here means a Show still in progress never calls its
			// callback.
			if (routine != null) {
				StopCoroutine (routine);
			}

			routine = StartCoroutine (HideScreenAnimation (callback));
		}

		IEnumerator HideScreenAnimation(System.Action callback) {
            float progress = 0f;
            while (progress < 1f) {
                progress += Time.deltaTime * 1f;
                progress = Mathf.Clamp(progress, 0f, 1f);

                SetProgress(1-progress);
                yield return null;
            }

            SetProgress(0f);

            if (callback != null) {
                callback();
            }

            routine = null;
		}
	}
}
