using UnityEngine;

/// <summary>
/// One mark's place on a reel: the mark it shows and its win animation.
/// </summary>
public class UIBarabanSprite : MonoBehaviour
{
    public MarkInfo markInfo;

    internal void SetMark(MarkInfo mark)
    {
        markInfo = mark;
        UISprite sprite = GetComponent<UISprite>();
        sprite.atlas = mark.atlas;
        sprite.spriteName = mark.spriteName;
    }

    public void AnimateExtra()
    {
        TweenMark.Begin(gameObject, Vector3.one);
    }
}
