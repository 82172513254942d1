/*
 * A fire button pressed by a ball hitting it: Click plays the press animation, and Action fires
 * the CatapultEngine found under the button's grandparent.
 */
using UnityEngine;

public class FireButton : UIButton
{    
    void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag(GameConstants.TAG_BALL))
            Click();
    }

    public override void Action()
    {
        transform.parent.parent.GetComponentInChildren<CatapultEngine>().Fire();
    }

    public override void Click()
    {
        Animator.Play(GameConstants.ANIM_FIRE_BUTTON);
    }
}
