using UnityEngine;

/** 
 * Simple class that makes interaction possible, only if it is enabled.
 * Interaction is disabled, for example, when player is created and moving
 * from the cannon.
 * Besides, this class performs gyroscope / joystick mode switching.
 */
public class InteractionController : MonoBehaviour {
    /** Controller instance */
    private static InteractionController instance;
    /** Indicates if game detects on which joystick player is working */
    private static bool detectingJoystick;
    /** Stores KeyCode of click chosen by player */
    private static KeyCode joystickClickCode;
    /** Indicates if interaction recently left the click period */
    private static bool interactionBlocked;
    /** Idle values of pointer size */
    private static float reticleGrowthSpeed;
    /// <summary>
    /// Pointer values saved at start so EnableInteraction can restore them.
    /// </summary>
    private static float initialDistance;
    /** Save static reference to the gvr pointer */
    private static GvrReticlePointer pointer;

    /** Current control mode */
    private static ControlMode controlMode;
    internal static ControlMode ControlMode {
        get { return controlMode; }
        set {
            controlMode = value;
            if (controlMode == ControlMode.JOYSTICK) {
                // Switching to keyboard makes the next joystick press pick the joystick click key
                // again.
                detectingJoystick = true;
            }
        }
    }

    /**
     * When interaction is blocked, it gets disabled. When
     * becomes unblocked again, checks, if interaction target
     * is still under pointer.
     */
    internal static bool InteractionBlocked {
        get { return interactionBlocked; }
        set {
            interactionBlocked = value;
            if (interactionBlocked) {
                // Blocking only disables; unblocking enables only if a UI element is under the
                // pointer.
                DisableInteraction();
            }
            else {
                // we check if interaction mode can be triggered by pointer position
                CheckForInteractionTarget();
            }
        }
    }
    /** Sets real enabled state of interaction and changes pointer behaviour */
    internal static bool InteractionDisabled { get; private set; }

    private void Awake() {
        // The newest controller wins; the older one is destroyed with its object.
        if (instance != null) { Destroy(instance.gameObject); }
        instance = this;
        pointer = FindObjectOfType<GvrReticlePointer>();
        reticleGrowthSpeed = pointer.reticleGrowthSpeed;
        initialDistance = pointer.maxReticleDistance;
        // Sets the field directly so the setter does not disable or check a target on load.
        interactionBlocked = InteractionDisabled = false;
        DontDestroyOnLoad(gameObject);
    }

    /** Indicates if player is using gyroscope controlling */
    internal static bool IsCardboardSet() {
        return ControlMode == ControlMode.CARDBOARD;
    }

    /** This mehtod is used for custom addapted click system for this game */
    internal static bool Clicked(bool ignoreRestriction = false) {
        if (InteractionDisabled) {
            // When disabled, a click only passes with ignoreRestriction set and a key pressed this
            // frame.
            if (!ignoreRestriction || !Input.anyKeyDown) { return false; }
        }
        return ClickedViaJoystick() || ClickedViaKeyboard();
    }

    /** Method checks pressing on the right shift key */
    private static bool ClickedViaKeyboard() {
        return isKeyboardEnabled && Input.GetKeyDown(KeyCode.RightShift);
    }

    /**
     * Since mobile game version allows you player to disable android keyboard,
     * I left this uncommented to make possible game testing under windows and make
     * it playable if keyboard somehow got disabled on android.
     */
    static bool isKeyboardEnabled = true;

    /** Detects click made via one of PS3 joysticks */
    private static bool ClickedViaJoystick() {
        // Joystick clicks are ignored in cardboard mode.
        if (IsCardboardSet()) { return false; }
        if (detectingJoystick) {
            foreach (KeyCode code in GameConstants.joystickClickCodes) {
                if (Input.GetKeyDown(code)) {
                    // The first matching key is saved and used for all later clicks.
                    joystickClickCode = code;
                    detectingJoystick = false;
                    return true;
                }
            }
            return false;
        }
        return Input.GetKeyDown(joystickClickCode);
    }

    /** Gets new mode based on current mode state, and then changes pointer behaviour */
    internal static void ToggleControlMode() {
        ControlMode = IsCardboardSet() ? ControlMode.JOYSTICK : ControlMode.CARDBOARD;
    }

    /**
     * If pointer is targetting at interaction object and
     * interaction gets unblocked, interaction is enabled
     */
    private static void CheckForInteractionTarget() {
        GameObject result = GvrPointerInputModule.CurrentRaycastResult.gameObject;
        // Layer 5 is Unity's built-in UI layer.
        if (result != null && result.layer == GameConstants.IDX_LAYER_UI) {
            EnableInteraction();
        }
    }

    /** Compares distance to interaction target at the moment */
    internal static void HandleInteractionDistance(float distance) {
        // Targets farther than 4 units from the camera are out of reach.
        if (distance > GameConstants.INTERACTION_DISTANCE) { DisableInteraction(); }
        else { EnableInteraction(); }
    }

    private static System.Collections.IEnumerator DisablePointer() {
        // Shortens the reach so the reticle shrinks, then restores the distance and stops growth
        // once it is almost gone, unless interaction was enabled again in the meantime.
        pointer.maxReticleDistance = 3.44f;
        while (pointer.ReticleInnerDiameter > .0002f) {
            yield return new WaitForEndOfFrame();
            if (!InteractionDisabled) { yield break; }
        }
        pointer.maxReticleDistance = initialDistance;
        pointer.reticleGrowthSpeed = 0;
    }

    /** Forces gvr pointer to disable, but sets change of the mode only in couroutine */
    internal static void DisableInteraction() {
        if (!InteractionDisabled) {
            instance.StartCoroutine(DisablePointer());
            // Set at once, so later calls skip starting a second coroutine.
            InteractionDisabled = true;
        }
    }

    /** Enables interraction by increasing max pointer distance to the initial one */
    internal static void EnableInteraction() {
        // Blocking takes priority: a blocked state can't be enabled here.
        if (!InteractionBlocked && InteractionDisabled) {
            InteractionDisabled = false;
            pointer.maxReticleDistance = initialDistance;
            pointer.reticleGrowthSpeed = reticleGrowthSpeed;
        }
    }
}
