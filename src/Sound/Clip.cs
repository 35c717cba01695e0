namespace Tordalio.Sound
{
    /// <summary>
    /// Names for the ids that SoundManager plays; the scripts cast them to int.
    /// </summary>
    public enum Clip
    {
        // Sound effects (PlaySFX)
        HumanRun = SoundManager.SFX_RUN,
        WolfRun = SoundManager.SFX_RUN2,
        Flap = SoundManager.SFX_FLAP,
        SplashIn = SoundManager.SFX_SPLASH,
        Ability = SoundManager.SFX_SWOOSH,

        // Music (PlayMusic); 0 is the title's track, the one the singleton starts with
        MainMenu = 0,
        Game = SoundManager.MUSIC_LEVEL1,
        GameScene2 = SoundManager.MUSIC_LEVEL2,
        GameScene3 = SoundManager.MUSIC_LEVEL3
    }
}
