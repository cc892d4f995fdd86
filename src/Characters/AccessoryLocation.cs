namespace Characters
{
    /// <summary>
    /// The place on a model where an accessory of a skin is attached (one AccessoryPoint each).
    /// </summary>
    public enum AccessoryLocation
    {
        Head,
        Face,
        Neck,
        Back,
        Boat
    }
}
