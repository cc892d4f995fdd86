namespace Characters
{
    /// <summary>
    /// The way a character's shop model faces when it is shown in a frame.
    /// </summary>
    public enum CharacterDirection
    {
        Front,
        Left,
        Right,
        Back
    }
}
