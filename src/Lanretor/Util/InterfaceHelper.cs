using UnityEngine;

namespace Lanretor.Util {
	/// <summary>
	/// Component lookups by interface type, which GetComponent&lt;T&gt; does not take for a plain
	/// interface.
	/// </summary>
	public static class InterfaceHelper {
		/// <summary>
		/// The first component on the same object that implements T, or null.
		/// </summary>
		public static T GetInterfaceComponent<T>(Component component) where T : class
		{
			if (component == null)
			{
				return null;
			}

			foreach (Component candidate in component.GetComponents<Component>())
			{
				T match = candidate as T;
				if (match != null)
				{
					return match;
				}
			}
			return null;
		}

		/// <summary>
		/// The first active behaviour in the loaded scenes that implements T, or null.
		/// </summary>
		public static object FindObject<T>()
		{
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
			{
				if (behaviour is T)
				{
					return behaviour;
				}
			}
			return null;
		}
	}
}
