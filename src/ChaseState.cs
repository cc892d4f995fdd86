/// <summary>
/// Where the chaser is in its cycle: out of sight, closing in on a slow boat, or attacking.
/// </summary>
public enum ChaseState
{
    Hidden,
    Approaching,
    Attacking
}
