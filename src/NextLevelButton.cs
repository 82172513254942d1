/** This button is shown if level is completed and there is another one */
public class NextLevelButton : UIButton {
    /** Plays animation of appearing */
    internal void Appear() {
        // The object must be activated before the animator can play.
        gameObject.SetActive(true);
        Animator.Play(GameConstants.ANIM_BUTTON_APPEAR);
    }
}
