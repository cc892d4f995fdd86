namespace Daldedor.MapGeneration
{
    /// <summary>
    /// How an obstacle behaves; GameDataManager turns it into the run's failure reason.
    /// </summary>
    public enum ObstacleType
    {
        Stationary,
        Moving,
        Land,
        Chaser,
        Projectile
    }
}
