namespace Characters
{
    /// <summary>
    /// The part of a model whose material a skin replaces (one TexturePoint each).
    /// </summary>
    public enum TextureLocation
    {
        Body,
        Face,
        Boat
    }
}
