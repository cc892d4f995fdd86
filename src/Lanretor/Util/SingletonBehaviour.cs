using UnityEngine;

namespace Lanretor.Util {
	/// <summary>
	/// One instance per type. Instance is found in the scene on first use, so a manager can be
	/// reached from another manager's Awake before its own Awake has run. The surviving instance
	/// gets SingleAwake once; any later copy destroys its object. Nothing here keeps the object
	/// across scene loads: a singleton that should survive calls DontDestroyOnLoad itself.
	/// </summary>
	public class SingletonBehaviour<T> : BaseBehaviour where T : SingletonBehaviour<T> {
		static T _instance;

		bool _singleAwakeDone;

		/// <summary>
		/// The live instance, or null when there is none (also once it has been destroyed, e.g.
		/// while the scene is torn down).
		/// </summary>
		public static T Instance
		{
			get
			{
				// Unity's == also treats a destroyed instance as null. Then the scene is searched
				// again, and a plain null is kept when nothing is found, so a destroyed object is
				// never handed out.
				if (_instance == null)
				{
					T found = FindObjectOfType<T>();
					_instance = found != null ? found : null;
				}
				return _instance;
			}
		}

		/// <summary>
		/// Subclasses that override Awake call base.Awake to take part in the election.
		/// </summary>
		protected virtual void Awake()
		{
			T instance = Instance;
			if (instance == null)
			{
				// Not found by the scene search (e.g. the object is not active yet): this one is
				// the singleton.
				_instance = (T)this;
				instance = _instance;
			}

			if (instance != this)
			{
				Destroy(gameObject);
				return;
			}

			if (!_singleAwakeDone)
			{
				_singleAwakeDone = true;
				SingleAwake();
			}
		}

		/// <summary>
		/// Called once, from Awake, on the instance that survives.
		/// </summary>
		protected virtual void SingleAwake()
		{
		}
	}
}
