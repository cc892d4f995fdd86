/*
 * Plays paddle splashes through a RiverEffectsEmitter while the paddle belongs to a Boat. Start
 * binds the serialized Boat, or else the nearest Boat among the parents, and subscribes to its
 * Died event. When that boat dies, the paddle detaches and stops splashing. _splashTiming picks
 * whether the splash fires on trigger enter or on trigger exit. The splash is placed at the point
 * on this paddle's box bounds nearest the water collider's pivot.
 */
using UnityEngine;

using Lanretor.Util;

namespace Lanretor.NorriZo
{
    public class Paddle : BaseBehaviour
    {
        [SerializeField]
        Boat _boat;

        [SerializeField]
        bool _isAttached;

        public bool IsAttached
        {
            get
            {
                return _isAttached;
            }
            set
            {
                _isAttached = value;
            }
        }


        BoxCollider _collider;

        [SerializeField]
        PaddleSplashTiming _splashTiming;

        #region Member Variables

        /// <summary>
        /// Emitter that will need to emit participle effects on paddle impact with water.
        /// </summary>
		RiverEffectsEmitter _emitter;

		bool _isInitialized;

		#endregion

        void Start()
        {
            if (_boat == null)
            {
                _isAttached = false;
                SetBoat(GetComponentInParent<Boat>());
            }
            else
            {
                SetBoat(_boat);
            }

            _collider = GetComponent<BoxCollider>();

            // Forces this object onto layer 26 at start, overriding whatever layer the scene
            // assigned.
            gameObject.layer = 26;
        }

        void SetBoat(Boat boat)
        {
            // Unsubscribes from the current boat before rebinding, so the paddle listens to only
            // one boat's Died event; a null argument leaves _boat pointing at the old boat,
            // unsubscribed and detached.
            if (_boat != null)
            {
                _boat.Died -= BoatDiedEventHandler;
            }
            if (boat != null)
            {
                _boat = boat;
                _boat.Died += BoatDiedEventHandler;
                _isAttached = true;
            }
            else
            {
                _isAttached = false;
            }
        }

        void BoatDiedEventHandler(object sender)
        {
            // Ignores Died events from any boat other than the one currently bound.
            if (_boat == (Boat)sender)
            {
                SetBoat(null);
            }
        }

        public virtual void OnTriggerEnter (Collider collider)
		{
			if(_splashTiming != PaddleSplashTiming.OnEnter)
            {
                return;
            }
            if (!_isAttached)
            {
                return;
            }

			// After the first emitter is cached, every trigger that passes the timing and
			// attachment checks splashes through it, whichever collider caused the trigger.
			if (!_isInitialized)
            {
                _emitter = collider.GetComponent<RiverEffectsEmitter>();
                if (_emitter != null)
                {
                    _isInitialized = true;
                }
                else
                {
                    return;
                }
            }

            // The splash point is the spot on the paddle's world bounds closest to the other
            // collider's transform position.
            Vector3 worldSplashPoint = _collider.ClosestPointOnBounds(collider.transform.position);

            _emitter.EmitPaddleSplashEffect (this.gameObject, worldSplashPoint);
		}

        public virtual void OnTriggerExit (Collider collider)
		{
			if (_splashTiming != PaddleSplashTiming.OnExit)
            {
                return;
            }
            if (!_isAttached)
            {
                return;
            }

			if (!_isInitialized)
            {
                _emitter = collider.GetComponent<RiverEffectsEmitter>();
                if (_emitter != null)
                {
                    _isInitialized = true;
                }
                else
                {
                    return;
                }
            }

            Vector3 worldSplashPoint = _collider.ClosestPointOnBounds(collider.transform.position);

            _emitter.EmitPaddleSplashEffect (this.gameObject, worldSplashPoint);
		}
    }
}
