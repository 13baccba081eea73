using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One reel. Its result is known when the spin starts; it rolls until its stop time and until the reel before it has
/// stopped, then shows the result and raises OnBarababanStop.
/// </summary>
public class UIBaraban : MonoBehaviour
{
    public const string rolling_sprite = "blur";

    public delegate void EventBaraban(UIBaraban baraban);
    public static event EventBaraban OnBarababanStop;

    public int id;

    readonly List<UIBarabanSprite> sprites = new List<UIBarabanSprite>();
    List<MarkInfo> result = new List<MarkInfo>();
    bool spinning;
    float stop_time;
    UIBaraban previous;

    /// <summary>Fills the reel with its sprites, one a row, showing random marks.</summary>
    internal void Generate(SlotModel model, int rows)
    {
        for (int row = 0; row < rows; row++)
        {
            var go = new GameObject("mark_" + row);
            go.transform.SetParent(transform);
            go.transform.localPosition = new Vector3(0f, 100f * (1 - row));
            go.AddComponent<UISprite>();
            UIBarabanSprite sprite = go.AddComponent<UIBarabanSprite>();
            sprite.SetMark(model.RandomMark());
            sprites.Add(sprite);
        }
    }

    internal void Spin(List<MarkInfo> marks, float seconds, UIBaraban previous_baraban)
    {
        result = marks;
        previous = previous_baraban;
        stop_time = Time.time + seconds;
        spinning = true;
        foreach (UIBarabanSprite sprite in sprites)
            sprite.GetComponent<UISprite>().spriteName = rolling_sprite;
    }

    public void PrologRotation(float seconds)
    {
        stop_time += seconds;
    }

    internal void StopNow()
    {
        if (spinning)
            stop_time = Time.time;
    }

    void Update()
    {
        if (!spinning || Time.time < stop_time || (previous != null && previous.spinning))
            return;

        spinning = false;
        for (int row = 0; row < sprites.Count; row++)
            sprites[row].SetMark(result[row]);
        if (OnBarababanStop != null)
            OnBarababanStop(this);
    }

    public List<MarkInfo> GetMarksResult()
    {
        return result;
    }

    public List<UIBarabanSprite> GetSpritesResult()
    {
        return sprites;
    }
}
