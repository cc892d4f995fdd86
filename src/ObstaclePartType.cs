/// <summary>
/// Which part of an obstacle was hit, as tagged on its CollisionForwarder.
/// </summary>
public enum ObstaclePartType
{
    Body,
    Edge,
    Top,
    Head
}
