/*
 * Runs a slot spin from button press to payout. Spin charges the stake unless a free spin is left,
 * starts the reels through SlotModel and raises OnSpinEvent. When the reel with the last id
 * reports that it stopped, OnAllBarabansStop works out the win and applies the free-spin and boost
 * multipliers. It then pays out, handles expiring and newly found special marks, big wins and
 * level-ups, and either shows the won lines or schedules the next auto spin. Windows produced by a
 * spin are queued in WindowManager and shown after it, and the static isPlaying flag keeps a
 * second spin from starting while the reels turn.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class UISlotController : MonoBehaviour
{
    public static string[] feedbackClipNames = new string[] {"alright",
                                                             "divine",
                                                             "doing great",
                                                             "good one",
                                                             "good work",
                                                             "great",
                                                             "kudos",
                                                             "look at you go",
                                                             "lovely",
                                                             "nice move",
                                                             "nice one",
                                                             "nicely done",
                                                             "not bad",
                                                             "success",
                                                             "that's incredible",
                                                             "there you go",
                                                             "thumbs up",
                                                             "you rule",
                                                             "you're a natural",
                                                             "you're a pro"
                                                            };

    public static UISlotController instance;
    public TextMeshPro feedbackLabel;
    public UIBaraban [] barabans;
    public UIAtlas InterfaceAtlas;
    public UIAtlas marksAtlas;
    public UIAtlas bonusAtlas;
    public UIAtlas scatAtlas;
    public UIAtlas wildAtlas;
    public UILinesManager m_lines_manager;

    public AudioClip barabansClip;

    /// <summary>
    /// Static, so it is shared by every instance; OnDestroy clears it so that a new controller can
    /// spin.
    /// </summary>
    public static bool isPlaying = false;

    public delegate void Event();
    public static event Event OnSpinEvent;
    public static event Event OnSpinCancelEvent;
    public static event Event OnStopEvent;
    public static event Event AnimateBonusEvent;
    public static event Event AnimateScatterEvent;
    public static event Event OnCanStopEvent;

    public delegate void EventGameMark( EExtraMarkType markFound, int count );
    public static event EventGameMark OnGameMarkFound;

    public delegate void EventWin( WinInfo winInfo );
    public static event EventWin OnWinEvent;

    SlotModel m_slot;
    Player m_player;

    bool auto_spin_mode;
    AudioSource barabansSource;
    public float volume = 1.0f;
    public float pitch  = 1.0f;

    /// <summary>
    /// Read from the free-spin count before CheckFreeSpins uses one up, so it tells whether the
    /// spin that just finished was free.
    /// </summary>
    internal bool last_spin_is_free;

    public class WinInfo
    {
        public float coins;
        public bool auto_spin_mode;
    }

    private void Awake()
    {
        instance = this;
        m_player = World.player;
        // The slot is built on the first post-fill of the child texture rather than in Start; the
        // m_slot check in OnStart makes every later fill do nothing.
        GetComponentInChildren<UITexture>().onPostFill += OnStart;
    }

    private void OnStart(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
    {
        if (m_slot != null)
        {
            return;
        }
        m_slot = new SlotModel();
        m_slot.InitAtlases(OnInitedSlotModel);
        m_lines_manager.Init(m_slot, this);

        m_player.set_free_spins_count(m_player.get_free_spins_count());

        // Applies the player's stored extra bonus, wild and scatter counts to the new model.
        m_slot.checkExtra(EExtraMarkType.bonus, m_player.get_extra_bonus_count());
        m_slot.checkExtra(EExtraMarkType.wild, m_player.get_extra_wild_count());
        m_slot.checkExtra(EExtraMarkType.scatter, m_player.get_extra_scatter_count());

        Player.onFreeSpinCountChanged += OnFreespinsCountChanged;
        Player.onExtraMarksCountChanged += OnExtraMarkCountChanged;

        Player.onLinesCountUpdated += OnLinesCountChanged;

        UIBaraban.OnBarababanStop += OnBarababanStop;
    }

    void OnFreespinsCountChanged( int count )
    {
        SoundManager.PlayBackgroundMusic();
    }

    void OnLinesCountChanged( int lines_count )
    {
        m_lines_manager.ShowCurrentLines(lines_count);
    }

    void OnExtraMarkCountChanged( EExtraMarkType markType, int count )
    {
        m_slot.checkExtra(markType, count);
    }

    private void OnInitedSlotModel()
    {
        m_slot.GenerateBarabans(this);
    }

    internal void Spin(bool click)
    {
        m_lines_manager.ResetAnimation();
        // Runs before the isPlaying check, so a press during a spin still clears the line
        // animation and refreshes the auto mode.
        auto_spin_mode = UISpinButton.AutoMode;

        if (isPlaying)
            return;

        bool free_spins = m_player.get_free_spins_count() > 0;
        float bet = m_player.get_last_bet() * m_player.get_last_bet_lines();
        // The stake is bet per line times lines, e.g. 0.5 × 20 = 10. With fewer than 10 coins and
        // no free spins, the spin is refused, auto-spin is turned off, the add-coins window is
        // shown and OnSpinCancelEvent is raised so listeners unlock.
        if (bet > m_player.get_monets() && !free_spins)
        {
            SetAutoSpinMode(false);
            WindowManager.show_window(EGameWindow.wnd_add_found, "Coins", null);

            if (UISlotController.OnSpinCancelEvent != null)
                OnSpinCancelEvent();

            return;
        }

        if (click)
            SoundManager.PlayFX("Spin Button");

        isPlaying = true;

        // A free spin costs no coins, but its stake still counts toward experience and total bets.
        if (!free_spins)
            m_player.update_monets(-bet);
        m_player.update_experience(bet);
        m_player.update_total_bets(bet);

        m_slot.Spin(m_player.get_last_bet(), m_player.get_last_bet_lines(), barabans, 1);
        // The reel sound plays only when at least one listener is subscribed to OnSpinEvent.
        if (UISlotController.OnSpinEvent != null)
        {
            OnSpinEvent();

            if (SoundManager.enable_sound)
                barabansSource = NGUITools.PlaySound(barabansClip, volume, pitch);
        }
        // OnCanStopEvent follows 0.2 s after the spin starts.
        StartCoroutine(RunStopEvent());
    }

    IEnumerator RunStopEvent()
    {
        yield return new WaitForSeconds(0.2f);
        if (UISlotController.OnCanStopEvent != null)
            OnCanStopEvent();
    }

    void OnBarababanStop( UIBaraban baraban )
    {
        // Only the reel whose id equals the last index ends the spin; other reels stopping are
        // ignored here.
        if (baraban.id == barabans.Length - 1)
            OnAllBarabansStop();
    }

    internal void Stop()
    {
        if (isPlaying)
        {
            m_slot.Stop(barabans);
            SoundManager.PlayFX("stop_button");
        }
    }

    private void OnAllBarabansStop()
    {
        last_spin_is_free = m_player.get_free_spins_count() > 0;
        if (barabansSource != null)
            barabansSource.Stop();

        SoundManager.StopLongFX();
        auto_spin_mode = UISpinButton.AutoMode;
        float win_sum = m_slot.GetSpinResult().CalculateWonResult();
        // The multipliers stack: a base win of 10 on a free spin becomes 30, and with a boost
        // counter of 2 it becomes 60. The boost is applied and cleared only when the win is above
        // zero, so losing spins keep it.
        win_sum = CheckFreeSpins(win_sum);
        if (win_sum > 0)
        {
            win_sum = CheckBoostCounter(win_sum);
            m_player.update_monets(win_sum);
            m_player.update_total_wins(win_sum);
        }

        // Each remaining extra bonus, wild and scatter count drops by one per finished spin.
        CheckExtraMarksExpire();
        CheckExtraMarksFound();

        // Compared against the multiplied win, so free spins and boosts count toward big and mega
        // wins.
        CheckBigMegaWin(win_sum);

        CheckExperience();

        // Cleared before any automatic spin is scheduled, since Spin returns early while it is
        // set.
        isPlaying = false;

        if (win_sum == 0)
        {
            if (auto_spin_mode)
            {
                // The next auto spin is timed here only when no windows are queued; otherwise
                // OnCloseWindowList starts it once the queue is closed. A loss waits 0.8 s, a win
                // 1 s.
                if (WindowManager.WindowsCountInList == 0)
                    StartCoroutine("wait_for_second", 0.8f);
                SoundManager.PlayFX("cut_4_nojny");
            }
        }
        else
        {
            SoundManager.PlayFX("cash");
            if (auto_spin_mode)
            {
                // In auto mode all won lines flash together and are cleared 0.5 s later; in manual
                // mode they are animated one by one until the next reset.
                m_lines_manager.ShowAllLines();
                StartCoroutine("wait_and_hide_win_lines", 0.5f);

                if (WindowManager.WindowsCountInList == 0)
                    StartCoroutine("wait_for_second", 1f);
            }
            else
            {
                m_lines_manager.ShowWonLines();
            }
        }

        if (WindowManager.WindowsCountInList > 0)
            WindowManager.show_windows_list(OnCloseWindowList);

        if (UISlotController.OnStopEvent != null)
            OnStopEvent();

        if (UISlotController.OnWinEvent != null)
        {
            WinInfo winInfo = new WinInfo();
            winInfo.auto_spin_mode = auto_spin_mode;
            winInfo.coins = win_sum;
            OnWinEvent( winInfo );
        }

        SoundManager.StopFX("bonus_rotation");
        SpinCounter.AddSpin();
    }

    private void OnCloseWindowList()
    {
        if (UISpinButton.AutoMode)
        {
            // Auto mode is read again at this point, so turning it off while windows are open
            // stops the chain.
            Spin(false);
        }
    }

    void CheckExtraMarksExpire()
    {
        if (m_player.get_extra_bonus_count() > 0)
            m_player.update_extra_bonus_count(-1);
        if (m_player.get_extra_wild_count() > 0)
            m_player.update_extra_wild_count(-1);
        if (m_player.get_extra_scatter_count() > 0)
            m_player.update_extra_scatter_count(-1);
    }

    void CheckExtraMarksFound()
    {
        Dictionary<EExtraMarkType, int> dict = m_slot.GetSpinResult().CheckExtraMark();
        foreach (var pair in dict)
        {
            // Plain marks and wilds need no action, scatters and bonuses go to their own checks,
            // and any other type is passed to OnGameMarkFound listeners.
            switch (pair.Key)
            {
                case EExtraMarkType.mark:
                    break;
                case EExtraMarkType.wild:
                    break;
                case EExtraMarkType.scatter:
                    CheckScatters(pair.Value);
                    break;
                case EExtraMarkType.bonus:
                    CheckBonus(pair.Value);
                    break;
                default:
                    if (OnGameMarkFound != null)
                        OnGameMarkFound( pair.Key, pair.Value );
                    break;
            }
        }
    }

    float CheckFreeSpins(float score)
    {
        if (m_player.get_free_spins_count() > 0)
        {
            // A free spin triples the win and uses up one free spin whether or not anything was
            // won.
            score *= 3;
            m_player.set_free_spins_count(m_player.get_free_spins_count() - 1);
        }
        return score;
    }

    float CheckBoostCounter(float score)
    {
        if (m_player.get_boost_counter() > 0)
        {
            score *= m_player.get_boost_counter();
            m_player.set_boost_counter(0);
        }
        return score;
    }

    void CheckScatters( int scatter_count )
    {
        // At least three scatters are needed to queue the free-spin animation window.
        if (scatter_count < 3)
            return;

        WindowManager.add_window_to_show_list(EGameWindow.wnd_free_spin_animation, m_slot.GetSpinResult().GetMarksByType(EExtraMarkType.scatter, this));
        if (UISlotController.AnimateScatterEvent != null)
            AnimateScatterEvent();
    }

    void CheckBonus( int bonus_count )
    {
        if (bonus_count < 3)
            return;

        // A random game window is queued, and only the bonus game window turns auto-spin off.
        EGameWindow game_window = World.GetRandomGame();
        if (game_window == EGameWindow.wnd_bonus_game)
            SetAutoSpinMode(false);
        
        print("show bonus window");
        WindowManager.add_window_to_show_list(game_window, m_slot.GetSpinResult().GetMarksByType(EExtraMarkType.bonus, this));
        if (UISlotController.AnimateBonusEvent != null)
            AnimateBonusEvent();
    }

    int handleFeedbackCount = 0;
    void CheckBigMegaWin(float win_sum)
    {
        if (win_sum == 0)
            return;

        float bet = m_player.get_last_bet() * m_player.get_last_bet_lines();
        // The win is measured in multiples of the stake and tested from the highest threshold
        // down, so a win that meets megawin never also shows the big-win window. For example, a
        // stake of 20 and a win of 400 give a ratio of 20.
        if (win_sum / bet >= m_slot.megawin)
        {
            WindowManager.add_window_to_show_list(EGameWindow.wnd_mega_win, null);
        }
        else if (win_sum / bet >= m_slot.bigwin)
        {
            WindowManager.add_window_to_show_list(EGameWindow.wnd_big_win, null);
        }
        else if (win_sum / bet >= m_slot.feedback)
        {
            // Smaller wins above the feedback ratio get a random spoken phrase, shown upper-cased
            // on feedbackLabel, which grows from 1% scale, fades in and rises 90 units;
            // handleFeedback continues from there.
            string feedbackClipName = feedbackClipNames[UnityEngine.Random.Range(0, feedbackClipNames.Length)];
            SoundManager.PlayFX(feedbackClipName);
            feedbackClipName = feedbackClipName.ToUpper();
            feedbackLabel.text = feedbackClipName;

            feedbackLabel.transform.localScale = new Vector3(0.01f, 0.01f, 1);
            feedbackLabel.gameObject.SetActive(true);

            TweenAlpha ta = TweenAlpha.Begin(feedbackLabel.gameObject, 0.5F, 1f);
            TweenAlpha.Begin(feedbackLabel.transform.GetChild(0).gameObject, 0.5F, 0.5F);
            TweenPosition.Begin(feedbackLabel.gameObject, 0.5F, feedbackLabel.transform.localPosition + new Vector3(0f, 90f));
            TweenScale.Begin(feedbackLabel.gameObject, 0.5F, new Vector3(0.76f, 0.76f, 1));
            
            ta.eventReceiver = this.gameObject;
            ta.callWhenFinished = "handleFeedback";
        }
        
    }

    public void handleFeedback(UITweener sender)
    {
        // handleFeedbackCount steps through three stages. First it holds full alpha for 1 s, then
        // it fades out while rising another 90 units. Last it hides the label and moves it back
        // down 180 units to where it began, resetting the count to 0.
        handleFeedbackCount++;
        switch (handleFeedbackCount)
        {
            case 1:
                TweenAlpha ta = TweenAlpha.Begin(feedbackLabel.gameObject, 1f, 1f);
                ta.eventReceiver = this.gameObject;
                ta.callWhenFinished = "handleFeedback";
                break;
            case 2:
                ta = TweenAlpha.Begin(feedbackLabel.gameObject, 0.5F, 0f);
                TweenAlpha.Begin(feedbackLabel.transform.GetChild(0).gameObject, 0.5F, 0f);
                TweenPosition.Begin(feedbackLabel.gameObject, 0.5F, feedbackLabel.transform.localPosition + new Vector3(0f, 90f));
                TweenScale.Begin(feedbackLabel.gameObject, 0.5F, Vector3.one);
                ta.eventReceiver = this.gameObject;
                ta.callWhenFinished = "handleFeedback";
                break;
            case 3:
                feedbackLabel.gameObject.SetActive(false);
                feedbackLabel.transform.localPosition = feedbackLabel.transform.localPosition - new Vector3(0f, 180f);
                handleFeedbackCount = 0;
                break;
        }  
    }


    void CheckExperience()
    {
        // On reaching the level's experience threshold, the bet count and experience are cleared,
        // ceil_monets runs and the level is raised.
        if (m_player.get_experience() >= GameData.experience_for_levelup(m_player.get_level()))
        {
            // Reset steps
            m_player.update_num_bets(-m_player.num_bets());
            m_player.update_experience(-m_player.get_experience());

            m_player.ceil_monets();

            // Update current level in player
            int current_level = m_player.update_level();

            // Update bet and lines counters
            float min_bet = GameData.min_bet(current_level);
            // A last bet below the new level's minimum is raised to that minimum.
            if( m_player.get_last_bet() < min_bet )
            {
                m_player.set_last_bet( min_bet );
            }
            m_player.set_last_bet_lines( m_player.get_last_bet_lines() );

            // Show LevelUp window
            WindowManager.add_window_to_show_list(EGameWindow.wnd_level_up);

            // Show RateUs window
            if(current_level == 5)
            {
                WindowManager.add_window_to_show_list(EGameWindow.wnd_rate_us);
            }
        }
    }

    IEnumerator wait_and_hide_win_lines(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        m_lines_manager.ResetAnimation();
    }

    IEnumerator wait_for_second(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        // Auto mode is checked after the wait, so switching it off during the pause cancels the
        // next spin.
        if (UISpinButton.AutoMode)
        {
            Spin(false);
        }
        yield return 0;
    }

    internal void SetAutoSpinMode( bool auto_spin )
    {
        UISpinButton.AutoMode = auto_spin;
    }

    internal List<UIBarabanSprite> GetSpritesByType(EExtraMarkType markType)
    {
        List<UIBarabanSprite> found = new List<UIBarabanSprite>();
        for ( int i = 0; i < barabans.Length; i++ )
        {
            // Collects the result sprites of the given mark type across every reel, in reel order.
            for ( int j = 0; j < barabans[i].GetSpritesResult().Count; j++ )
            {
                if ( barabans[i].GetSpritesResult()[j].markInfo.markType == markType )
                {
                    found.Add( barabans[i].GetSpritesResult()[j] );
                }
            }
        }
        
        return found;
    }

    void OnDestroy()
    {
        isPlaying = false;
        GetComponentInChildren<UITexture>().onPostFill -= OnStart;
        Player.onFreeSpinCountChanged -= OnFreespinsCountChanged;
        Player.onExtraMarksCountChanged -= OnExtraMarkCountChanged;
        Player.onLinesCountUpdated -= OnLinesCountChanged;
        UIBaraban.OnBarababanStop -= OnBarababanStop;
    }
}
