namespace Daldedor.MapGeneration
{
    /// <summary>
    /// The part of the river an obstacle belongs to.
    /// </summary>
    public enum LevelArea
    {
        Any,
        River,
        Jungle,
        Canyon,
        Cave
    }
}
