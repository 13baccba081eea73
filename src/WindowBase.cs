/*
 * Base class for popup windows: Awake prepares the open animation, show plays the open sound and
 * scale-in, and OnWindowShow marks the window as shown and, for a fixed set of window types, shows
 * an ad banner. hide plays the close sound and scale-out, then OnEndHide runs the OnWindowClose
 * hook, notifies WindowManager and any OnWindowCloseAction subscriber, hides the banner for the
 * same types and destroys the object. Subclasses give their type through GetWindowType and add
 * their own setup and close steps through Init and OnWindowClose.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WindowBase : MonoBehaviour
{
    public WindowData windowData;

    public Transform window;
    public UISprite backgound_shadow;
    public string sound_name_open = string.Empty;
    public string sound_name_close = string.Empty;

    public bool custom_sound_open;
    public bool custom_sound_close;
    /// <summary>
    /// Set only when the open animation has finished; hide does nothing before then.
    /// </summary>
    bool isWindowShow;

    //событие закрытия окна для потомков
    internal System.Action<WindowData> OnWindowCloseAction;

    /// <summary>
    /// Target alpha for the background shadow fade-in, 0.66 unless a subclass overrides it.
    /// </summary>
    internal virtual float get_shadow_alfa()
    {
        return 0.66f;
    }

    internal virtual bool CanShowBanner()
    {
        return false;
    }

    public virtual EGameWindow GetWindowType()
    {
        return EGameWindow.wnd_invalid;
    }

    public virtual bool OnlyOneInList()
    {
        return true;
    }

    public virtual void Init(object init_params)
    {
    }

    private void Awake()
    {
        if (backgound_shadow != null)
        {
            // The shadow fades in over 0.3 s as soon as the window is created, before show is
            // called.
            TweenAlpha.Begin(backgound_shadow.gameObject, 0.3f, get_shadow_alfa());
        }

        if (window != null)
        {
            // Starts at 1% scale so the show tween can grow it to full size.
            window.transform.localScale = new Vector3(0.01f, 0.01f, 1f);
        }
    }

    //показать окно
	public void show()
	{
        // With custom_sound_open set, an empty sound_name_open means no sound; without it the
        // default "window-open" plays.
        if (custom_sound_open)
        {
            if (sound_name_open != string.Empty)
                SoundManager.PlayFX(sound_name_open, false);
        }
        else
            SoundManager.PlayFX("window-open", false);

        if (window != null)
        {
            // The window_show curve scales the window to 1, and the tween calls OnWindowShow by
            // name on this object when it is done.
            var tween = SlotTweenScale.Begin(window.gameObject, ETweenType.window_show, Vector3.one);
            tween.eventReciever = this.gameObject;
            tween.functionName = "OnWindowShow";
        }
        else
        {
            // With no window transform there is nothing to scale, so the same length is waited out
            // in a coroutine.
            StartCoroutine(OnWindowShowDelay());
        }
    }

    IEnumerator OnWindowShowDelay()
    {
        AnimationCurve curve = SlotTweenManager.get_curve(ETweenType.window_show);
        // Waits for the time of the curve's last key, which Unity keeps as the latest, so both
        // paths take as long as the show animation.
        yield return new WaitForSeconds(curve[curve.length - 1].time);
        OnWindowShow();
    }

    public virtual void OnWindowShow()
    {
        EGameWindow type = this.GetWindowType();

        // These five types show a banner while open; OnEndHide hides it for the same list, so the
        // two lists must stay in step.
        if (type.Equals(EGameWindow.wnd_bonus_game_box) ||
            type.Equals(EGameWindow.wnd_extra_marks_present) ||
            type.Equals(EGameWindow.wnd_level_up) ||
            type.Equals(EGameWindow.wnd_rate_us) ||
            type.Equals(EGameWindow.wnd_settings))
        {

            // The custom handler is used when active, otherwise the Google handler.
            if (CustomAdsHandlar.active)
            {
                CustomAdsHandlar.ShowBanner();
            }
            else
            {
                GoogleAdsHandler.ShowBanner();
            }
        }

        isWindowShow = true;
    }

    public virtual void hide()
    {
        if (!isWindowShow) return;

        // Stops whichever open sound show started, using the same custom or default choice, before
        // the close sound plays.
        if (custom_sound_open)
        {
            if (sound_name_open != string.Empty)
                SoundManager.StopFX(sound_name_open);
        }
        else
        {
            SoundManager.StopFX("window-open");
        }

        if (custom_sound_close)
        {
            if (sound_name_close != string.Empty)
                SoundManager.PlayFX(sound_name_close, false);
        }
        else
            SoundManager.PlayFX("window-close", false);

        if (backgound_shadow != null)
        {
            TweenAlpha.Begin(backgound_shadow.gameObject, 0.3f, 0f);
        }

        if (window != null)
        {
            // Same tween helper as show but with the window_hide curve; OnEndHide runs when it
            // completes.
            var tween = SlotTweenScale.Begin(window.gameObject, ETweenType.window_hide, Vector3.one);
            tween.eventReciever = this.gameObject;
            tween.functionName = "OnEndHide";
        }
        else
        {
            OnEndHide();
        }
    }

    /// <summary>
    ///  Закрытие или удаление окна
    /// </summary>
    void OnEndHide()
    {
        // The subclass hook runs before the manager and subscribers hear of the close, and the
        // object is destroyed last.
        OnWindowClose();

        WindowManager.OnWindowClose(this);

        //если есть подписка на событие закрытия окна - вызвать
        if (OnWindowCloseAction != null)
            OnWindowCloseAction(windowData);

        EGameWindow type = this.GetWindowType();

        if (type.Equals(EGameWindow.wnd_bonus_game_box) ||
            type.Equals(EGameWindow.wnd_extra_marks_present) ||
            type.Equals(EGameWindow.wnd_level_up) ||
            type.Equals(EGameWindow.wnd_rate_us) ||
            type.Equals(EGameWindow.wnd_settings))
        {
            if (CustomAdsHandlar.active)
            {
                CustomAdsHandlar.HideBanner();
            }
            else
            {
                GoogleAdsHandler.HideBanner();
            }
        }
        Destroy(this.gameObject);
    }

    public virtual void OnWindowClose()
    {

    }

    public virtual void OnBack()
    {
        // The back action closes the window unless a subclass overrides it.
        hide();
    }
}
