using System;
using UnityEngine;

/// <summary>
/// Something obstacles can hurt or push aside. Died and Bumped keep each handler at most once, so
/// subscribing again does not double the calls.
/// </summary>
public abstract class Damageable : MonoBehaviour
{
	private Action<Damageable> _died;
	private Action<Damageable, Vector3> _bumped;

	public event Action<Damageable> Died
	{
		add
		{
			_died -= value;
			_died += value;
		}
		remove
		{
			_died -= value;
		}
	}

	public event Action<Damageable, Vector3> Bumped
	{
		add
		{
			_bumped -= value;
			_bumped += value;
		}
		remove
		{
			_bumped -= value;
		}
	}

	public abstract bool CanTakeDamage();

	public abstract void TakeDamage(float damage);

	/// <summary>
	/// Tells the Bumped listeners; subclasses apply the push itself.
	/// </summary>
	public virtual void Bump(Vector3 direction, ForceMode mode = ForceMode.Force)
	{
		if (_bumped != null)
		{
			_bumped(this, direction);
		}
	}

	protected void RaiseDied()
	{
		if (_died != null)
		{
			_died(this);
		}
	}
}
