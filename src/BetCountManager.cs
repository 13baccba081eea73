/*
 * Shows the player's bet and the total stake (bet times lines) on two labels, and handles the bet
 * buttons. Each button reads the stored bet, asks GameData for a new value for the player's level,
 * stores it on World.player and redraws. A level-up sets both bet and lines to the new level's
 * maximum.
 */
using UnityEngine;

public class BetCountManager : MonoBehaviour
{
    public UILabel labelBet;
    public UILabel labelBetTotal;

    void Start()
    {
        SetBetContent();
        // The handlers read World.player, so these subscriptions are removed again in OnDestroy.
        Player.onLevelUpdated += OnLevelUp;
        Player.onLinesCountUpdated += OnLinesCountChanged;
    }

    void OnLevelUp( int level )
    {
        World.player.set_last_bet(GameData.max_bet(level));
        World.player.set_last_bet_lines(GameData.max_lines(level));
        SetBetContent();
    }

    void OnLinesCountChanged( int count )
    {
        SetBetContent();
    }

    void SetBetContent()
    {
        float bet = World.player.get_last_bet();
        float lines = World.player.get_last_bet_lines();
        // Lines are read as a float, so the product keeps its fraction: bet 0.5 on 20 lines gives
        // 10, which "0.##" prints as "10", while 1.256 prints as "1.26".
        float total = bet * lines;
        
        if (labelBet != null)
            labelBet.text = string.Format("{0:0.##}", bet);
        if (labelBetTotal != null)
            labelBetTotal.text = string.Format("{0:0.##}", total);

    }

    public void on_button_bet()
    {
        float bet = World.player.get_last_bet();
        float next = GameData.next_bet(bet, World.player.get_level());
        World.player.set_last_bet(next);
        SetBetContent();
    }

    public void on_button_bet_minus()
    {
        float bet = World.player.get_last_bet();
        float next = GameData.previous_bet(bet, World.player.get_level());
        World.player.set_last_bet(next);
        SetBetContent();
    }

    public void on_button_bet_max()
    {
        float max = GameData.max_bet( World.player.get_level() );
        World.player.set_last_bet(max);
        SetBetContent();
        // Max bet also sets the line count to its maximum through the LinesCountManager singleton,
        // which must have run its Awake already.
        LinesCountManager.instance.on_button_lines_max();
    }

    public void on_button_bet_min()
    {
        float min = GameData.min_bet( World.player.get_level() );
        World.player.set_last_bet(min);
        SetBetContent();
    }

    private void OnDestroy()
    {
        Player.onLevelUpdated -= OnLevelUp;
        Player.onLinesCountUpdated -= OnLinesCountChanged;
    }
}
