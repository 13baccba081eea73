/// <summary>
/// The kinds of mark on the reels: plain marks that pay on lines, wilds that stand in for them, and the scatter and
/// bonus marks that start free spins and the bonus game.
/// </summary>
public enum EExtraMarkType
{
    mark,
    wild,
    scatter,
    bonus
}
