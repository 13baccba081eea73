using UnityEngine.SceneManagement;

/// <summary>
/// Gives the current screen and loads a screen's scene.
/// </summary>
public static class ScreenManager
{
    static ScreenBase current_screen = new ScreenBase();

    public static ScreenBase get_current_screen()
    {
        return current_screen;
    }

    public static void load_screen(EScreen screen)
    {
        SceneManager.LoadScene(screen.ToString());
    }
}
