namespace Lanretor.NorriZo
{
    /// <summary>
    /// Ordered by size, smallest first, so a larger region compares greater; Torso is the largest.
    /// </summary>
    public enum RagdollBodyRegion
    {
        Hand,
        Foot,
        Arm,
        Leg,
        Head,
        Torso
    }
}
