/*
 * Forwards calls to the ToggleButton among its children, so they only work after Start has found
 * it.
 */
using UnityEngine;

public class ToggleInvoker : MonoBehaviour {
    private ToggleButton button;

    private void Start() {
        button = GetComponentInChildren<ToggleButton>();
    }

    /// <summary>
    /// Re-enables that toggle button and resets its automatic click timer to two seconds.
    /// </summary>
    public void InvokeToggleAction() {
        button.Action();
    }

    public void OnButtonDown() {
        button.OnButtonDown();
    }
}
