using UnityEngine;

/// <summary>
/// A downloaded banner for Window_Banner: its image and the link a click opens.
/// </summary>
public class Banner
{
    public Texture2D texture;
    public string url;
}
