namespace Bribedex.Mobile
{
    /// <summary>
    /// Screen shapes the layouts are made for, long side to short side (Device.RatioForSize).
    /// </summary>
    public enum AspectRatio
    {
        _4x3,
        _16x9,
        _16x10,
        _39x18
    }
}
