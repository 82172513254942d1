using UnityEngine;

/**
 * Represents ui button behaviour on different screens.
 * Contains functionality, directed on scene changing.
 */
public class UIButton : MonoBehaviour {
    /** Button action */
    public ButtonAction action;
    /** Click sound clip */
    public AudioClip clickClip;

    /** animator component, controls sprite change */
    private Animator animator;
    protected Animator Animator {
        // Found lazily once and cached; subclasses may assign a different animator.
        get { return animator ?? (animator = GetComponent<Animator>()); }
        set { animator = value; }
    }

    /**
     * Method is invoked by animation event, when
     * button returns to one of it's idle states.
     * We can activate further actions from here if we need.
     */
    public virtual void Action() {
        switch (action) {
            case ButtonAction.START:
                GameFlowController.StartGame();
            break;
            case ButtonAction.EXIT:
                GameFlowController.Exit();
            break;
            case ButtonAction.MENU:
                GameFlowController.LoadMainMenu();
            break;
            case ButtonAction.NEXT_LEVEL:
                GameFlowController.LoadNextLevel();
            break;
            case ButtonAction.GAME_OVER:
                FindObjectOfType<WinEvent>().Play();
            break;
            case ButtonAction.INFO:
                FindObjectOfType<InfoPanel>().HandleAppearance();
            break;
            default:
                // The GAME_OVER case plays the win event directly instead of loading a scene.
                Debug.LogError("Unknown action for " + name);
            break;
        }
    }

    /** Plays animation of click, interaction with this button */
    public virtual void Click() {
        Animator.Play(GameConstants.ANIM_UI_BUTTON_CLICK);
    }

    /** Is called by EventTrigger when player makes a click */
    public virtual void OnButtonDown() {
        if (!GameFlowController.SoundMuted) {
            // Needs a PlayerController in the scene with an audio source.
            FindObjectOfType<PlayerController>().audioSource.PlayOneShot(clickClip);
        }
    }

    /** Animation event is called at the end of this animation */
    public void OnAnimationEnd() {  }
}
