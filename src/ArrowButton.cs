/*
 * Pages between level sets with a pair of arrow buttons. A click plays the disable animation and
 * asks LevelSetHolder to show the next or previous set. Action later re-enables this arrow if a
 * further set exists, and re-enables the other arrow if it was disabled. A flag shared by every
 * arrow blocks all clicks until half a second after Action.
 */
using System.Collections;
using UnityEngine;

public class ArrowButton : UIButton
{
    /// <summary>
    /// Static, so while one arrow animates the other arrow ignores clicks too.
    /// </summary>
    static bool isAnimating;

    public bool next;

    ArrowButton otherButton;    
    bool isDisabled;    

    void Start()
    {
        // Keeps the last ArrowButton found other than this one, so the pairing only works with
        // exactly two arrows in the scene.
        foreach (var button in FindObjectsOfType<ArrowButton>())
            if (button != this)
                otherButton = button;

        if (!LevelSetHolder.IsSetAvailable(next))
        {
            isDisabled = true;
            Animator.Play(GameConstants.ANIM_ARROW_DISABLE);
        }
    }

    public override void Click()
    {
        if (isAnimating || isDisabled) return;

        isAnimating = true;

        Animator.Play(GameConstants.ANIM_ARROW_DISABLE);
        OnButtonDown();

        if (!isDisabled) LevelSetHolder.ShowSet(next);
    }

    public override void Action()
    {
        StartCoroutine(ActionProcess());
    }

    IEnumerator ActionProcess()
    {
        yield return new WaitForFixedUpdate();
        if (otherButton.isDisabled) otherButton.EnableButton();

        if (LevelSetHolder.IsSetAvailable(next))
        {
            EnableButton();
        }
        else
        {
            // The disable animation was already played by Click, so only the flag is set here.
            isDisabled = true;
        }

        yield return new WaitForSeconds(0.5f);
        isAnimating = false;
    }

    void EnableButton()
    {
        isDisabled = false;
        Animator.Play(GameConstants.ANIM_ARROW_ENABLE);
    }
}
