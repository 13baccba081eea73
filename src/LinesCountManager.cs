/*
 * Shows the selected line count as "selected/maximum" and handles the lines buttons. Each button
 * writes a new count to World.player and redraws. The step buttons wrap around between 1 and the
 * level's maximum from GameData. The static instance lets the bet buttons set maximum lines.
 */
using UnityEngine;

public class LinesCountManager : MonoBehaviour
{
    public UILabel labelLinesCount;

    public static LinesCountManager instance;
    /// <summary>
    /// The level last shown. Start sets it to the player's level.
    /// </summary>
    int player_level = 1;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        player_level = World.player.get_level();
        SetLinesCountContent();

        Player.onLevelUpdated += OnLevelUp;
    }

    void OnLevelUp(int level)
    {
        SetLinesCountContent();
    }

    void SetLinesCountContent()
    {
        int max_lines       = GameData.max_lines(World.player.get_level());
        int last_bet_lines  = World.player.get_last_bet_lines();
        // If the level has risen since the last redraw, the label shows the new maximum instead of
        // the stored count; with a maximum of 20 it reads "20/20". player_level is then brought up
        // to date, so later redraws show the stored count again.
        if (labelLinesCount != null)
            labelLinesCount.text = ((player_level < World.player.get_level()) ? max_lines.ToString() : last_bet_lines.ToString()) + "/" + max_lines;
        player_level = World.player.get_level();
    }

    public void on_button_lines()
    {
        int current_lines = World.player.get_last_bet_lines();
        current_lines++;
        // Wraps past the top: with a maximum of 20, a count of 20 goes to 21 and is stored as 1.
        if(current_lines > GameData.max_lines(World.player.get_level()))
        {
            current_lines = 1;
        }
            
        World.player.set_last_bet_lines(current_lines);
        SetLinesCountContent();
    }

    public void on_button_lines_minus()
    {
        int current_lines = World.player.get_last_bet_lines();
        current_lines--;
        // Wraps below 1 back to the level's max_lines.
        if (current_lines < 1) {
            current_lines = GameData.max_lines(World.player.get_level());
        }
            
        World.player.set_last_bet_lines(current_lines);
        SetLinesCountContent();
    }

    public void on_button_lines_max()
    {
        int current_lines = GameData.max_lines(World.player.get_level());
        World.player.set_last_bet_lines(current_lines);
        SetLinesCountContent();
    }

    public void on_button_lines_min()
    {
        int current_lines = 1;
        World.player.set_last_bet_lines( current_lines );
        SetLinesCountContent();
    }

    private void OnDestroy()
    {
        Player.onLevelUpdated -= OnLevelUp;
    }
}
