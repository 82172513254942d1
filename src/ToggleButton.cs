using System.Collections;
using UnityEngine;

/** 
 * Perfroms keyboard / gyroscope control mode switching.
 * Button appears on pointer exit, disappears on enter.
 */
public class ToggleButton : UIButton {
    /** Indicates if player is playing via mouse or VR goggle */
    private bool pointerEntered;
    /** 
     * Toggle button can be disabled by the gaze.
     * In that case player cannot return to keyboard mode via click.
     */
    private bool isDisabled = false;
    /** Time before automatically click on toggle button */
    private float clickTimer = ClickStartTime;
    /// <summary>
    /// Gaze must stay on the button this many seconds before it clicks itself.
    /// </summary>
    private const float ClickStartTime = 2f;
    /** Idle coroutine activated when pointer gets to toggle button */
    private IEnumerator activeCoroutine;

    /** Method brings animation component at the start of the scene */
    private void Start() {
        // The animator sits on a parent, so the base lookup on this object is replaced.
        Animator = GetComponentInParent<Animator>();
        if (InteractionController.IsCardboardSet()) {
            // Toggles away from cardboard and back through Click, which plays the right animation
            // and leaves the mode as cardboard.
            InteractionController.ToggleControlMode();
            Click();
        }
    }

    /** 
     * Performs show-invisible animation and toggle invokation by click.
     * When user clicks toggle button, it disappears and gets disabled for some time
     */
    public override void Action() {
        // Re-enables the button and restarts the gaze countdown.
        clickTimer = ClickStartTime;
        isDisabled = false;
    }

    /** Starts toggle animation and performs toggle */
    public override void Click() {
        if (!isDisabled) {
            // Blocks repeated clicks while the gaze timer stays below zero, until Action
            // re-enables the button.
            isDisabled = true;
            // switches depending on the case
            if (InteractionController.IsCardboardSet()) {
                Animator.Play(GameConstants.ANIM_TOGGLE_DOWN);
            }
            else {
                Animator.Play(GameConstants.ANIM_TOGGLE_UP);
            }
            InteractionController.ToggleControlMode();
            // Needs a PlayerController in the scene.
            FindObjectOfType<PlayerController>().isMoving = false;
        }
    }

    /** Waiting for click coroutine is invoked instantly by gaze */
    IEnumerator AwaitForClick() {
        while (pointerEntered) {
            clickTimer -= Time.deltaTime;
            if (clickTimer < 0f) {
                Click();
            }
            yield return null;
        }
        // checks if coroutine continues for next time
        activeCoroutine = null;
    }

    /** Is invoked by event trigger when pointer gets to the ui button */
    public void PointerEntered() {
        if (activeCoroutine != null) {
            // A running countdown is restarted without resetting its timer, so a brief look-away
            // does not restart the full wait.
            StopCoroutine(activeCoroutine);
        }
        else {
            clickTimer = ClickStartTime;
        }
        pointerEntered = true;
        StartCoroutine(activeCoroutine = AwaitForClick());
    }

    /** Is invoked by event trigger when pointer goes away from the ui button */
    public void PointerExited() {
        pointerEntered = false;
    }
}
