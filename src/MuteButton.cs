using UnityEngine;
using UnityEngine.UI;

/**
 * Button, presented on main menu and level selectio screen.
 * Click on it performs smooth swapping of two pictures.
 */
public class MuteButton : UIButton {
    /** First appearing image */
    private Image first;
    /** Second, othet apperaing image */
    private Image second;

    /** Sets up images at start. */
    private void Start() {
        // Needs two Image components under child 0, in unmuted then muted order.
        Image[] images = transform.GetChild(0).GetComponentsInChildren<Image>();
        // first is always the picture currently showing; it fades out while second fades in.
        first = images[GameFlowController.SoundMuted ? 1 : 0];
        second = images[GameFlowController.SoundMuted ? 0 : 1];
        if (GameFlowController.SoundMuted) {
            // When muted at start, the pair is swapped and faded once so the muted picture shows.
            SwapImages();
            StartCoroutine(ChangePictures());
        }
    }

    /** 
     * Button action is performedd immideatly by pressing the button,
     * but previous and current picture change smoothly by several fraction steps.
     */
    public override void OnButtonDown() {
        GameFlowController.SoundMuted = !GameFlowController.SoundMuted;
        StartCoroutine(ChangePictures());
        // The mute flag flips before the base call, so the click sound follows the new state.
        base.OnButtonDown();
    }

    /** Performs smooth swap of two images in 10 fraction steps */
    System.Collections.IEnumerator ChangePictures() {
        // Both pictures peak at 0.56 alpha, not fully opaque.
        float upperAlpha = 0.56f;
        float value = upperAlpha;
        // With steps of 0.05 the loop ends after about 12 fixed updates and may go slightly below
        // zero.
        while (value > 0) {
            value -= 0.05f;
            Color tmp = first.color;
            tmp.a = value;
            first.color = tmp;
            tmp = second.color;
            tmp.a = upperAlpha - value;
            second.color = tmp;
            yield return new WaitForFixedUpdate();
        }
        // Sets the exact final alphas to undo the stepping overshoot.
        Color tmp1 = first.color;
        tmp1.a = 0;
        first.color = tmp1;
        tmp1 = second.color;
        tmp1.a = upperAlpha;
        second.color = tmp1;
        // swap of images performs after they became totally transperant
        SwapImages();
    }

    /** Simple swap of two given images */
    private void SwapImages() {
        Image tmp = first;
        first = second;
        second = tmp;
    }

    /** Leaving it empty, action is invoked in OnButtonDown method */
    public override void Action() {   }
}
