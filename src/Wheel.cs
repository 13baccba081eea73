using UnityEngine;

/// <summary>
/// The wheel panel, hidden until openWheel flies it in from a given spot to the centre.
/// </summary>
public class Wheel : MonoBehaviour
{
    public static Wheel instance;

    public GameObject wheelPanel;

    void Awake()
    {
        instance = this;
        wheelPanel.SetActive(false);
    }

    public void openWheel(Transform from)
    {
        wheelPanel.transform.localPosition = from.localPosition;
        wheelPanel.SetActive(true);
        TweenPosition.Begin(wheelPanel, 0.5f, Vector3.zero);
    }
}
