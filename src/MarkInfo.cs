/// <summary>
/// One mark of the reels: its kind, the sprite it draws and what a run of 3, 4 and 5 of it pays per bet.
/// </summary>
public class MarkInfo
{
    public EExtraMarkType markType;
    public string spriteName;
    public UIAtlas atlas;
    public float[] pays = new float[3];
}
