/*
 * Runs the double-or-nothing game offered after a manual win, on a sprite that also shows the win
 * amount and the boost multiplier. OnWinEvent calls play, which raises the panel and starts
 * label_duoble blinking between the win and lose colors. Each click stops the blink, draws a 50%
 * result and either doubles the sum or zeroes it, crediting the difference to the player. When the
 * sum animation ends, on_end_set_win_text reopens play or calls reset, and a new spin or a boost
 * change also resets.
 */
using UnityEngine;

public class WinDoubleManager : UISprite
{
    private BoxCollider _collider;
    private UILabel label_duoble;
    public UILabel label_win_coins;
    public UILabel multipleLabel;

    private TweenValue tween_value;
    private TweenColor tween_color;

    private Color default_color = Color.white;
    /// <summary>
    /// win_color and loose_color must differ, because calc_result decides the outcome by comparing
    /// the label color with win_color.
    /// </summary>
    private Color win_color = Color.white;
    private Color loose_color = Color.black;

    /// <summary>
    /// Clicks in the current round; after the third the round ends even on a win.
    /// </summary>
    private int clk = 0;
    /// <summary>
    /// True while the label blinks and clicks are accepted.
    /// </summary>
    private bool game = false;
    /// <summary>
    /// Set on a loss or any reset so a finishing sum animation cannot reopen play.
    /// </summary>
    private bool game_over = false;
    private float time = 0f;
    private float blink_time = 0.1f;
    private bool blink_value = true;
    /// <summary>
    /// win_sum is the current stake and prev_sum the value already shown and credited, so each
    /// result credits only win_sum - prev_sum.
    /// </summary>
    private float win_sum = 0f;
    private float prev_sum = 0f;
    private bool win;

    Vector3 startPosition;

    public delegate void Event();
    public static event Event OnDoubleLoseEvent;

    protected override void Awake()
    {
        base.Awake();
        // Outside play mode the method stops here after the base setup, so no events are
        // subscribed and no player data is read.
        if (!Application.isPlaying)
            return;


        //игрок может пооявиться бустер что пропадет выигрыш, поэтому подписка на поальное пропадание и возвращение
        Player.onBoostChanged += OnBoostCounterChange;
        UISlotController.OnSpinEvent += OnSpinEvent;
        UISlotController.OnWinEvent += OnWinEvent;
        _collider = GetComponent<BoxCollider>();
        label_duoble = GetComponentInChildren<UILabel>();

        // Shows the boost as "X" plus the count, e.g. "X2", only while a boost is active.
        if (World.player.get_boost_counter() > 0)
            multipleLabel.text = "X" + World.player.get_boost_counter();
    }

    private void OnSpinEvent()
    {
        reset();
    }

    private void OnWinEvent(UISlotController.WinInfo winInfo)
    {
        if(label_win_coins != null)
        {
            // "{0:0.##}" prints at most two decimals and no trailing zeros, e.g. 12.5 as "12.5"
            // and 12 as "12".
            label_win_coins.text = string.Format("{0:0.##}", winInfo.coins);
        }

		// The double game is offered only for positive wins from manual spins.
		if(winInfo.coins > 0 && !winInfo.auto_spin_mode)
			play(winInfo.coins);
    }

    private void OnBoostCounterChange()
    {
        if (World.player.get_boost_counter() > 0)
        {
            // A new or changed boost updates the label and calls reset, which closes any double
            // round already open.
            multipleLabel.text = "X" + World.player.get_boost_counter();
            //отработать если бустер был прерван после начала отображения дабла
            reset();
        }
        else
        {
            // When the boost runs out, the label grows to four times its scale over 1.2 s and
            // fades to 0.2 alpha after a 0.5 s delay; the end of the scale tween calls
            // EndAnimOnBoostCounterChange.
            TweenScale tweenScale = TweenScale.Begin(multipleLabel.gameObject, 1.2f, multipleLabel.transform.localScale* 4f);
            tweenScale.eventReceiver = gameObject;
            tweenScale.callWhenFinished = "EndAnimOnBoostCounterChange";

            var tweenAlpha = TweenAlpha.Begin(multipleLabel.gameObject, 1.2f, 0.2f);
            tweenAlpha.delay = 0.5f;
        }
    }

    private void EndAnimOnBoostCounterChange()
    {
        // The tweens are removed before scale and alpha are restored so they cannot reapply their
        // values; the label is left blank for the next boost.
        Destroy(multipleLabel.GetComponent<TweenAlpha>());
        Destroy(multipleLabel.GetComponent<TweenScale>());
        multipleLabel.text = string.Empty;
        multipleLabel.transform.localScale = Vector3.one;
        multipleLabel.alpha = 1f;
    }

    protected override void OnStart()
    {
        base.OnStart();
        if (!Application.isPlaying)
            return;

        _collider.enabled = false;
        // The resting place that play moves up from by 61 units and reset returns to.
        startPosition = transform.localPosition;
    }

