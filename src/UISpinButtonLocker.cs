/*
 * Disables a button and greys its visible child widgets while the reels spin, and re-enables it
 * when a spin stops or is cancelled. Two optional holds keep it locked for longer. With
 * lock_on_free_spins it stays locked while free spins remain. With lock_on_auto_spins every unlock
 * is refused while auto-spin is on.
 */
using UnityEngine;

public class UISpinButtonLocker : MonoBehaviour
{
    public bool lock_on_free_spins;
    public bool lock_on_auto_spins;

    public UIButton button;

    bool is_locked;
    bool is_locked_free_spins;
    bool is_locked_auto_spins;

    void Awake()
    {
        Player.onFreeSpinCountChanged += OnFreeSpin;
        UISlotController.OnSpinEvent += Lock;
        UISlotController.OnStopEvent += Unlock;
        UISlotController.OnSpinCancelEvent += Unlock;

        UISpinButton.OnAutoSpinModeEvent += OnAutoSpin;
    }

    void OnFreeSpin(int count)
    {
        bool free_spins = count > 0;

        if (!lock_on_free_spins)
        {
            return;
        }

        // Free spins lock the button at once when the count goes above zero and release it when
        // the count reaches zero, unless the auto-spin hold refuses.
        is_locked_free_spins = free_spins;
        LockWidgets(free_spins);
    }

    void OnAutoSpin(bool autoSpin)
    {
        if (!lock_on_auto_spins)
            return;

        // Only stores the flag; the button itself changes on the next Lock or Unlock call.
        is_locked_auto_spins = autoSpin;
    }

    void Lock()
    {
        LockWidgets( true );
    }

    void Unlock()
    {
        LockWidgets( false );
    }

    void LockWidgets( bool _lock )
    {
        if (lock_on_auto_spins && is_locked_auto_spins && !_lock)
            return; // autoplay is on NO PASARAN

        if (lock_on_free_spins)
        {
            if(!_lock && is_locked_free_spins)
                return; // hold lock free spins
        }

        // Skips the work when the button is already in the requested state.
        if ((_lock && is_locked) || (!_lock && !is_locked))
            return; // it's already locked/unlocked
        
        is_locked = _lock;
        if (is_locked)
        {
            button.GetComponent<Collider>().enabled = false;
            button.SetState(UIButtonColor.State.Disabled, true);

            foreach (Transform child in button.transform)
            {
                UIWidget widget = null;
                if (widget = child.GetComponent<UIWidget>())
                {
                    // Widgets with zero alpha are left alone so hidden children stay hidden;
                    // visible ones are tinted gray here and white on unlock.
                    if (widget.color.a > 0)
                        widget.color = Color.gray;
                }
            }
        }
        else
        {
            button.GetComponent<Collider>().enabled = true;
            button.SetState(UIButtonColor.State.Normal, true);

            foreach (Transform child in button.transform)
            {
                UIWidget widget = null;
                if (widget = child.GetComponent<UIWidget>())
                {
                    if (widget.color.a > 0)
                        widget.color = Color.white;
                }
            }
        }
        
    }

    void OnDestroy()
    {
        Player.onFreeSpinCountChanged -= OnFreeSpin;
        UISlotController.OnSpinEvent -= Lock;
        UISlotController.OnStopEvent -= Unlock;
        UISlotController.OnSpinCancelEvent -= Unlock;

        UISpinButton.OnAutoSpinModeEvent -= OnAutoSpin;
    }
}
