/*
 * Emits a splash from a RiverEffectsEmitter each time this body part crosses the water surface,
 * both entering and leaving. The first trigger collider that carries a RiverEffectsEmitter is
 * latched as _emitter, and later triggers from other objects are ignored. _didSubmerge alternates
 * the enter and exit handlers, so each crossing splashes once.
 */
using UnityEngine;

using Lanretor.Util;

namespace Lanretor.NorriZo
{
    public class ChaserBodyPart : BaseBehaviour
    {
		#region Member Variables

        /// <summary>
        /// Emitter that will need to emit particle effects on impact with water.
        /// </summary>
		private RiverEffectsEmitter _emitter;

		private bool _isInitialized;
        /// <summary>
        /// Starts true, so the part is treated as already underwater: enters are ignored until an
        /// exit has been seen.
        /// </summary>
        private bool _didSubmerge = true;

		#endregion

		protected virtual void OnTriggerEnter (Collider collider)
		{
            if (_didSubmerge)
            {
                return;
            }

			// Lazy lookup: a trigger without a RiverEffectsEmitter leaves the part uninitialized
			// and is ignored.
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

            if (collider.gameObject != _emitter.gameObject)
            {
                return;
            }

            _didSubmerge = true;

            _emitter.EmitImpactSplashEffect(this.gameObject, transform.position, false);
		}

        protected virtual void OnTriggerExit (Collider collider)
		{
            if (!_didSubmerge)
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

            if (collider.gameObject != _emitter.gameObject)
            {
                return;
            }

            _didSubmerge = false;

            _emitter.EmitImpactSplashEffect(this.gameObject, transform.position, false);
		}
    }
}
