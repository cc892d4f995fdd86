namespace Lanretor.Data
{
    /// <summary>
    /// The image format FileHelper.SaveTexture2D writes.
    /// </summary>
    public enum TextureType
    {
        PNG,
        JPG
    }
}