    //вызывается из другого класса win текст и запись суммы
    public void play(float _win_sum)
    {
        // Starting a round clears game_over and clk and sets both sums to the win, e.g. 10, so the
        // first result credits 10 on a win or -10 on a loss.
        game_over = false;
        prev_sum = win_sum = _win_sum;
        clk = 0;
        // A color tween left over from reset is removed so it cannot fade the label while it
        // blinks.
        if (tween_color != null)
            Destroy(tween_color);

        _collider.enabled = true;
        start_blink_color();
        game = true;
        TweenPosition.Begin(gameObject, 0.2f, startPosition + new Vector3(0f, 61f));
    }

    //начальное состояние цвета
    private void start_blink_color()
    {
        // The first color is random, win or lose with equal chance.
        blink_value = Random.Range(0, 2) == 1;
        set_double_color();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (!Application.isPlaying)
            return;

        //если включился таймер игры, то можно счелкать изменить цвет
        if (game)
        {
            time += Time.deltaTime;
            // Flips the color every blink_time, 0.1 s, while the round is open.
            if (time >= blink_time)
            {
                time = 0f;
                blink_value = !blink_value;
                set_double_color();
            }
        }
    }

    //если клик то остановить цвет и посчитать выйгрыш
    private void OnClick()
    {
        // Input is closed first, then the result is drawn: Range(0, 100) gives 0 to 99, so 0 to 49
        // win, 50 chances in 100.
        clk++;
        stop();
        win = Random.Range(0, 100) < 50;
        // The drawn result is shown as the label color, which calc_result then reads.
        blink_value = win;
        set_double_color();
        calc_result();
    }

    private void calc_result()
    {
        if (label_duoble.color == win_color)
        {
            sart_won();
        }
        else
        {
            sart_loose();
        }
    }

    private void set_double_color()
    {
        label_duoble.color = blink_value ? win_color : loose_color;
    }

    //если выиграл = прибавить к выигрышу
    private void sart_won()
    {
        // A stake of 20 becomes 40 and the player is credited 20; prev_sum moves to 40 only after
        // the tween has been started from 20.
        win_sum *= 2;
        World.player.update_monets(win_sum - prev_sum);
        animate_sum();
        prev_sum = win_sum;
        SoundManager.PlayFX("double_win");
    }

    //если проиграл - выйгрыш равне нулю
    private void sart_loose()
    {
        game_over = true;
        win_sum = 0f;
        // A loss credits -prev_sum, e.g. -40 after two wins from 10.
        World.player.update_monets(win_sum - prev_sum);
        animate_sum();
        prev_sum = win_sum;
        SoundManager.PlayFX("double_loose");

        if (OnDoubleLoseEvent != null)
        {
            OnDoubleLoseEvent();
        }
    }
    //анимация выигрыша
    private void animate_sum()
    {
        // Counts the shown sum from prev_sum to win_sum over 0.5 s, calling set_win_text for each
        // value and on_end_set_win_text at the end, so prev_sum must still hold the old value
        // here.
        tween_value = TweenValue.Begin(gameObject, 0.5f, win_sum);
        tween_value.from = prev_sum;
        tween_value.target = transform;
        tween_value.eventReceiver = gameObject;
        tween_value.customFunction = "set_win_text";
        tween_value.callWhenFinished = "on_end_set_win_text";
    }

    private void set_win_text(float value)
    {
        label_win_coins.text = string.Format("{0:0.##}", value);
    }
    //выполнить когда анимация обозначения выйгрыша завершена
    private void on_end_set_win_text()
    {
        //если сыгррал меньше 3м pаз и выиграл то можно продолжить игру
        if (blink_value && clk < 3)
        {
            // A win with fewer than three clicks reopens input, so at most three results are
            // drawn, e.g. 10, 20, 40, 80; a loss or the third click leads to reset.
            if (!game_over)
            {
                _collider.enabled = true;
                game = true;
            }
        }
        else
        {
            reset();
        }
    }

    private void stop()
    {
        game = false;
        _collider.enabled = false;
    }

    /// <summary>
    /// Like reset, but sets label_duoble to default_color at once instead of fading it.
    /// </summary>
    public void forse_reset()
    {
        game_over = true;
        TweenPosition.Begin(gameObject, 0.2f, startPosition);
        stop();
        label_duoble.color = default_color;
        clk = 0;
    }

    /// <summary>
    /// Closes the round: blocks reopening, moves the panel back to startPosition, disables clicks
    /// and fades the label to default_color, keeping the tween so the next play can remove it.
    /// </summary>
    public void reset()
    {
        game_over = true;
        TweenPosition.Begin(gameObject, 0.2f, startPosition);
        stop();
        tween_color = TweenColor.Begin(label_duoble.gameObject, 0.5f, default_color);
        clk = 0;
    }

    private void OnDestroy()
    {
        Player.onBoostChanged -= OnBoostCounterChange;
        UISlotController.OnSpinEvent -= OnSpinEvent;
        UISlotController.OnWinEvent -= OnWinEvent;
    }
}
