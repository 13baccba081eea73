/// <summary>
/// One open window: its type, the parameters it was opened with and its WindowBase.
/// </summary>
public class WindowData
{
    public EGameWindow type;
    public object init_params;
    public WindowBase windowBase;
}
