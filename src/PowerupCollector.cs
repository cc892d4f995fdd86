/*
 * Holds a Boat reference that is assigned through the Unity inspector.
 */
using UnityEngine;
using Lanretor.Utils.Game;

public class PowerupCollector : MonoBehaviour {

    public Boat boat;
}
