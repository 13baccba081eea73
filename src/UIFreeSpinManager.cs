/*
 * Shows a free-spin panel with the remaining count while the player has free spins and slides it
 * away when they run out. Awake subscribes to count changes, and Start applies the current count
 * once so the panel matches the player's state before any change arrives.
 */
using UnityEngine;

public class UIFreeSpinManager : MonoBehaviour
{
    public Transform panelFreeSpin;
    public UILabel labelFreeSpins;
    private bool is_visible;

    private void Awake()
    {
        Player.onFreeSpinCountChanged += OnFreeSpinsCountChaged;
    }

    void Start()
    {
        OnFreeSpinsCountChaged(World.player.get_free_spins_count());
    }

    private void OnFreeSpinsCountChaged(int count)
    {
        Show(count > 0);
        labelFreeSpins.text = count.ToString();
    }

    private void Show(bool show)
    {
        is_visible = show;

        // Slides over 0.5 s to local (0, 75) when shown and back to the origin when hidden.
        TweenPosition.Begin(panelFreeSpin.gameObject, 0.5f, show ?
            new Vector3(0f, 75f) :
            Vector3.zero);
    }

    private void OnDestroy()
    {
        Player.onFreeSpinCountChanged -= OnFreeSpinsCountChaged;
    }
}
