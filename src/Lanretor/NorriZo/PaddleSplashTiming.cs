namespace Lanretor.NorriZo
{
    /// <summary>
    /// Whether a paddle splashes when it enters the water or when it leaves it.
    /// </summary>
    public enum PaddleSplashTiming
    {
        OnEnter,
        OnExit
    }
}
