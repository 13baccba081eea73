/// <summary>
/// Rate-us window; reports EGameWindow.wnd_rate_us as its type.
/// </summary>
public class Window_RateUs : WindowBase
{
    public override EGameWindow GetWindowType()
    {
        return EGameWindow.wnd_rate_us;
    }
}
