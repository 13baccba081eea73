/// <summary>
/// Every pop-up window type; a window prefab is registered under its value's name.
/// </summary>
public enum EGameWindow
{
    wnd_invalid,
    wnd_add_found,
    wnd_banner,
    wnd_big_win,
    wnd_bonus_by_timer,
    wnd_bonus_game,
    wnd_bonus_game_box,
    wnd_extra_marks_present,
    wnd_free_spin_animation,
    wnd_level_up,
    wnd_mega_win,
    wnd_rate_us,
    wnd_settings
}
