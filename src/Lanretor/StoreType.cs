namespace Lanretor
{
    /// <summary>
    /// The store a build is made for (set in the build configuration asset).
    /// </summary>
    public enum StoreType
    {
        AppleAppStore,
        GooglePlay,
        AmazonApps,
        XiaoMi
    }
}
