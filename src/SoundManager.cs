using System.Collections.Generic;

/// <summary>
/// There is no audio device: what would be playing is kept in these fields (the background track
/// and its volume, the last effect started and the looping effects still playing).
/// </summary>
public static class SoundManager
{
    public const string MAIN_MUSIC = "main_music";
    public const string FREE_SPINS_MUSIC = "free_spins_music";

    public static bool enable_sound = true;
    public static string music;
    public static float music_volume = 0.8f;
    public static string last_fx;
    public static HashSet<string> looping_fx = new HashSet<string>();

    public static void PlayFX(string name, bool loop = false, float volume = 1f, float pitch = 1f)
    {
        if (!enable_sound)
            return;

        last_fx = name;
        if (loop)
            looping_fx.Add(name);
    }

    public static void StopFX(string name)
    {
        looping_fx.Remove(name);
    }

    /// <summary>
    /// Stops the looping effects.
    /// </summary>
    public static void StopLongFX()
    {
        looping_fx.Clear();
    }

    public static void SetBgMusicVolume(float volume)
    {
        music_volume = volume;
    }

    public static void PlayBackgroundMusic()
    {
        music = World.player.get_free_spins_count() > 0 ? FREE_SPINS_MUSIC : MAIN_MUSIC;
    }

    public static void Reset()
    {
        enable_sound = true;
        music = null;
        music_volume = ScreenManager.get_current_screen().GetBackGroungVolume();
        last_fx = null;
        looping_fx.Clear();
    }
}
