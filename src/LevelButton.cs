using UnityEngine;
using UnityEngine.UI;

/** Representation of button for level list on selection screen */
public class LevelButton : UIButton {
    /** Indicates if the button was locked on construction */
    internal bool isLocked;
    /** level idx corresponding to this button */
    private int levelIdx;
    /** stores if level is selected at the moment */
    private bool isSelected;

    /** Initializes the button depending on its type and level availability */
    internal void Initialize() {
        // Shown numbers start at 1 while level indices start at 0.
        transform.GetChild(0).GetComponentInChildren<Text>().text = (levelIdx + 1) + "";
        // This is an assignment, not a comparison: the locked flag is cached before it is tested.
        if (isLocked = DataManager.levelDataList.levels[levelIdx].locked) {
            // The lock image replaces the level image set in SetLevelIndex, so this must run after
            // it.
            transform.GetChild(0).GetComponentInChildren<Image>().sprite = ObjectsContainer.LevelLockedImage;
        }
    }

    /** Sets level idx correcponding to this button */
    internal void SetLevelIndex(int idx) {
        levelIdx = idx;
        transform.GetChild(0).GetComponentInChildren<Image>().sprite = 
            ObjectsContainer.Towers[levelIdx].GetComponent<TowerController>().levelImage;
    }

    /** Defines if the button is selected, if not animates this */
    internal void Select() {
        // Locked buttons never become selected, and selecting twice does nothing.
        if (isSelected || isLocked) { return; }

        isSelected = true;

        // if this button is different than selected, we deselect it
        if (levelIdx != GameFlowController.selectedLevel) {
            // Only the previous button is deselected, and only when it points at a different
            // level.
            LevelSetHolder.DeselectLevelButton();
        }

        // set new index to GameFlowController
        GameFlowController.selectedLevel = levelIdx;
        // save selected button as this button
        LevelSetHolder.selectedButton = this;

        Animator.Play(GameConstants.ANIM_LEVEL_BUTTON_SELECT);
    }

    /** Deselects level button by playing animation */
    internal void Deselect() {
        // Same guard as Select, so a locked button never plays the deselect animation.
        if (!isSelected || isLocked) { return; }

        isSelected = false;

        Animator.Play(GameConstants.ANIM_LEVEL_BUTTON_DESELECT);
    }

    /** Attempts to select a button on click */
    public override void Click() {
        Select();
    }
}
