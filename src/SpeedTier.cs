using System;
using System.Collections.Generic;

/// <summary>
/// A band of boat speeds, from minimumSpeed up to the next tier's, with the force that goes with
/// it.
/// </summary>
[Serializable]
public class SpeedTier
{
    public float minimumSpeed;
    public float speedForce;

    /// <summary>
    /// The tier with the highest minimumSpeed that speed reaches, or the slowest tier when speed
    /// reaches none. Null for an empty list.
    /// </summary>
    public static SpeedTier TierForValue(List<SpeedTier> tiers, float speed)
    {
        SpeedTier slowest = null;
        SpeedTier reached = null;
        foreach (SpeedTier tier in tiers)
        {
            if (slowest == null || tier.minimumSpeed < slowest.minimumSpeed)
            {
                slowest = tier;
            }
            if (speed >= tier.minimumSpeed && (reached == null || tier.minimumSpeed > reached.minimumSpeed))
            {
                reached = tier;
            }
        }
        return reached != null ? reached : slowest;
    }
}
