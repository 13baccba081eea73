// Stand-in for NGUI's widgets (not the real NGUI): rects with alpha, labels, sprites, textures, panels, atlases and
// buttons whose click runs their onClick list. Nothing is drawn; a widget "fills" once, on its first Update.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
    public override float alpha { get { return color.a; } set { color.a = value; } }

    public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols);
    public OnPostFillCallback onPostFill;
    bool filled;

    protected virtual void Awake() { }
    void Start() { OnStart(); }
    protected virtual void OnStart() { }

    void Update()
    {
        OnUpdate();
        if (filled) return;
        filled = true;
        // Runs once, with empty lists, on the first Update; NGUI calls onPostFill each time it
        // fills real geometry.
        if (onPostFill != null)
            onPostFill(this, 0, new BetterList<Vector3>(), new BetterList<Vector2>(), new BetterList<Color32>());
    }

    protected virtual void OnUpdate() { }
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UIAtlas : MonoBehaviour
{
    public List<string> spriteNames = new List<string>();
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
    public UIAtlas atlas;
}

public class UITexture : UIWidget
{
    public Material material;
    [SerializeField] Texture mTexture;
    public Texture mainTexture
    {
        get { return mTexture != null ? mTexture : (material != null ? material.mainTexture : null); }
        set { mTexture = value; }
    }
}

public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    public override float alpha { get { return mAlpha; } set { mAlpha = value; } }
}

public class UIButtonColor : MonoBehaviour
{
    public enum State { Normal, Hover, Pressed, Disabled }
    public State state;
    /// <summary>
    /// Only stores the state and ignores instant; NGUI's version also tweens the button's colour.
    /// </summary>
    public void SetState(State state, bool instant) { this.state = state; }
}

public class UIButton : UIButtonColor
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    /// <summary>
    /// Runs the list with no enabled check, unlike NGUI's UIButton, which skips a disabled button.
    /// </summary>
    void OnClick() { EventDelegate.Execute(onClick); }
}

/// <summary>A method to call: kept as its target and name, so that a cloned button calls the clone's component.</summary>
[Serializable]
public class EventDelegate
{
    public delegate void Callback();
    public MonoBehaviour target;
    public string methodName;
    Callback callback;

    public EventDelegate() { }
    public EventDelegate(Callback call)
    {
        target = call.Target as MonoBehaviour;
        methodName = call.Method.Name;
        callback = target == null ? call : null;
    }
    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    public void Execute()
    {
        if (callback != null) { callback(); return; }
        if (target == null) return;
        MethodInfo m = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
        try { m.Invoke(target, null); }
        catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray()) d.Execute();
    }
}

public class BetterList<T>
{
    public T[] buffer = new T[0];
    public int size;
    public T this[int i] { get { return buffer[i]; } set { buffer[i] = value; } }
    public void Add(T item)
    {
        if (size == buffer.Length) Array.Resize(ref buffer, Math.Max(8, size * 2));
        buffer[size++] = item;
    }
    public void Clear() { size = 0; }
}

public static class NGUITools
{
    static AudioSource source;

    /// <summary>There is no audio device: the clip "plays" on one shared source that reports it is playing.</summary>
    public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
    {
        if (clip == null) return null;
        if (!source) source = new GameObject("NGUI Sound").AddComponent<AudioSource>();
        source.isPlaying = true;
        return source;
    }
}
