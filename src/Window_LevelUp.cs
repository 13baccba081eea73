/// <summary>
/// Level-up window; reports EGameWindow.wnd_level_up as its type.
/// </summary>
public class Window_LevelUp : WindowBase
{
    public override EGameWindow GetWindowType()
    {
        return EGameWindow.wnd_level_up;
    }
}
