using UnityEngine;

namespace Lanretor.Util {
	/// <summary>
	/// Base of the game's data assets (configuration, lists, tutorial data). It adds nothing of its
	/// own, and in particular no OnEnable, so that assets such as TutorialData can declare theirs.
	/// </summary>
	public class ScriptableJSONObject : ScriptableObject {
	}
}
