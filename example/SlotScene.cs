/*
 * Builds the slot screen as a tree of objects and lets code drive it by object name. Build first
 * clears the static state that outlives objects. It then wires every component's fields under a
 * "UI Root" that stays inactive until the wiring is done, registers the window prefabs, and runs
 * the first tenth of a second. Find, Press, Release and Click reach objects by name and send them
 * the messages a tap would. Screen prints a text snapshot of coins, reels, lit pay lines, visible
 * labels, locked colliders and promos. Build must run before Model or Screen, since both read the
 * slot field it sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;

/// <summary>
/// Does Unity's part for the slot screen: builds the scene as its scene file would hold it (every component wired),
/// passes clicks and presses to objects as NGUI's camera would, and prints what is on the screen.
/// </summary>
public static class SlotScene
{
    /// <summary>
    /// Set again by every Build; Model and Screen read it, so they fail until Build has run once.
    /// </summary>
    public static UISlotController slot;

    /// <summary>
    /// With no seed the random state is left as it is, so runs differ; a given seed makes
    /// UnityEngine.Random repeat the same sequence.
    /// </summary>
    public static void Build(int? seed = null)
    {
        Engine.Reset();
        if (seed.HasValue)
            UnityEngine.Random.InitState(seed.Value);
        // What a fresh start of the program holds: a new player, no windows, auto spin off, no promo tables.
        World.player = new Player();
        WindowManager.Reset();
        SoundManager.Reset();
        // These flags are static, so without this reset an auto mode left on by an earlier Build
        // would carry into the new scene.
        UISpinButton.m_autoMode = false;
        SpinButtonManager.isAuto = false;
        // The promo lists are static too; clearing them keeps an earlier run's urls out of the new
        // promo banner and interstitial.
        CustomAdsHandlar.active = false;
        CustomAdsHandlar.bannerUrls.Clear();
        CustomAdsHandlar.interstitialUrls.Clear();
        AdsManager.remainingRewardedVideoAdvertisers.Clear();

        GameObject root = Node("UI Root", null);
        // While the root is inactive, no component under it wakes, so each one first runs with all
        // its references already filled.
        root.SetActive(false);
        BuildSlot(root);
        BuildSpinButtons(root);
        BuildBetAndLines(root);
        BuildDoubleAndFreeSpins(root);
        BuildBonusByTimer(root);
        BuildAds(root);
        // The prefabs get their own inactive root outside "UI Root", so activating the root below
        // leaves them hidden and Find never returns them.
        BuildWindowPrefabs();
        root.SetActive(true);
        // The first frames: Start, the first fill, the ad networks' loads and the fetches at start.
        Engine.Run(0.1f);
    }

    /// <summary>
    /// Wires the controller, its five reels, the line drawer, the win feedback and the bonus
    /// animation under one "slot" node.
    /// </summary>
    static void BuildSlot(GameObject root)
    {
        GameObject go = Node("slot", root);
        slot = go.AddComponent<UISlotController>();
        Node("reels_back", go).AddComponent<UITexture>();
        // The marks atlas lists eight sprite names; the wild, scatter and bonus atlases list one
        // each, and the interface atlas lists none.
        slot.marksAtlas = Atlas(go, "marks", "cherry", "lemon", "orange", "plum", "grape", "bell", "bar", "seven");
        slot.wildAtlas = Atlas(go, "wild", "wild");
        slot.scatAtlas = Atlas(go, "scatter", "scatter");
        slot.bonusAtlas = Atlas(go, "bonus", "bonus");
        slot.InterfaceAtlas = Atlas(go, "interface");
        slot.barabansClip = new AudioClip { name = "reels" };
        slot.barabans = new UIBaraban[5];
        for (int i = 0; i < slot.barabans.Length; i++)
        {
            // The x offset 120 * (i - 2) centres the reels: reel 0 at -240, reel 2 at 0, reel 4 at
            // 240.
            slot.barabans[i] = Node("reel_" + i, go, 120f * (i - 2)).AddComponent<UIBaraban>();
            slot.barabans[i].id = i;
        }
        slot.m_lines_manager = Node("lines", go).AddComponent<UILinesManager>();
        slot.m_lines_manager.winLinesTex = new Texture2D(1, 1);

        // The feedback sits 40 units above centre and starts inactive, so neither Find nor Screen
        // sees it until something activates it.
        GameObject feedback = Node("feedback", go, 0f, 40f);
        slot.feedbackLabel = feedback.AddComponent<TextMeshPro>();
        Node("feedback_glow", feedback).AddComponent<UISprite>();
        feedback.SetActive(false);

        UIExtraAnimation extra = Node("bonus_animation", go).AddComponent<UIExtraAnimation>();
        extra.slotController = slot;
        extra.mark_for_action = EExtraMarkType.bonus;
    }

    /// <summary>
    /// Builds the spin button, the "auto" button and a separate "spin_hold" object whose manager
    /// swaps between SPIN and AUTO labels.
    /// </summary>
    static void BuildSpinButtons(GameObject root)
    {
        GameObject go = Node("spin", root);
        UISpinButton spin = go.AddComponent<UISpinButton>();
        spin.button = Button(go, null);
        spin.labelSpin = Node("spin_label", go).AddComponent<TextMeshPro>();
        spin.labelSpin.text = "SPIN";
        spin.labelHold = Node("hold_label", go).AddComponent<TextMeshPro>();
        spin.labelHold.text = "HOLD FOR AUTO";
        // The mask hangs from the root, not from the spin node, and starts fully transparent.
        spin.mask = Node("spin_mask", root);
        spin.mask.AddComponent<UISprite>().alpha = 0f;

        // The auto button has no component of its own; its click runs spin.AutoSpinMode through
        // the onClick list.
        Button(Node("auto", root), spin.AutoSpinMode);

        GameObject hold = Node("spin_hold", root);
        hold.AddComponent<BoxCollider>();
        SpinButtonManager manager = hold.AddComponent<SpinButtonManager>();
        manager.pressedTime = 1f;
        manager.labelSpin = Label(hold, "hold_spin_label", "SPIN");
        manager.labelAuto = Label(hold, "hold_auto_label", "AUTO");
        // At alpha 0 the AUTO label fails Visible's alpha check, so Screen omits it until
        // something raises its alpha.
        manager.labelAuto.alpha = 0f;
    }

    /// <summary>
    /// Each of the eight plus, minus, max and min buttons gets a locker; the labels start empty and
    /// are not printed until their managers write text.
    /// </summary>
    static void BuildBetAndLines(GameObject root)
    {
        GameObject bet_go = Node("bet", root);
        BetCountManager bet = bet_go.AddComponent<BetCountManager>();
        bet.labelBet = Label(bet_go, "bet_label", "");
        bet.labelBetTotal = Label(bet_go, "total_bet_label", "");
        Locked(Button(Node("bet_plus", bet_go), bet.on_button_bet));
        Locked(Button(Node("bet_minus", bet_go), bet.on_button_bet_minus));
        Locked(Button(Node("bet_max", bet_go), bet.on_button_bet_max));
        Locked(Button(Node("bet_min", bet_go), bet.on_button_bet_min));

        GameObject lines_go = Node("lines_count", root);
        LinesCountManager lines = lines_go.AddComponent<LinesCountManager>();
        lines.labelLinesCount = Label(lines_go, "lines_label", "");
        Locked(Button(Node("lines_plus", lines_go), lines.on_button_lines));
        Locked(Button(Node("lines_minus", lines_go), lines.on_button_lines_minus));
        Locked(Button(Node("lines_max", lines_go), lines.on_button_lines_max));
        Locked(Button(Node("lines_min", lines_go), lines.on_button_lines_min));
    }

    static void BuildDoubleAndFreeSpins(GameObject root)
    {
        // "double" gets a collider but no UIButton, so a Click reaches WinDoubleManager only
        // through the OnPress and OnClick messages that SendMessage sends to the object's
        // components.
        GameObject go = Node("double", root);
        go.AddComponent<BoxCollider>();
        Label(go, "double_label", "DOUBLE");
        WinDoubleManager double_game = go.AddComponent<WinDoubleManager>();
        // The win and boost labels hang from the root, not from "double", so hiding the double
        // node leaves them on screen.
        double_game.label_win_coins = Label(root, "win_label", "0");
        double_game.multipleLabel = Label(root, "boost_label", "");

        UIFreeSpinManager free = Node("free_spins", root).AddComponent<UIFreeSpinManager>();
        free.panelFreeSpin = Node("free_spins_panel", free.gameObject).transform;
        free.labelFreeSpins = Label(free.panelFreeSpin.gameObject, "free_spins_label", "0");
    }

    /// <summary>
    /// Builds the timed bonus button, its timer, particles and panel, the scratch cards button, the
    /// timer manager and the wheel.
    /// </summary>
    static void BuildBonusByTimer(GameObject root)
    {
        GameObject go = Node("bonus", root);
        // A button with no callback: it gives the node a collider for Touchable and an empty
        // onClick list, so the click matters only to other components that take the OnClick
        // message.
        Button(go, null);
        BonusByTimerButton bonus = go.AddComponent<BonusByTimerButton>();
        bonus.clockSprite = Node("clock", go).AddComponent<UISprite>();
        bonus.timerView = Node("timer", go).AddComponent<TimerView>();
        bonus.timerView.labelTimer = Label(bonus.timerView.gameObject, "timer_label", "");
        bonus.coinsParticles = Node("coins_particles", root);
        bonus.coinsParticles.SetActive(false);
        bonus.BonusPanel = Node("bonus_panel", root).AddComponent<UIPanel>();
        // With the panel at alpha 0, Visible hides every label below it, such as
        // bonus_amount_label, until the panel's alpha rises.
        bonus.BonusPanel.alpha = 0f;
        Label(bonus.BonusPanel.gameObject, "bonus_amount_label", "");
        // The particles run from (0, -300) to (0, 300); the wheel opens from (300, 0).
        bonus.startPos = Node("particles_start", root, 0f, -300f).transform;
        bonus.endPos = Node("particles_end", root, 0f, 300f).transform;
        bonus.openWheelPos = Node("wheel_start", root, 300f, 0f).transform;
        bonus.CounterImages = new UISprite[4];
        for (int i = 0; i < 4; i++)
        {
            // The counters are named counter_1 to counter_4, and all start on the same "counter"
            // sprite.
            bonus.CounterImages[i] = Node("counter_" + (i + 1), go).AddComponent<UISprite>();
            bonus.CounterImages[i].spriteName = "counter";
        }
        bonus.scratchCardsButton = Button(Node("scratch_cards", root), null);
        // The disabled collider makes Press and Click return false for "scratch_cards", and Screen
        // lists it under "locked".
        bonus.scratchCardsButton.GetComponent<BoxCollider>().enabled = false;

        Node("timers", root).AddComponent<TimerManager>();
        Wheel wheel = Node("wheel", root).AddComponent<Wheel>();
        wheel.wheelPanel = Node("wheel_panel", wheel.gameObject);
        Label(wheel.wheelPanel, "wheel_label", "WHEEL");
    }

    static void BuildAds(GameObject root)
    {
        Node("AdsManager", root).AddComponent<AdsManager>();
        Node("CustomAdsHandlar", root).AddComponent<CustomAdsHandlar>();

        GameObject banner = Node("promo_banner", root);
        banner.AddComponent<BoxCollider>();
        // The UITexture is added to the banner node itself and handed to the drawer as the texture
        // it draws into.
        banner.AddComponent<AnimatedGifDrawerBanner>().texture = banner.AddComponent<UITexture>();

        GameObject interstitial = Node("promo_interstitial", root);
        interstitial.AddComponent<BoxCollider>();
        AnimatedGifDrawerInterstitial drawer = interstitial.AddComponent<AnimatedGifDrawerInterstitial>();
        drawer.texture = interstitial.AddComponent<UITexture>();
        Button(Node("close", interstitial), drawer.on_button_close);
    }

    /// <summary>The window prefabs, as the Resources folder holds them, named after their EGameWindow value.</summary>
    static void BuildWindowPrefabs()
    {
        // Inactive and parentless: nothing under it is activeInHierarchy, so its windows stay out
        // of Find and Screen.
        GameObject prefabs = Node("prefabs", null);
        prefabs.SetActive(false);

        Window_BuyCoins buy = Window<Window_BuyCoins>(prefabs, EGameWindow.wnd_add_found, "NOT ENOUGH COINS");
        buy.buttonWatchVideo = Button(Node("watch_video", buy.window.gameObject), buy.on_button_watch_video);
        Window<Window_FreeSpinAnimation>(prefabs, EGameWindow.wnd_free_spin_animation, "FREE SPINS");
        Window_BonusGame bonus_game = Window<Window_BonusGame>(prefabs, EGameWindow.wnd_bonus_game, "BONUS GAME");
        // Given by target and name, this delegate is found by reflection when clicked, whatever
        // the method's access.
        Button(Node("start", bonus_game.window.gameObject), null).onClick.Add(new EventDelegate(bonus_game, "on_button_start"));
        Window<WindowBase>(prefabs, EGameWindow.wnd_big_win, "BIG WIN");
        Window<WindowBase>(prefabs, EGameWindow.wnd_mega_win, "MEGA WIN");
        Window<Window_LevelUp>(prefabs, EGameWindow.wnd_level_up, "LEVEL UP");
        Window<Window_RateUs>(prefabs, EGameWindow.wnd_rate_us, "RATE US");
        Window_BonusByTimer by_timer = Window<Window_BonusByTimer>(prefabs, EGameWindow.wnd_bonus_by_timer, "TIME BONUS");
        by_timer.labelBonus = Label(by_timer.window.gameObject, "bonus_label", "");

        // A null title adds no title label; the banner window shows only its image and close
        // button.
        Window_Banner banner = Window<Window_Banner>(prefabs, EGameWindow.wnd_banner, null);
        GameObject image = Node("banner", banner.window.gameObject);
        banner.bannerTexture = image.AddComponent<UITexture>();
        Button(image, null).onClick.Add(new EventDelegate(banner, "OnBannerClick"));
        // Window<T> has already made the "close" child under window, so Transform.Find returns it
        // here.
        banner.buttonClose = banner.window.Find("close").GetComponent<UIButton>();
    }

    /// <summary>
    /// Makes a node named after the enum, such as "wnd_big_win", gives it a "window" child with an
    /// optional title and a close button bound to OnBack, and registers it with Resources under
    /// that same name.
    /// </summary>
    static T Window<T>(GameObject prefabs, EGameWindow type, string title) where T : WindowBase
    {
        GameObject go = Node(type.ToString(), prefabs);
        T window = go.AddComponent<T>();
        window.window = Node("window", go).transform;
        if (title != null)
            Label(window.window.gameObject, "title", title);
        Button(Node("close", window.window.gameObject), window.OnBack);
        Resources.Register(type.ToString(), go);
        return window;
    }

    /// <summary>
    /// A null parent makes a top-level object; the position is local, with z always 0.
    /// </summary>
    static GameObject Node(string name, GameObject parent, float x = 0f, float y = 0f)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    /// <summary>
    /// The atlas node is named after its kind, so "marks" gives "marks_atlas".
    /// </summary>
    static UIAtlas Atlas(GameObject parent, string name, params string[] sprites)
    {
        UIAtlas atlas = Node(name + "_atlas", parent).AddComponent<UIAtlas>();
        atlas.spriteNames.AddRange(sprites);
        return atlas;
    }

    static UILabel Label(GameObject parent, string name, string text)
    {
        UILabel label = Node(name, parent).AddComponent<UILabel>();
        label.text = text;
        return label;
    }

    static UIButton Button(GameObject go, EventDelegate.Callback on_click)
    {
        // The collider is what Touchable checks; a null on_click leaves onClick empty, so the
        // click runs nothing through the button.
        go.AddComponent<BoxCollider>();
        UIButton button = go.AddComponent<UIButton>();
        if (on_click != null)
            button.onClick.Add(new EventDelegate(on_click));
        return button;
    }

    /// <summary>Bet and lines buttons are locked during a spin, auto spin and free spins.</summary>
    static void Locked(UIButton button)
    {
        UISpinButtonLocker locker = button.gameObject.AddComponent<UISpinButtonLocker>();
        locker.button = button;
        locker.lock_on_auto_spins = true;
        locker.lock_on_free_spins = true;
    }

    /// <summary>The visible object of that name; the newest first, so an open window's buttons come before the scene's.</summary>
    public static GameObject Find(string name)
    {
        // Engine.GameObjects is reversed so the newest object wins when names repeat, such as a
        // window's "close" over an older one; inactive objects never match, and null comes back
        // when none does.
        return Engine.GameObjects.Reverse().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
    }

    static bool Touchable(GameObject go)
    {
        // False for a missing object, an object without a collider, or a collider that is
        // disabled.
        Collider collider = go == null ? null : go.GetComponent<Collider>();
        return collider != null && collider.enabled;
    }

    /// <summary>A tap: press, release and click, as NGUI sends them; only while the object's collider is enabled.</summary>
    public static bool Click(string name)
    {
        // The && skips Release when Press fails, so a locked or missing object gets no message at
        // all and Click returns false.
        return Press(name) && Release(name);
    }

    public static bool Press(string name)
    {
        GameObject go = Find(name);
        if (!Touchable(go))
            return false;
        // SendMessage reaches every component on the object, not only the UIButton.
        go.SendMessage("OnPress", true);
        return true;
    }

    public static bool Release(string name)
    {
        GameObject go = Find(name);
        // Release needs the object but not an enabled collider, so a button locked while held
        // still gets OnPress false; OnClick goes out only if the collider is still enabled, and
        // the result is true either way.
        if (go == null)
            return false;
        go.SendMessage("OnPress", false);
        if (Touchable(go))
            go.SendMessage("OnClick");
        return true;
    }

    /// <summary>The slot's model, which the screen draws the pay lines from (the controller keeps it private).</summary>
    public static SlotModel Model()
    {
        // Reads the private m_slot field by reflection; Screen copes with a null result, meaning
        // no model yet.
        return (SlotModel)typeof(UISlotController).GetField("m_slot", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(slot);
    }

    public static string Screen()
    {
        var text = new StringBuilder();
        WindowData window = WindowManager.current_window;
        // The first line reads like "time 0.10s  coins 100  window -": coins print with up to two
        // decimals, so 12.345 shows as 12.35, and "-" means no window is open.
        text.AppendFormat("time {0:0.00}s  coins {1:0.##}  window {2}\n", Time.time, World.player.get_monets(), window == null ? "-" : window.type.ToString());
        // Three rows, one per visible reel position: a reel with fewer result sprites prints an
        // empty cell, and names are padded to 8 characters so columns line up ("cherry" becomes
        // "cherry  ").
        for (int row = 0; row < 3; row++)
            text.AppendLine("reels  " + string.Join(" ", slot.barabans.Select(b => b.GetSpritesResult().Count > row
                ? b.GetSpritesResult()[row].GetComponent<UISprite>().spriteName.PadRight(8) : "").ToArray()));
        SlotModel model = Model();
        if (model != null && model.lines_info != null)
        {
            // The first entry of lines_info is never listed; a line counts as lit for 0.6 s after
            // shown_at, so shown at 1.0 it prints at 1.5 but not at 1.7, and a negative shown_at
            // means never shown.
            List<int> shown = model.lines_info.Skip(1).Where(l => l.shown_at >= 0 && Time.time - l.shown_at < 0.6f).Select(l => l.id).ToList();
            if (shown.Count > 0)
                text.AppendLine("lines  " + string.Join(" ", shown));
        }
        // Component.name is its object's name, so each entry reads like "bet_label: 10", in the
        // order of Engine.GameObjects.
        IEnumerable<string> labels = Engine.GameObjects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Component>())
            .Where(Visible).Select(c => c.name + ": " + (c is UILabel label ? label.text : ((TextMeshPro)c).text));
        text.AppendLine(string.Join(" | ", labels));
        // Any active object whose collider is disabled counts as locked, such as the bet buttons
        // during a spin or "scratch_cards" from the start.
        IEnumerable<string> locked = Engine.GameObjects.Where(go => go.activeInHierarchy && go.GetComponent<Collider>() != null
            && !go.GetComponent<Collider>().enabled).Select(go => go.name);
        text.AppendLine("locked " + string.Join(" ", locked));
        if (CustomAdsHandlar.adBanner != null && CustomAdsHandlar.adBanner.activeInHierarchy)
            text.AppendLine("promo banner " + CustomAdsHandlar.bannerUrl);
        if (CustomAdsHandlar.adInterstitial != null && CustomAdsHandlar.adInterstitial.activeInHierarchy)
            text.AppendLine("promo interstitial " + CustomAdsHandlar.interstitialUrl);
        return text.ToString();
    }

    /// <summary>
    /// A TextMeshPro counts whenever its text is not empty; a UILabel also needs alpha above 0 and
    /// no ancestor UIPanel at alpha 0 or less.
    /// </summary>
    static bool Visible(Component c)
    {
        if (c is TextMeshPro tmp)
            return tmp.text != "";
        if (!(c is UILabel label) || label.text == "" || label.alpha <= 0f)
            return false;
        for (Transform t = c.transform.parent; t != null; t = t.parent)
            if (t.GetComponent<UIPanel>() != null && t.GetComponent<UIPanel>().alpha <= 0f)
                return false;
        return true;
    }
}
