using System;

/// <summary>
/// Level tables: the bets and lines each level allows and the experience it takes to leave it. Levels past the last
/// row use the last row.
/// </summary>
public static class GameData
{
    static readonly float[] bets = { 0.05f, 0.1f, 0.25f, 0.5f, 1f, 2f, 5f };
    static readonly int[] min_bet_index = { 0, 0, 1, 1, 2 };
    static readonly int[] max_bet_index = { 2, 3, 3, 4, 5 };
    static readonly int[] lines = { 9, 15, 20, 20, 20 };

    static int row(int level)
    {
        return Math.Min(Math.Max(level, 1), lines.Length) - 1;
    }

    public static float experience_for_levelup(int level)
    {
        return 20f * level;
    }

    public static float min_bet(int level) { return bets[min_bet_index[row(level)]]; }
    public static float max_bet(int level) { return bets[max_bet_index[row(level)]]; }
    public static int max_lines(int level) { return lines[row(level)]; }

    /// <summary>The next bet of the level; past the highest it wraps to the lowest.</summary>
    public static float next_bet(float bet, int level)
    {
        int min = min_bet_index[row(level)], max = max_bet_index[row(level)];
        int next = bet_index(bet) + 1;
        return bets[next > max || next < min ? min : next];
    }

    /// <summary>The previous bet of the level; below the lowest it wraps to the highest.</summary>
    public static float previous_bet(float bet, int level)
    {
        int min = min_bet_index[row(level)], max = max_bet_index[row(level)];
        int previous = bet_index(bet) - 1;
        return bets[previous < min || previous > max ? max : previous];
    }

    static int bet_index(float bet)
    {
        int i = 0;
        while (i < bets.Length - 1 && bets[i] < bet - 0.0001f)
            i++;
        return i;
    }
}
