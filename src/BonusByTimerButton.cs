/*
 * Runs the timed coin bonus: the button is enabled once the player's next bonus time has passed,
 * and a click plays a chain of tweens that ends in payment. OnClick flies coin particles in,
 * showPanel shows the amount and sends the particles to endPos, update_bonus pays out and restarts
 * the timer, and disableParcticales hides everything again. Each step is named as the previous
 * tween's callWhenFinished, so renaming one of these methods breaks the chain. A claim counter
 * kept in PlayerPrefs lights one of four counter sprites per claim. The second and fourth claims
 * can enable the scratch card button, and the fourth also opens the wheel.
 */
using UnityEngine;

public class BonusByTimerButton : MonoBehaviour
{
    /// <summary>
    /// When set before Start, Start resets the bonus time and claims the bonus at once, then clears
    /// the flag.
    /// </summary>
    public static bool qa = false;
    public UISprite clockSprite;
    UIButton bonusButton;
    public TimerView timerView;
    public GameObject coinsParticles;
    public UIPanel BonusPanel;
    public Transform startPos;
    public Transform endPos;
    public Transform openWheelPos;
    public UISprite[] CounterImages;
    public UIButton scratchCardsButton;

    static BonusByTimerButton instance;

    void Awake()
    {
        instance = this;
        bonusButton = GetComponent<UIButton>();
        TimerManager.OnTimerExpire += OnTimerExpire;
        // The button starts enabled only if the stored next-bonus time is not in the future.
        SetBtnEnable((World.player.get_next_bonus_time() <= System.DateTime.Now), false );
    }

    void Start()
    {
        update_couner_state(true);

        if (qa)
        {
            World.player.reset_next_bonus_time(true);
            qa = false;
            OnClick();
        }
    }

    void OnTimerExpire( ETimer timer )
    {
        if (ETimer.bonus == timer)
        {
            timerView.Stop();
            SetBtnEnable(true, false);
        }
    }
    
    void OnClick()
    {
        coinsParticles.transform.localPosition = startPos.localPosition;

        SetBtnEnable(false, false);

        coinsParticles.SetActive(true);
        TweenPosition tp = TweenPosition.Begin(coinsParticles, 1.0F, new Vector3(0, 0,-4000));
        // Particles start at startPos and, after a 0.8 s delay, move over 1 s toward (0, 0, -4000)
        // before showPanel runs.
        tp.delay = 0.8f;
        tp.eventReceiver = this.gameObject;
        tp.callWhenFinished = "showPanel";
    }

    public void showPanel()
    {
        // The amount shown here and the amount paid in update_bonus follow the same rule: plain
        // bonus coins when get_if_double_bonuses_expire is true, and twice that otherwise.
        BonusPanel.transform.GetChild(0).GetComponent<UILabel>().text = World.player.get_if_double_bonuses_expire() ? World.player.get_bonus_coins().ToString() : (World.player.get_bonus_coins() * 2).ToString();
        TweenAlpha.Begin(BonusPanel.gameObject, 0.5F, 1f);
        TweenPosition tp = TweenPosition.Begin(coinsParticles, 0.5F, endPos.localPosition);
        tp.delay = 2f;
        tp.eventReceiver = this.gameObject;
        tp.callWhenFinished = "update_bonus";
        
    }

    void SetBtnEnable(bool _enable, bool immediate )
    {
        bonusButton.GetComponent<BoxCollider>().enabled = _enable;
        bonusButton.SetState( _enable ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, immediate );

        if (timerView != null && timerView.labelTimer != null)
        {
            if (_enable)
            {
                timerView.Stop();
                timerView.labelTimer.text = "READY";
                timerView.labelTimer.color = Color.white;
            }
            else
            {
                timerView.labelTimer.color = Color.white;
                timerView.Play();
            }
        }

        if(clockSprite != null)
        {
            if(_enable)
            {
                // The enabled state pulses the clock between its scale and 3% larger; disabling
                // removes that tween and restores the sprite's colour and pixel size.
                TweenScale ts = TweenScale.Begin(clockSprite.gameObject, 0.8F, clockSprite.transform.localScale * 1.03f);
                ts.from = clockSprite.transform.localScale;
                ts.style = UITweener.Style.PingPong;
            }
            else
            {
                TweenScale ts = clockSprite.gameObject.GetComponent<TweenScale>();
                if (ts != null)
                {
                    Destroy(ts);
                }
                clockSprite.color = Color.white;
                clockSprite.MakePixelPerfect();
            }
        }
        
    }

