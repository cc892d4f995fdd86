/*
 * Relays this object's physics collisions, tagged with its serialized part type, to whoever
 * subscribes to Collided.
 */
using UnityEngine;
using System;

public class CollisionForwarder : MonoBehaviour {
    private Action<CollisionForwarder, Collision> _collided;
    [SerializeField]private ObstaclePartType _partType;



    public event Action<CollisionForwarder, Collision> Collided
    {
        add
        {
            // Removing before adding means the same handler is never registered twice, however
            // often it subscribes.
            _collided -= value;
            _collided += value;
        }
        remove
        {
            _collided -= value;
        }
    }

    public ObstaclePartType PartType
    {
        get { return _partType; }
    }

	private void OnCollisionEnter(Collision collision)
	{
        if (_collided != null)
        {
            _collided(this, collision);
        }
	}

}
