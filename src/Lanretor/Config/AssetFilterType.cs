namespace Lanretor.Config
{
    /// <summary>
    /// The device property that an asset filter looks at.
    /// </summary>
    public enum AssetFilterType
    {
        MaxScreenSize,
        MinScreenSize,
        PixelDensity,
        SystemMemorySize,
        MaxTextureSize,
        GraphicsMemorySize,
        DeviceType,
        DeviceModel
    }
}
