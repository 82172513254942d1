using UnityEngine;

/** Button handler on the info panel on level selection screen */
public class InfoPanel : MonoBehaviour {
    /** Indicates, if info panel is opened at the moment */
    private bool isOpened;

    /**
     * Plays animation of panel appearing or disappearing depending
     * on the current state.
     */
    internal void HandleAppearance() {
        // The state flips after the animation is chosen, so the first call plays the appear
        // animation.
        GetComponent<Animator>().Play(isOpened ? GameConstants.ANIM_INFO_DISAPPEAR : GameConstants.ANIM_INFO_APPEAR);
        isOpened = !isOpened;
    }
}
