namespace Lanretor.Social
{
    /// <summary>
    /// Size of a Graph API profile picture; the name, lower-cased, is the "type" query value.
    /// </summary>
    public enum FacebookPictureType
    {
        Small,
        Normal,
        Large,
        Square
    }
}
