/*
 * Drives the tutorial overlay through a shader material that has a circular hole and a rectangular
 * hole placed over chosen UI elements. While enabled, it takes SHOW_CUTOUT action events from the
 * EventManager and turns them into normalized screen positions for both holes, a circle radius and
 * an overlay opacity, set at once or faded by a coroutine. Pixel positions go through
 * SetCircleTarget and SetSquareTarget, which divide by the screen size before writing the material
 * properties.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using Lanretor.Events;
using Lanretor.Util;
using Lanretor.UI;
using Tutorial;

namespace Tutorial {
    public class TutorialCutout : MonoBehaviour {
        public Material material;

        public Vector2 screenScale;

        public Coroutine animateRoutine;

        public Image image;

        public float targetValue = 0.6f;

        // Use this for initialization
        void Start () {
            // Both ratios are taken against the longer side, so a 1920x1080 screen gives (1,
            // 0.5625) and the longer axis is always 1.
            float max = Mathf.Max(Screen.width, Screen.height);
            screenScale = new Vector2(Screen.width / max, Screen.height / max);
            material.SetFloat("_CircleScaleX", screenScale.x);
            material.SetFloat("_CircleScaleY", screenScale.y);
        }

        public void SetCutout (float radius) {
            material.SetFloat("_CircleCutoutRadius", radius);
        }

        public void SetCircleTarget (Vector2 position) {
            // Converts pixels to 0..1: a point at (960, 270) on 1920x1080 becomes (0.5, 0.25), and
            // points off screen are clamped to the nearest edge.
            float x = Mathf.Clamp01(position.x / Screen.width);
            float y = Mathf.Clamp01(position.y / Screen.height);

            SetCircleNormalized(new Vector2(x, y));
        }

        public void SetSquareTarget (Vector2 topRight, Vector2 botLeft) {
            float trx = Mathf.Clamp01(topRight.x / Screen.width);
            float trry = Mathf.Clamp01(topRight.y / Screen.height);
            float blx = Mathf.Clamp01(botLeft.x / Screen.width);
            float bly = Mathf.Clamp01(botLeft.y / Screen.height);

            SetSquareCorners(new Vector2(trx, trry), new Vector2(blx, bly));
        }

        /// <summary>
        /// Expects corners already in 0..1; callers elsewhere pass (0.5, 0.5) twice to collapse
        /// both corners onto one point.
        /// </summary>
        public void SetSquareCorners (Vector2 topRight, Vector2 botLeft) {
            material.SetFloat("_SquareTopRightX", topRight.x);
            material.SetFloat("_SquareTopRightY", topRight.y);
            material.SetFloat("_SquareBotLeftX", botLeft.x);
            material.SetFloat("_SquareBotLeftY", botLeft.y);
        }

        public void SetCircleNormalized (Vector2 position) {
            material.SetFloat("_CircleCenterX", position.x);
            material.SetFloat("_CircleCenterY", position.y);
        }

        public void OnEnable () {
            SingletonBehaviour<EventManager>.Instance.AddListener<TutorialActionEvent>(DidReceiveTutorialAction);
        }

        public void OnDisable () {
            EventManager em = SingletonBehaviour<EventManager>.Instance;
            if (em != null) {
                em.RemoveListener<TutorialActionEvent>(DidReceiveTutorialAction);
            }
        }

        /// <summary>
        /// Stops any fade already running first, so a show and a hide never change the alpha at the
        /// same time.
        /// </summary>
        private void AnimateShow () {
            if (animateRoutine != null) {
                StopCoroutine(animateRoutine);
            }
            animateRoutine = StartCoroutine(AnimateRoutine(targetValue));
        }

        private void AnimateHide () {
            if (animateRoutine != null) {
                StopCoroutine(animateRoutine);
            }
            animateRoutine = StartCoroutine(AnimateRoutine(0));
        }

        /// <summary>
        /// Each fixed step moves the alpha 20% of the remaining distance toward the target, so a
        /// fade from 0 to 0.6 goes 0.12, 0.216, 0.293 and so on. It stops within 0.005 of the
        /// target and then sets the target exactly. The material is assigned first, as in
        /// SetOpacity.
        /// </summary>
        IEnumerator AnimateRoutine (float targetAlpha) {
            image.material = material;
            Color tempColor = image.color;
            while (Mathf.Abs(targetAlpha - tempColor.a) > 0.005f) {
                tempColor.a = Mathf.Lerp(image.color.a, targetAlpha, 0.2f);
                image.color = tempColor;
                yield return new WaitForFixedUpdate();
            }
            tempColor.a = targetAlpha;
            image.color = tempColor;
        }

        public void SetOpacity (float alpha) {
            image.material = material;
            Color tempColor = image.color;
            tempColor.a = alpha;
            image.color = tempColor;
        }

        public void DidReceiveTutorialAction (TutorialActionEvent actionEvent) {
            StartCoroutine(ReceiveCoroutine(actionEvent));
        }

        /// <summary>
        /// Uses the world camera of the nearest parent Canvas to turn the element's world position
        /// into pixel coordinates.
        /// </summary>
        private Vector2 GetScreenPoint (RectTransform rect) {
            Canvas c = rect.GetComponentInParent<Canvas>();
            Camera camera = c.worldCamera;
            Vector2 screenPoint = camera.WorldToScreenPoint(rect.position);
            return screenPoint;
        }

        IEnumerator ReceiveCoroutine (TutorialActionEvent actionEvent) {
            // Only SHOW_CUTOUT is handled; any other key ends the coroutine without changing
            // anything.
            if (actionEvent.eventKey == "SHOW_CUTOUT") {
                Hashtable table = actionEvent.table;

                // With a delay, both holes are collapsed and the overlay is shown at targetValue
                // before the wait. The delay must be stored as a boxed float, because the unboxing
                // cast throws InvalidCastException for any other type, such as a double.
                if (table.ContainsKey("delay")) {
                    SetSquareCorners(new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f));
                    SetCircleTarget(Vector2.zero);
                    SetCutout(0);
                    SetOpacity(targetValue);
                    float delaySeconds = (float)table["delay"];
                    yield return new WaitForSeconds(delaySeconds);
                }

                // The two keyed items give opposite corners of the rectangle; if either key finds
                // no item, the rectangle keeps its previous corners.
                if (table.ContainsKey("squareCorner1") && table.ContainsKey("squareCorner2")) {

                    string key1 = table["squareCorner1"] as string;
                    string key2 = table["squareCorner2"] as string;

                    CalvoniaItem item = CalvoniaItem.ItemForKey(key1);
                    CalvoniaItem item2 = CalvoniaItem.ItemForKey(key2);
                    if (item != null && item2 != null) {
                        Vector2 point1 = GetScreenPoint(item.transform as RectTransform);
                        Vector2 point2 = GetScreenPoint(item2.transform as RectTransform);
                        SetSquareTarget(point1, point2);
                    }

                } else {
                    SetSquareCorners(new Vector2(0.5f, 0.5f), new Vector2(0.5f, 0.5f));
                }

                // itemCenter takes precedence over buttonCenter. Either one centres a circle of
                // fixed radius 0.092 on the element, and a key that finds nothing leaves the
                // circle unchanged; with neither key the circle is collapsed at the origin.
                if (table.ContainsKey("itemCenter")) {
                    string key = table["itemCenter"] as string;
                    CalvoniaItem item = CalvoniaItem.ItemForKey(key);
                    if (item != null) {
                        Vector2 point1 = GetScreenPoint(item.transform as RectTransform);
                        SetCircleTarget(point1);
                        SetCutout(0.092f);
                    }

                } else if (table.ContainsKey("buttonCenter")) {
                    string key = table["buttonCenter"] as string;
                    Lanretor.UI.CalvoniaButton item = Lanretor.UI.CalvoniaButton.ButtonForKey(key);
                    if (item != null) {
                        Vector2 point1 = GetScreenPoint(item.transform as RectTransform);
                        SetCircleTarget(point1);
                        SetCutout(0.092f);
                    }
                } else {
                    SetCircleTarget(Vector2.zero);
                    SetCutout(0);
                }

                // An animate value of show or hide starts a fade; without animate, the presence of
                // a show or hide key sets the opacity at once, and show takes precedence.
                if (table.ContainsKey("animate")) {
                    string key = table["animate"] as string;
                    if (key == "show") {
                        AnimateShow();
                    }
                    if (key == "hide") {
                        AnimateHide();
                    }

                } else if (table.ContainsKey("show")) {
                    SetOpacity(targetValue);
                } else if (table.ContainsKey("hide")) {
                    SetOpacity(0);
                }

                yield return null;
            }
        }
    }
}