    public void update_bonus()
    {
        World.player.update_monets(World.player.get_if_double_bonuses_expire()?World.player.get_bonus_coins():World.player.get_bonus_coins()*2);
        SoundManager.PlayFX("sfx_alchemy_game_over");
        int bonus_counter = PlayerPrefs.GetInt("BONUS COUNTER", 0);
        PlayerPrefs.SetInt("BONUS COUNTER", bonus_counter + 1);
        // bonus_counter still holds the value from before this claim, so the next-bonus time is
        // not reset on the claim that raises the counter from 3 to 4.
        if(bonus_counter != 3)
        {
            World.player.reset_next_bonus_time(false);
        }
        update_couner_state(false);
        TweenAlpha ta = TweenAlpha.Begin(BonusPanel.gameObject, 0.8F, 0.0F);
        ta.eventReceiver = this.gameObject;
        ta.callWhenFinished = "disableParcticales";
    }

    public static void resetCounter()
    {
        // Static, so it relies on instance being set in Awake. It strips "_on" from the four
        // counter sprites and disables the scratch card button.
        instance.scratchCardsButton.SetState(UIButtonColor.State.Disabled, true);
        for(int i = 0; i < 4; i++ )
        {
            instance.CounterImages[i].spriteName = instance.CounterImages[i].spriteName.Replace("_on", string.Empty);
        }

    }

    void update_couner_state(bool start)
    {
        int bonus_counter = PlayerPrefs.GetInt("BONUS COUNTER", 0);
        // After the fourth claim the stored counter goes back to 0 for the next cycle, while this
        // call keeps working with 4.
        if(bonus_counter == 4)
        {
            PlayerPrefs.SetInt("BONUS COUNTER", 0);
            bonus_counter = 4;
        }
        // At start every claimed sprite is lit, e.g. counter 2 lights sprites 0 and 1. After a
        // claim only the newest one is lit, at index counter minus 1.
        if(start)
        {
            for (int i = 0; i < bonus_counter; ++i)
            {
                CounterImages[i].spriteName = CounterImages[i].spriteName + "_on";
            }
        }
        else
        {
            CounterImages[bonus_counter-1].spriteName = CounterImages[bonus_counter - 1].spriteName + "_on";
        }
        BoxCollider boxCollider;
        bool enable = false;
        // Only counters 2 and 4 can enable the scratch card button, and then only when
        // World.GetBool("SCRATCH CARDS") is true. For any other count enable stays false, so the
        // pulse below is removed.
        switch (bonus_counter)
        {
            case 2:
                enable = World.GetBool("SCRATCH CARDS");
                boxCollider = scratchCardsButton.GetComponent<BoxCollider>();
                boxCollider.enabled = enable;
                scratchCardsButton.SetState(enable ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, !start);
                break;
            case 4:
                // The wheel opens only after a live claim, not when the counter is restored on
                // start.
                if(!start)
                    Wheel.instance.openWheel(openWheelPos);
                enable = World.GetBool("SCRATCH CARDS");
                boxCollider = scratchCardsButton.GetComponent<BoxCollider>();
                boxCollider.enabled = enable;
                scratchCardsButton.SetState(enable ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, !start);
            break;
        }
        if (enable)
        {
            TweenScale ts = TweenScale.Begin(scratchCardsButton.gameObject, 0.8F, scratchCardsButton.transform.localScale * 1.03f);
            ts.from = scratchCardsButton.transform.localScale;
            ts.style = UITweener.Style.PingPong;
        }
        else
        {
            TweenScale ts = scratchCardsButton.gameObject.GetComponent<TweenScale>();
            if (ts != null)
            {
                Destroy(ts);
            }
        }
    }

    void disableParcticales()
    {
        BonusPanel.alpha = 0.0f;
        coinsParticles.SetActive(false);
        coinsParticles.transform.localPosition = startPos.localPosition;
    }

    void OnDestroy()
    {
        TimerManager.OnTimerExpire -= OnTimerExpire;
    }
}
