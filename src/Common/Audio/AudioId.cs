namespace Common.Audio
{
    /// <summary>
    /// The game's sound effects. New values go at the end: the value is stored as a number in the
    /// prefabs that name one (ScaledDirectionMover.sfxOnMove).
    /// </summary>
    public enum AudioId
    {
        // Menus
        ButtonClick,
        MenuOpen,
        MenuClose,
        CountdownTick,
        CameraShutter,
        RustyClick,

        // Gachapon
        GatchaTwitch,
        Drumroll,
        MachineCoin,
        Cheer,

        // Run
        Coin1,
        Bounce,
        Jump,
        Stunt1,
        Stunt2,
        Stunt3,
        StuntComplete,
        DeathStinger,
        Chomp,
        Tidalwave,
        WaterPlop,
        WaterSplash,

        // Power-ups
        PowerUpBooster,
        PowerUpLife,
        PowerUpMagnet,
        PowerUpTime
    }
}
