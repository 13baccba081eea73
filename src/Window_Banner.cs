/*
 * Popup that shows a Banner's texture, opens the banner's URL when clicked, and frees the texture
 * and material it used when it closes.
 */
using UnityEngine;

public class Window_Banner : WindowBase
{
    public UITexture bannerTexture;
    public UIButton buttonClose;
    
    Banner banner;

    public override EGameWindow GetWindowType()
    {
        return EGameWindow.wnd_banner;
    }

    public override void Init(object init_params)
    {
        // Anything other than a Banner is ignored, leaving the window empty.
        if(init_params != null)
        {
            if (init_params is Banner)
            {
                banner = (Banner)init_params;
                // A new material per window holds the banner texture; OnWindowClose destroys it.
                this.bannerTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
                this.bannerTexture.material.mainTexture = banner.texture;
                this.bannerTexture.MakePixelPerfect();

                Vector2 spriteSize = new Vector2(banner.texture.width, banner.texture.height);
                Vector3 buttonCloseSetPos = this.buttonClose.transform.localPosition;
                // Places the close button at half the texture's width and height, e.g. a 400 by
                // 300 texture puts it at (200, 150).
                buttonCloseSetPos.x = spriteSize.x * 0.5f;
                buttonCloseSetPos.y = spriteSize.y * 0.5f;
                this.buttonClose.transform.localPosition = buttonCloseSetPos;
            }
        }
    }

    void OnBannerClick()
    {
        // Without a URL the click does nothing and the window stays open.
        if(banner != null && !string.IsNullOrEmpty(banner.url))
        {
            Application.OpenURL(banner.url);
            this.hide();
        }
    }

    public override void OnWindowClose()
    {
        // Runs from OnEndHide before the object is destroyed: the texture goes first, then the
        // material created in Init.
        GameObject.DestroyImmediate(this.bannerTexture.material.mainTexture);
        GameObject.DestroyImmediate(this.bannerTexture.material);
    }
}
