/*
 * Base MonoBehaviour that adds input polling, touch dispatch and component lookup helpers.
 * ObserveInput and ObserveTouches each start an endless per-frame poller wrapped in a Task and
 * record it in _tasks, keyed by input name or by TOUCH_INPUT_KEY; StopObservingInput stops the
 * task and removes the key. On each polled frame, UpdateInput and UpdateTouches turn Unity input
 * state into calls to virtual hooks that subclasses override. The lookup helpers check this object
 * first and then fall back to a scene-wide search.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Object = UnityEngine.Object;

namespace Lanretor.Util {
	using Input = UnityEngine.Input; // here, not above: "Input" would otherwise be the namespace Lanretor.Input
	public class BaseBehaviour : MonoBehaviour {

		#region INPUT
        /// <summary>
        /// The touch poller shares _tasks with named inputs under this key, so
        /// ObserveInput("Touch") and ObserveTouches block each other: whichever starts first makes
        /// the other return early.
        /// </summary>
        static string TOUCH_INPUT_KEY = "Touch";
        /// <summary>
        /// Allocated once by ObserveTouches and then cleared, not reallocated, on each polled frame
        /// that has touches, so a list handed to a Touches* hook is overwritten on the next such
        /// frame; copy it to keep it.
        /// </summary>
        List<Touch> _touchesBegan;
        List<Touch> _touchesMoved;
        List<Touch> _touchesEnded;
        List<Touch> _touchesCanceled;
        List<Touch> _touchesStationary;

        /// <summary>
        /// Mouse position recorded at the last began, moved or ended event, used to compute the
        /// delta passed to InputMoved and InputEnded.
        /// </summary>
        protected Vector3 previousInputPosition;

        /// <summary>
        /// Running pollers keyed by input name; null until the first observe call.
        /// </summary>
        Dictionary<string, Task> _tasks;
		#endregion

		#region UTILITY
		public bool verbose = true;
		
		/// <summary>
		/// Tries to find the child with a given name. If it fails, it creates a new child
		/// with that name and returns the child's game object.
		/// </summary>
		/// <returns>The child if not exists.</returns>
		/// <param name="name">Name.</param>
        public GameObject CreateChildIfNotExists(string name)
        {
            Transform existingChild = transform.Find(name);
            if(existingChild == null)
            {
                // Setting transform.parent keeps world position, so the new child stays at the
                // world origin rather than at the parent's position.
                return new GameObject(name){ transform = { parent = transform} };
            }
            return existingChild.gameObject;
        }
        #endregion
        #region INPUT

        /// <summary>
        /// Observes the input based on a generic input. This typically refers to buttons, keys, or mouse/touch input
        /// </summary>
        /// <param name="input">Input.</param>
        public void ObserveInput(string input) {
            // Keeps at most one poller per input; without this check Dictionary.Add would throw on
            // the duplicate key.
            if (IsObservingInput(input)) {
                return;
            }

            var task = ScheduleTask(PollInput(input));

            if (_tasks == null)
            {
                _tasks = new Dictionary<string, Task>();
            }

            _tasks.Add(input, task);
        }

        public IEnumerator PollInput(string input) {
            while (true)
            {
                // The loop has no exit and ends only when its task is stopped; while the behaviour
                // is disabled or its object inactive, it just skips the update.
                if (this.isActiveAndEnabled)
                {
                     UpdateInput(input);
                }
                yield return null;
            }
        }

        public bool IsObservingInput(string input) {
            if (_tasks == null) {
                return false;
            }

            return _tasks.ContainsKey(input);
        }

        public void StopObservingInput(string input) {
            Task task;
            // IsObservingInput runs first and returns false when _tasks is null, so the
            // short-circuit && keeps TryGetValue from being called on null.
            if (IsObservingInput(input) && _tasks.TryGetValue(input, out task)) {
                task.Stop();
				// Removing the key lets the same input be observed again later with a fresh task.
				_tasks.Remove(input);
            }
        }

        public bool IsObservingTouches()
        {
            return IsObservingInput(TOUCH_INPUT_KEY);
		}

		/// <summary>
		/// Observes touches.
		/// </summary>
		public void ObserveTouches()
        {
            if (IsObservingTouches())
            {
                return;
            }
            
            // The lists are kept after StopObservingTouches, so observing again reuses them.
            if (_touchesBegan == null)
            {
                _touchesBegan = new List<Touch>();
            }
            
            if (_touchesMoved == null)
            {
                _touchesMoved = new List<Touch>();
            }
            
            if (_touchesEnded == null)
            {
                _touchesEnded = new List<Touch>();
            }
            
            if (_touchesCanceled == null)
            {
                _touchesCanceled = new List<Touch>();
            }
            
            if (_touchesStationary == null)
            {
                _touchesStationary = new List<Touch>();
            }
            
            Task task = ScheduleTask(PollTouches());
            
            if (_tasks == null)
            {
                _tasks = new Dictionary<string, Task>();
            }
            
            _tasks.Add(TOUCH_INPUT_KEY, task);
        }

		public void StopObservingTouches() {
			StopObservingInput(TOUCH_INPUT_KEY);
		}

		public IEnumerator PollTouches() {
            while (true) {
				if (this.isActiveAndEnabled) {
					UpdateTouches();
				}
                yield return null;
            }
		}

		public void UpdateTouches() {
            // When touchCount is 0, nothing is cleared and no hook fires, so the lists keep their
            // last contents until touches appear again.
            if (Input.touchCount > 0) {
                _touchesBegan.Clear();
                _touchesMoved.Clear();
                _touchesEnded.Clear();
                _touchesCanceled.Clear();
				_touchesStationary.Clear();

				// Per-touch hooks fire during this loop in Input.touches order; the list hooks
				// then fire afterwards in the fixed order Began, Moved, Ended, Canceled,
				// Stationary, even when a list is empty.
				foreach (Touch touch in Input.touches) {
                    switch (touch.phase) {
                        case TouchPhase.Began:
                            _touchesBegan.Add(touch);
                            TouchBegan(touch);
                            break;
                        case TouchPhase.Moved:
                            _touchesMoved.Add(touch);
                            TouchMoved(touch);
                            break;
                        case TouchPhase.Ended:
                            _touchesEnded.Add(touch);
                            TouchEnded(touch);
                            break;
                        case TouchPhase.Canceled:
                            _touchesCanceled.Add(touch);
                            TouchCanceled(touch); 
                            break;
                        case TouchPhase.Stationary:
                            _touchesStationary.Add(touch);
                            TouchStationary(touch); 
                            break;
                        default:
                            break;
                    }
                }
				TouchesBegan(_touchesBegan);
				TouchesMoved(_touchesMoved);
				TouchesEnded(_touchesEnded);
				TouchesCanceled(_touchesCanceled);
				TouchesStationary(_touchesStationary);
            }
		}

		/// <summary>
		/// The else-if chain reports exactly one event per frame: GetButton is also true on the
		/// press frame, so checking GetButtonDown first stops that frame from also reporting a
		/// move. Example: press at (100,100) gives InputBegan; held at (110,100) with mouse motion
		/// gives InputMoved with delta (10,0,0); release at (110,100) gives InputEnded with delta
		/// (0,0,0). Unity throws ArgumentException if input is not a button defined in the Input
		/// Manager.
		/// </summary>
		public void UpdateInput(string input) {
			if (Input.GetButtonDown(input)) {
				previousInputPosition = Input.mousePosition;
				InputBegan(input, Input.mousePosition);
			}
            else if (Input.GetButton(input))
            {
                // Whether the input moved is decided by the raw mouse axes, not by comparing
                // positions; the delta passed on is still the position difference since the last
                // event.
                if (Input.GetAxisRaw("Mouse X") != 0 || Input.GetAxisRaw("Mouse Y") != 0)
                {
                    InputMoved(input, Input.mousePosition, Input.mousePosition - previousInputPosition,
                        Time.deltaTime);
                    previousInputPosition = Input.mousePosition;
                }
                else
                {
                    InputStationary(input, Input.mousePosition, Time.deltaTime);
                }
            }            
            else if (Input.GetButtonUp(input))
			{
				InputEnded(input, Input.mousePosition, Input.mousePosition - previousInputPosition, Time.deltaTime);
				previousInputPosition = Input.mousePosition;
			}
		}
		#endregion

		#region TOUCHES
		/// <summary>
		/// No-op hooks that subclasses override; each per-touch hook is called before the matching
		/// list hook.
		/// </summary>
		protected virtual void TouchBegan(Touch touch) {}
		protected virtual void TouchesBegan(List<Touch> touches) {}

		protected virtual void TouchMoved(Touch touch) {}
		protected virtual void TouchesMoved(List<Touch> touches) {}

		protected virtual void TouchEnded(Touch touch) {}
		protected virtual void TouchesEnded(List<Touch> touches) {}

		protected virtual void TouchCanceled(Touch touch) {}
		protected virtual void TouchesCanceled(List<Touch> touches) {}

		protected virtual void TouchStationary(Touch touch) {}
		protected virtual void TouchesStationary(List<Touch> touches) {}
		#endregion

		#region INPUTS
		/// <summary>
		/// No-op hooks for button input, called from UpdateInput with mouse positions.
		/// </summary>
		protected virtual void InputBegan(string input, Vector3 position) {
			
		}

		protected virtual void InputMoved(string input, Vector3 position, Vector3 deltaPosition, float deltaTime) {
			
		}

		protected virtual void InputEnded(string input, Vector3 position, Vector3 deltaPosition, float deltaTime) {
			
		}

		protected virtual void InputStationary(string input, Vector3 position, float deltaTime) {
			
		}

		#endregion

		#region Tasks
		/// <summary>
		/// Each call creates a new Task bound to this behaviour; callers keep the returned handle
		/// in order to stop it.
		/// </summary>
		public Task ScheduleTask(IEnumerator coroutine) {
			return new Task(this, coroutine, true);
		}
		#endregion

		/// <summary>
		/// Calls are removed at compile time unless LANRETOR_LOGGING is defined.
		/// </summary>
		[System.Diagnostics.Conditional("LANRETOR_LOGGING")]
		public void Print(string message) {
		}

		/// <summary>
		/// Tries InterfaceHelper on this component first, then a scene-wide search; the as T cast
		/// turns a non-T result into null, so the result may be null.
		/// </summary>
		protected T FindInterface<T>() where T: class {
			var interfaceComponent = InterfaceHelper.GetInterfaceComponent<T>(this);

			if (interfaceComponent == null) {
				interfaceComponent = InterfaceHelper.FindObject<T>() as T;
			}

			return interfaceComponent;
		}
		
		/// <summary>
		/// T is only constrained to class, so == is reference equality: a destroyed Unity object
		/// still held here counts as non-null and is not replaced.
		/// </summary>
		protected void FindAndAssignInterfaceIfNull<T>(ref T component) where T: class {
			if (component == null) {
				component = FindInterface<T>();
			}
		}

		/// <summary>
		/// Prefers a component on this GameObject, then takes any loaded object of type T found by
		/// FindObjectOfType; returns null if neither finds one.
		/// </summary>
		protected T FindComponent<T>() where T: UnityEngine.Object {
			T component = GetComponent<T>();
			if (component == null) {
				component = UnityEngine.Object.FindObjectOfType<T>();
			}

			return component;
		}

		/// <summary>
		/// With T constrained to UnityEngine.Object, == uses Unity's overload, so a destroyed
		/// reference counts as null and is looked up again.
		/// </summary>
		protected void FindAndAssignComponentIfNull<T>(ref T component) where T: UnityEngine.Object {
			if (component == null) {
				component = FindComponent<T>();
			}
		}
    }
}
