/// <summary>
/// Timer kinds; bonus is the only value.
/// </summary>
public enum ETimer
{
    bonus
}
