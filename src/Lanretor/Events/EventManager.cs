using System;
using System.Collections.Generic;
using Lanretor.Util;

namespace Lanretor.Events {
	/// <summary>
	/// The game's event bus. Listeners register for one event class and are called, in the order
	/// they were added, for every event whose runtime type is exactly that class. Dispatch is
	/// synchronous. A handler may add or remove listeners, or trigger further events, while an
	/// event is being dispatched: a listener removed then is not called any more, and one added
	/// then is called from the next event on.
	/// </summary>
	public class EventManager : SingletonBehaviour<EventManager> {
		class Listener {
			public Delegate handler;
			public Action<GameEvent> invoke;
			public bool removed;
		}

		readonly Dictionary<Type, List<Listener>> _listeners = new Dictionary<Type, List<Listener>>();

		/// <summary>
		/// Adding the same handler twice is ignored, so it is never called twice for one event.
		/// </summary>
		public void AddListener<T>(Action<T> handler) where T : GameEvent
		{
			if (handler == null)
			{
				return;
			}

			List<Listener> list;
			if (!_listeners.TryGetValue(typeof(T), out list))
			{
				list = new List<Listener>();
				_listeners.Add(typeof(T), list);
			}
			else if (list.Exists(l => l.handler.Equals(handler)))
			{
				return;
			}

			list.Add(new Listener { handler = handler, invoke = e => handler((T)e) });
		}

		/// <summary>
		/// Removes the handler (the same method on the same object); unknown handlers are ignored.
		/// </summary>
		public void RemoveListener<T>(Action<T> handler) where T : GameEvent
		{
			List<Listener> list;
			if (handler == null || !_listeners.TryGetValue(typeof(T), out list))
			{
				return;
			}

			int index = list.FindIndex(l => l.handler.Equals(handler));
			if (index >= 0)
			{
				list[index].removed = true;
				list.RemoveAt(index);
			}
		}

		public void TriggerEvent(GameEvent e)
		{
			List<Listener> list;
			if (e == null || !_listeners.TryGetValue(e.GetType(), out list) || list.Count == 0)
			{
				return;
			}

			// A snapshot, so that handlers can change the listener list while it is walked.
			foreach (Listener listener in list.ToArray())
			{
				if (!listener.removed)
				{
					listener.invoke(e);
				}
			}
		}
	}
}
