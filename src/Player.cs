/*
 * Holds one player's coins, experience, level, bet, lines, free spins, extra marks, boost and
 * bonus times. The events are static, so handlers hear changes from whichever Player raised them,
 * including a new one made on each SlotScene.Build. Coins, experience and bet counts raise no
 * event, so readers poll them.
 */
using System;

/// <summary>
/// The player's purse, level, bet and counters. Every set or update of a watched value raises its event.
/// </summary>
public class Player
{
    public const string AD_EVERY_SPIN = "ad_every_spin";
    const float start_monets = 100f;
    const double bonus_period_hours = 2;
    const double double_bonus_days = 3;

    public static event Action<int> onFreeSpinCountChanged;
    public static event Action<EExtraMarkType, int> onExtraMarksCountChanged;
    public static event Action<int> onLinesCountUpdated;
    public static event Action<int> onLevelUpdated;
    public static event Action<float, float> onPlayerBetChanged;
    public static event Action onBoostChanged;

    /// <summary>
    /// Coins start at 100, are stored as a float and have no lower bound; ceil_monets rounds up, so
    /// 12.3 becomes 13.
    /// </summary>
    float monets = start_monets;
    float experience;
    int level = 1;
    int bets_count;
    float total_bets;
    float total_wins;
    float last_bet;
    int last_bet_lines;
    int free_spins;
    int extra_bonus;
    int extra_wild;
    int extra_scatter;
    int boost_counter;
    DateTime next_bonus_time = DateTime.Now;
    /// <summary>
    /// Fixed when the Player is built: timed bonuses pay double for the next three days.
    /// </summary>
    DateTime double_bonuses_end = DateTime.Now.AddDays(double_bonus_days);

    public Player()
    {
        // Starts at the minimum bet and the maximum lines that GameData gives for level 1.
        last_bet = GameData.min_bet(level);
        last_bet_lines = GameData.max_lines(level);
    }

    public float get_monets() { return monets; }
    public void update_monets(float delta) { monets += delta; }
    public void ceil_monets() { monets = (float)Math.Ceiling(monets); }

    public float get_experience() { return experience; }
    public void update_experience(float delta) { experience += delta; }

    public int get_level() { return level; }
    /// <summary>
    /// Adds one level, raises onLevelUpdated with the new level, then returns that level.
    /// </summary>
    public int update_level()
    {
        level++;
        if (onLevelUpdated != null)
            onLevelUpdated(level);
        return level;
    }

    public int num_bets() { return bets_count; }
    public void update_num_bets(int delta) { bets_count += delta; }

    /// <summary>Each placed bet also counts towards the bets since the level began.</summary>
    public void update_total_bets(float bet)
    {
        total_bets += bet;
        // Also counts the bet, so calling update_num_bets(1) for the same spin would count it
        // twice.
        bets_count++;
    }
    public void update_total_wins(float win) { total_wins += win; }

    public float get_last_bet() { return last_bet; }
    public void set_last_bet(float bet)
    {
        float old = last_bet;
        last_bet = bet;
        // Handlers get the old and new bet; the event fires even when both are equal.
        if (onPlayerBetChanged != null)
            onPlayerBetChanged(old, bet);
    }

    public int get_last_bet_lines() { return last_bet_lines; }
    public void set_last_bet_lines(int lines)
    {
        last_bet_lines = lines;
        if (onLinesCountUpdated != null)
            onLinesCountUpdated(lines);
    }

    public int get_free_spins_count() { return free_spins; }
    public void set_free_spins_count(int count)
    {
        free_spins = count;
        if (onFreeSpinCountChanged != null)
            onFreeSpinCountChanged(count);
    }

    public int get_extra_bonus_count() { return extra_bonus; }
    public int get_extra_wild_count() { return extra_wild; }
    public int get_extra_scatter_count() { return extra_scatter; }
    public void update_extra_bonus_count(int delta) { extra_bonus = update_extra(EExtraMarkType.bonus, extra_bonus + delta); }
    public void update_extra_wild_count(int delta) { extra_wild = update_extra(EExtraMarkType.wild, extra_wild + delta); }
    public void update_extra_scatter_count(int delta) { extra_scatter = update_extra(EExtraMarkType.scatter, extra_scatter + delta); }

    /// <summary>
    /// Raises the event before the caller stores the result, so a handler that reads the getter
    /// still sees the old count: with 2 bonus marks and a delta of 1, handlers get (bonus, 3) while
    /// get_extra_bonus_count() still returns 2.
    /// </summary>
    int update_extra(EExtraMarkType type, int count)
    {
        if (onExtraMarksCountChanged != null)
            onExtraMarksCountChanged(type, count);
        return count;
    }

    public int get_boost_counter() { return boost_counter; }
    public void set_boost_counter(int count)
    {
        boost_counter = count;
        // The event carries no value; handlers read get_boost_counter, which is already updated.
        if (onBoostChanged != null)
            onBoostChanged();
    }

    public DateTime get_next_bonus_time() { return next_bonus_time; }

    /// <summary>true: the bonus is ready now; false: it is ready one bonus period from now.</summary>
    public void reset_next_bonus_time(bool ready_now)
    {
        // With false, a reset at 10:00 makes the bonus ready at 12:00.
        next_bonus_time = ready_now ? DateTime.Now : DateTime.Now.AddHours(bonus_period_hours);
    }

    /// <summary>
    /// Level 3 gives 150 coins.
    /// </summary>
    public int get_bonus_coins() { return 50 * level; }

    /// <summary>Timed bonuses pay double for the first days of play.</summary>
    public bool get_if_double_bonuses_expire() { return DateTime.Now >= double_bonuses_end; }
}
