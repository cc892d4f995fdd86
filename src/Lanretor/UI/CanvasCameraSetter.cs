/*
 * Sets the canvas's worldCamera once in Awake, using the Camera on the first object found with the
 * given tag; subclasses can override Camera to choose another.
 */
using UnityEngine;

namespace Lanretor.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasCameraSetter : MonoBehaviour
    {
        public string tag;

        protected virtual void Awake()
        {
            var canvas = GetComponent<Canvas>();
            canvas = GetComponent<Canvas>();
            canvas.worldCamera = Camera;
        }

        public virtual Camera Camera
        {
            get
            {
                return GameObject.FindGameObjectWithTag(tag).GetComponent<Camera>();
            }
        }
    }
}
