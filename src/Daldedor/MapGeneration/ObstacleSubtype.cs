namespace Daldedor.MapGeneration
{
    /// <summary>
    /// What an obstacle is, for choosing its effects.
    /// </summary>
    public enum ObstacleSubtype
    {
        None,
        Rock,
        Log,
        Animal,
        Wave
    }
}
