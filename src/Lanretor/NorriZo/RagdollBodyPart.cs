/*
 * Watches one ragdoll limb for entry into and exit from a river trigger while it is flailing, and
 * emits splash and underwater effects only once per ragdoll. Start binds the part to a Boat, whose
 * Died event turns flailing on, then subscribes to the Splashed and Submerged events of every
 * other part in the same hierarchy. When a flailing part first touches the collider carrying a
 * RiverEffectsEmitter, it caches that emitter and raises both events, so its siblings set their
 * own flags and stay quiet. It then asks the emitter for an impact splash and for underwater
 * effects that follow the ragdoll's biggest part. Leaving the trigger raises Submerged with false
 * and stops the bubbles.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Lanretor.Util;

namespace Lanretor.NorriZo
{
    public class RagdollBodyPart : BaseBehaviour
    {
        [SerializeField] private Boat _boat;
        [SerializeField] private RagdollBodyRegion _bodyRegion;

        private HashSet<RagdollBodyPart> _otherParts;
        private bool _isFlailing;
        private bool _didSplash;
        private bool _didSubmerge;

        private BoxCollider _collider;

        private RiverEffectsEmitter _emitter;
        private bool _isInitialized;

        private Action<RagdollBodyPart, bool> _splashed;
        private Action<RagdollBodyPart, bool> _submerged;

        private string _characterIdentifier;
        private RagdollBodyPart _biggestBodyPart;

        // Accessors

        public RagdollBodyRegion BodyRegion { get { return _bodyRegion; } }
        public bool IsFlailing { get { return _isFlailing; } set { _isFlailing = value; } }

        // Events

        public event Action<RagdollBodyPart, bool> Splashed
        {
            // Removing before adding keeps each handler subscribed at most once, so Start's two
            // loops, which both reach the ancestor parts, never double a subscription.
            add
            {
                _splashed -= value;
                _splashed += value;
            }
            remove
            {
                _splashed -= value;
            }
        }

        public event Action<RagdollBodyPart, bool> Submerged
        {
            add
            {
                _submerged -= value;
                _submerged += value;
            }
            remove
            {
                _submerged -= value;
            }
        }

        //Unity Lifecycle Methods

        private void Start()
        {
            // With no Boat assigned in the inspector, the part looks for one up the hierarchy;
            // SetBoat turns flailing back off if it finds one and leaves it on otherwise.
            if (_boat == null)
            {
                _isFlailing = true;
                SetBoat(GetComponentInParent<Boat>());
            }
            else
            {
                SetBoat(_boat);
            }
                _collider = GetComponent<BoxCollider>();

                // Links every part under the topmost ragdoll part, siblings too, so one splash
                // stops the others from repeating it.
                _otherParts = new HashSet<RagdollBodyPart>();
                RagdollBodyPart[] ancestorParts = GetComponentsInParent<RagdollBodyPart>();
                // GetComponentsInParent includes this part and lists ancestors nearest first, so
                // the last entry is the topmost part and the array is never empty.
                RagdollBodyPart[] childParts = ancestorParts[ancestorParts.Length - 1].GetComponentsInChildren<RagdollBodyPart>();
                foreach (RagdollBodyPart part in childParts)
                {
                    if (part == this) continue;
                    part.Splashed += OtherPartSplashedEventHandler;
                    part.Submerged += OtherPartSubmergedEventHandler;
                    _otherParts.Add(part);
                }
                // These ancestors were already reached through the topmost part's children; the
                // HashSet and the add accessor absorb the repeats.
                RagdollBodyPart[] parentParts = GetComponentsInParent<RagdollBodyPart>();
                foreach (RagdollBodyPart part in parentParts)
                {
                    if (part == this) continue;
                    part.Splashed += OtherPartSplashedEventHandler;
                    part.Submerged += OtherPartSubmergedEventHandler;
                    _otherParts.Add(part);
                }

                // Computed once here and cached, so later calls return it without rescanning.
                _biggestBodyPart = GetBiggestBodyPart();
        }

        public void SetRegion(RagdollBodyRegion region)
        {
            _bodyRegion = region;
        }


        #region BoatEvent Handlers

        /// <summary>
        /// Detaches from the previous boat before attaching to the new one. Passing null only
        /// unsubscribes and sets flailing, leaving _boat and _characterIdentifier unchanged, so the
        /// dead boat's name still keys the emitter effects.
        /// </summary>
        private void SetBoat(Boat boat)
        {
            if (_boat != null)
            {
                _boat.Died -= BoatDiedEventHandler;
            }
            if (boat != null)
            {
                _boat = boat;
                _boat.Died += BoatDiedEventHandler;
                _characterIdentifier = _boat.name;
                _isFlailing = false;
            }
            else
            {
                _isFlailing = true;
            }
        }

        private void BoatDiedEventHandler(object sender)
        {
            // Reacts only when the sender is this part's own boat.
            if (_boat == (Boat)sender)
            {
                SetBoat(null);
            }
        }
        #endregion


        #region BodyPartEvent Handlers

        /// <summary>
        /// A sibling's submerge state is copied so this part's OnTriggerExit can run and end the
        /// bubbles, even if another part raised the splash.
        /// </summary>
        private void OtherPartSubmergedEventHandler(RagdollBodyPart otherPart, bool didSubmerge)
        {
            _didSubmerge = didSubmerge;
        }

        /// <summary>
        /// Once any part reports a splash, this part's OnTriggerEnter returns early, giving one
        /// splash per ragdoll.
        /// </summary>
        private void OtherPartSplashedEventHandler(RagdollBodyPart otherPart, bool didSplash)
        {
            _didSplash = didSplash;
        }

        #endregion


        #region Collider Events

        protected virtual void OnTriggerEnter(Collider collider)
        {
            if (!_isFlailing) return;

            if (_didSplash) return;

            // The first trigger collider carrying a RiverEffectsEmitter is cached for both enter
            // and exit. Colliders without one are ignored until then, and afterwards the object
            // check below rejects any other collider.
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

            if (collider.gameObject != _emitter.gameObject) return;

            // Raising both events marks every subscribed part as splashed and submerged; the
            // Submerged call passes _didSplash, which is true at this point.
            _didSplash = true;
            if (_splashed != null) _splashed(this, _didSplash);

            _didSubmerge = true;
            if (_submerged != null) _submerged(this, _didSplash);

            // The splash sits at this limb's x and z, while the splasher and the followed object
            // are the biggest part. Both are keyed by the boat name, so OnTriggerExit can stop the
            // same bubble effect.
            _emitter.EmitImpactSplashEffect(_biggestBodyPart.gameObject, transform.position, true);

            _emitter.StartEmittingUnderwaterEffects(_biggestBodyPart.gameObject, _characterIdentifier);
        }

        protected virtual void OnTriggerExit(Collider collider)
        {
            if (!_isFlailing) return;

            if (!_didSubmerge) return;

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

            if (collider.gameObject != _emitter.gameObject) return;

            // Passing false to the siblings clears their submerge flags too, so the bubbles are
            // stopped by one part only.
            _didSubmerge = false;
            if (_submerged != null) _submerged(this, _didSubmerge);

            _emitter.StopEmittingBubbleEffects(_characterIdentifier);
        }

        #endregion

        /// <summary>
        /// Returns this part when it has no siblings or is the torso. Otherwise each sibling whose
        /// region value is greater than this part's own region replaces the candidate, so the
        /// result is the last such sibling in the set's enumeration order.
        /// </summary>
        public RagdollBodyPart GetBiggestBodyPart()
        {
            if (_biggestBodyPart != null)
                return _biggestBodyPart;

            if (_otherParts == null || _otherParts.Count < 1)
                return this;

            if (_bodyRegion == RagdollBodyRegion.Torso)
                return this;

            RagdollBodyPart biggestPart = this;
            foreach (RagdollBodyPart part in _otherParts)
            {
                if (part.BodyRegion > _bodyRegion)
                {
                    biggestPart = part;
                }
            }
            return biggestPart;
        }
    }
}
