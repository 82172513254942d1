using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/**
 * Each object that can receive gaze from pointer must
 * have this script on it.
 * If target has interaction layer, it enables interaction,
 * checks distance to object until pointer becomes inactive,
 */
public class InteractionTarget : EventTrigger {
    /** indicates if it is toggle button */
    private bool isToggleButton;
    /** Pointer state: if it is active at the moment */
    private bool pointerIsOn;

    /** Indicates if this game entity is ui button for switching control mode */
    private void Start() {
        // Needs the toggle object to carry the "Toggle" tag.
        isToggleButton = gameObject.CompareTag(GameConstants.TAG_TOGGLE);
    }

    /** Checks distance to target if interaction gets enabled */
    IEnumerator CheckDistancePeriodically() {
        while (pointerIsOn) {
            if (!InteractionController.InteractionBlocked) {
                InteractionController.HandleInteractionDistance(Vector3.Distance(
                    transform.position,
                    Camera.main.transform.position));
            }
            // Distance is checked four times a second while the pointer stays on the target.
            yield return new WaitForSeconds(.25f);
        }
    }

    /**
     * When pointed entered, checks fi target is interaction layer,
     * if so - allows the interaction, if not - distance
     * will be checked periodically during the play.
     */
    public override void OnPointerEnter(PointerEventData data) {
        pointerIsOn = true;
        // Targets outside the UI layer are gated by distance, UI elements never are.
        if (gameObject.layer != GameConstants.IDX_LAYER_UI) {
            StartCoroutine(CheckDistancePeriodically());
        }
        else {
            InteractionController.EnableInteraction();
            if (isToggleButton) {
                // The ToggleButton must be on this object or a parent.
                GetComponentInParent<ToggleButton>().PointerEntered();
            }
        }
    }

    /** Method is called by pointer if it goes away from the target. */
    public override void OnPointerExit(PointerEventData data) {
        pointerIsOn = false;
        if (isToggleButton) {
            GetComponentInParent<ToggleButton>().PointerExited();
        }
    }
}
