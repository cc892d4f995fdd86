using System;

/// <summary>
/// How a boat handles with a skin, and how forgiving the shark chase is with it.
/// </summary>
[Serializable]
public class SkinStats
{
    // Boat handling
    public float speed;
    public float scoreScale;
    public float groundRotationSpeed;
    public float airRotationSpeed;
    public float jumpForce;

    // Chase tuning
    public float initialChaseImmunity;
    public float minimumSpeed;
    public float minimumWarningSpeed;
    public float timeBelowMinimumDurationTrigger;
    public float fallBehindSpeed;
    public float fallBehindDurationTrigger;
    public float chaseProgress;
    public float chaseDecrement;
    public float attackPause;
    public float currentAttackTime;
}
