using UnityEngine;

/// <summary>
/// The screen being shown; its background music volume is the stored "musicvul" setting.
/// </summary>
public class ScreenBase
{
    public float GetBackGroungVolume()
    {
        return PlayerPrefs.GetFloat("musicvul", 0.8f);
    }
}
