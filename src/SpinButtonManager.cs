/*
 * Turns a press on the spin button into either a single spin or, when held past pressedTime,
 * auto-spin mode, and keeps the button labels in step with auto mode and the free-spin count.
 * OnPress records when the press began, Update checks the hold time each frame, and the release
 * path spins only if the hold did not already fire. Auto mode is switched through
 * UISlotController, and the change comes back here through UISpinButton's auto-mode event to
 * SetAutoMode or ResetAutoSpinMode.
 */
using UnityEngine;


public class SpinButtonManager : MonoBehaviour {

    public UILabel labelAuto;

    public UILabel labelSpin;

	/// <summary>
	/// Static, so every instance reads and writes the same flag.
	/// </summary>
	public static bool isAuto = false;
	
    private bool isPlaying;
	private bool isPressed;

    public float pressedTime;
    
    /// <summary>
    /// Time the current press began; 0 also means no press is in progress, which Update checks.
    /// </summary>
    private float pressBegin;

    private void Awake()
    {

        UISpinButton.OnAutoSpinModeEvent += OnAutoSpinModeChanged;
        UISlotController.OnSpinEvent += OnSpinEvent;
        UISlotController.OnStopEvent += OnStopEvent;
        Player.onFreeSpinCountChanged += OnFreeSpin;
    }

    private void OnAutoSpinModeChanged(bool _autoSpin)
    {
        if (_autoSpin)
            SetAutoMode();
        else
            ResetAutoSpinMode();
    }

    /// <summary>
    /// Pressing while auto mode is on only leaves auto mode, and isPressed is cleared so the
    /// release does not also spin.
    /// </summary>
    private void OnPress(bool pressed)
    {
        if (pressed)
        {
            pressBegin = Time.time;
            if (isAuto)
            {
                UISlotController.instance.SetAutoSpinMode(false);
                isPressed = false;
                return;
            }
        }
        else
        {
            // If isPressed is still true here, Update never fired the hold action, so the release
            // counts as a tap; e.g. with pressedTime 1 and a release after 0.4 s, one spin is
            // sent.
            pressBegin = 0f;
            if (isPressed)
                SendSpin();
        }

        isPressed = pressed;
    }

    /// <summary>
    /// Both flags are cleared once the hold fires, so the later release neither spins again nor
    /// re-enters this branch.
    /// </summary>
    private void Update()
    {
		if (pressBegin != 0f && isPressed 
            && (Time.time - pressBegin) > pressedTime)
        {
            UISlotController.instance.SetAutoSpinMode(true);
			SendSpin();
            isPressed = false;
			pressBegin = 0f;
        }
    }

    private void SendSpin()
    {
        UISlotController.instance.Spin(true);
    }

    private void ResetAutoSpinMode()
    {
        // The guard makes repeated notifications harmless; this undoes SetAutoMode by hiding
        // labelAuto and moving labelSpin back to y 0.
        if (!isAuto) return;

        isAuto = false;
        labelAuto.alpha = 0f;
        var pos = labelSpin.transform.localPosition;
        pos.y = 0f;
        labelSpin.transform.localPosition = pos;
        isPressed = false;
    }

    private void SetAutoMode()
    {
        // Lowers labelSpin to y -14 to make room for labelAuto, which becomes visible.
        if (isAuto) return;

        isAuto = true;
        var pos = labelSpin.transform.localPosition;
        pos.y = -14f;
        labelSpin.transform.localPosition = pos;
        labelAuto.alpha = 1f;
    }

    private void OnSpinEvent()
    {
        isPlaying = true;
    }

    private void OnStopEvent()
    {
        isPlaying = false;
    }

    private void OnFreeSpin(int free_count)
    {
        // A count of 3 shows "free:3", and 0 or below shows "SPIN".
        labelSpin.text = (free_count > 0) ? "free:" + free_count : "SPIN";
    }

    /// <summary>
    /// The handlers are on static events, so they must be removed here or the destroyed component
    /// would keep receiving them.
    /// </summary>
    private void OnDestroy()
    {
        UISpinButton.OnAutoSpinModeEvent -= OnAutoSpinModeChanged;
        UISlotController.OnSpinEvent -= OnSpinEvent;
        UISlotController.OnStopEvent -= OnStopEvent;
        Player.onFreeSpinCountChanged -= OnFreeSpin;
    }
}
