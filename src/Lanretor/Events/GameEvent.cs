/*
 * Declares an empty event type with no fields or methods.
 */
using UnityEngine;

namespace Lanretor.Events {
	public class GameEvent {

	}
}
