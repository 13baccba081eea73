/*
 * Drives the main spin/stop button: a click starts a spin, a click after stopping is allowed stops
 * it, and the static AutoMode property switches auto-spin on or off. Slot controller events set
 * whether the button acts as stop through isStopButton and lock or unlock it, while LockWidgets
 * turns its collider on or off and tints its children. Each AutoMode change refreshes this
 * button's labels and then raises OnAutoSpinModeEvent for listeners such as SpinButtonManager.
 */
using TMPro;
using UnityEngine;

public class UISpinButton : MonoBehaviour
{
    public delegate void EventBool(bool _auto);

    public static event EventBool OnAutoSpinModeEvent;
    /// <summary>
    /// Set to the last instance whose Awake ran; the AutoMode setter uses it to refresh the labels.
    /// </summary>
    public static UISpinButton instance = null;

    public UIButton button;
    public TextMeshPro labelSpin;
    public TextMeshPro labelHold;
    public GameObject mask;

    public static bool m_autoMode = false;
    private bool isStopButton = false;
    /// <summary>
    /// Every assignment, even of the current value, refreshes the labels and raises the event.
    /// </summary>
    public static bool AutoMode
    {
        get { return m_autoMode; }
        set
        {
            m_autoMode = value;
            if (instance != null)
                instance.SetAutoSpinMode();

            if (OnAutoSpinModeEvent != null)
                OnAutoSpinModeEvent(value);
        }
    }

    private void SetAutoSpinMode()
    {
        // SPEED defaults to 0, which reads as "Normal"; exactly 0.5 reads "Fast" and anything
        // above 0.5 reads "Faster".
        float speed = PlayerPrefs.GetFloat("SPEED", 0f);

        if (m_autoMode)
        {
			labelHold.text = "Speed: " + ((speed == .5f) ? "Fast" : ((speed < .5f) ? "Normal" : "Faster"));
            labelSpin.text = "STOP";
            // The mask pulses toward 0.5 alpha every 0.2 s, back and forth, for as long as auto
            // mode lasts.
            var tweenAlpha = TweenAlpha.Begin(mask, .2f, .5f);
            tweenAlpha.method = UITweener.Method.EaseInOut;
            tweenAlpha.style = UITweener.Style.PingPong;
        }
        else
        {
            labelHold.text = "HOLD FOR AUTO";
            labelSpin.text = "SPIN";
            // Removing the tween stops the pulse, and alpha is then zeroed so the mask is not left
            // part-way through a pulse.
            Destroy(mask.GetComponent<TweenAlpha>());
            mask.GetComponent<UIWidget>().alpha = 0f;
        }
    }
	
	/// <summary>
	/// Starts auto mode and the first spin in one call.
	/// </summary>
	public void AutoSpinMode()
	{
		AutoMode = true;
        UISlotController.instance.Spin(true);
	}

    private void Awake()
    {
        instance = this;
        widgets = this.gameObject.GetComponentsInChildren<UIWidget>();
        UISlotController.OnSpinCancelEvent += OnSpinCancelEvent;
        UISlotController.OnSpinEvent += OnSpinEvent;
        UISlotController.OnStopEvent += OnStopEvent;
        UISlotController.OnCanStopEvent += OnCanStopEvent;
    }
    UIWidget[] widgets = new UIWidget[0];

    /// <summary>
    /// In auto mode the button stays locked for the whole spin; in manual mode OnClick has already
    /// locked it.
    /// </summary>
    private void OnSpinEvent()
    {
        if (AutoMode)
            LockWidgets(true);
    }

    private void OnSpinCancelEvent()
    {
        this.isStopButton = false;
        this.LockWidgets(false);
    }

    private void OnStopEvent()
    {
        // Stays locked while auto mode goes on; otherwise it unlocks and shows the spin labels
        // again.
        LockWidgets(m_autoMode);
        if (!m_autoMode)
        {
            labelHold.text = "HOLD FOR AUTO";
            labelSpin.text = "SPIN";
        }
        isStopButton = false;
    }

    private void OnCanStopEvent()
    {
        // From here a click stops the reels; in manual mode the labels switch to STOP and show the
        // speed setting.
        float speed = PlayerPrefs.GetFloat("SPEED", 0f);

        if (!m_autoMode)
        {
            labelHold.text = "Speed: " + ((speed == .5f) ? "Fast" : ((speed < .5f) ? "Normal" : "Faster"));
            labelSpin.text = "STOP";
        }

        LockWidgets(false);
        this.isStopButton = true;
    }

    private void OnClick()
    {
        // isStopButton picks the action: a stop click also leaves auto mode before stopping, and a
        // spin click marks the button as stop and locks it until the controller reports it can
        // stop.
        if (isStopButton)
        {
            if (AutoMode)
                AutoMode = false;

            UISlotController.instance.Stop();
            LockWidgets(true);
        }
        else
        {
            this.isStopButton = true;
            LockWidgets(true);
            UISlotController.instance.Spin(true);
        }
    }

    //дабы не нависало если ретста нет отреагировать на спин блочим кнопку
    private void LockWidgets(bool _lock)
    {
        // Locking always disables clicks; in auto mode the button keeps its state and white
        // children so it still looks active, while in manual mode it turns disabled and gray.
        if (_lock)
        {
            button.GetComponent<Collider>().enabled = false;
            if (!m_autoMode)
                button.SetState(UIButtonColor.State.Disabled, true);

            foreach (Transform item in button.transform)
            {
                UIWidget wid = null;
                // The assignment inside the condition is tested with Unity's null check, so
                // children without a UIWidget are skipped.
                if (wid = item.GetComponent<UIWidget>())
                    wid.color = m_autoMode ? Color.white : Color.gray;
            }
        }
        else
        {
            // Unlocking restores the Normal state and white children in either mode.
            button.GetComponent<Collider>().enabled = true;
            button.SetState(UIButtonColor.State.Normal, true);

            foreach (Transform item in button.transform)
            {
                UIWidget wid = null;
                if (wid = item.GetComponent<UIWidget>())
                    wid.color = Color.white;
            }
        }
    }

    private void OnDestroy()
    {
        UISlotController.OnSpinCancelEvent -= OnSpinCancelEvent;
        UISlotController.OnSpinEvent -= OnSpinEvent;
        UISlotController.OnStopEvent -= OnStopEvent;
        UISlotController.OnCanStopEvent -= OnCanStopEvent;
    }
}
