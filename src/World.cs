using UnityEngine;

/// <summary>
/// The game's shared state: the one player, the stored flags and the choice of bonus game.
/// </summary>
public static class World
{
    public static Player player = new Player();

    /// <summary>The bonus games that have a window in this program.</summary>
    static readonly EGameWindow[] bonus_games = { EGameWindow.wnd_bonus_game };

    /// <summary>A stored flag such as "disable ads" is set when its PlayerPrefs int is 1.</summary>
    public static bool GetBool(string key)
    {
        return PlayerPrefs.GetInt(key, 0) == 1;
    }

    public static EGameWindow GetRandomGame()
    {
        return bonus_games[Random.Range(0, bonus_games.Length)];
    }
}
