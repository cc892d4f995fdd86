/*
 * On Start, passes each entry of keys, in array order, to RMFrameManager.Instance.PushFrame.
 */
namespace Lanretor.UI {
	using UnityEngine;
    using global::NorriZo;

	public class FramePusher : MonoBehaviour {
		public string[] keys;

		protected virtual void Start() {
            foreach (string key in keys) {
                RMFrameManager.Instance.PushFrame(key);
            }
		}
	}
}
