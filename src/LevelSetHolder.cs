using UnityEngine;

/**
 * Contains level buttons.
 * Each set contains four levels.
 */
public class LevelSetHolder : MonoBehaviour {
    /** List of levels in each set */
    internal static LevelButton[][] buttonsList;
    /** Keeps track on current selected level set */
    internal static LevelButton selectedButton;
    /** Transform of object that is moved to perfrom appearence / disappearance of the set */
    private static Transform animatedObject;
    /** Animator component */
    private static Animator animator;
    /** Total amount of level sets */
    private static int setsCount;
    /** Current index of animation */
    private static int setIdx;
    /** Indicates in which direction current swap is being performed */
    private static bool swapForNext;

    /** Method is called on script initialization */
    private void Awake() {
        // for now it is three sets with 4 levels each = 12 levels
        setsCount = 3;
        // Needs child 0 to be the animated object and children 1 to setsCount to hold four buttons
        // each.
        buttonsList = new LevelButton[setsCount][];
        animatedObject = transform.GetChild(0);
        animator = GetComponent<Animator>();
        // splitting levels into the sets
        for (int i = 0; i < setsCount; i++) {
            buttonsList[i] = new LevelButton[GameConstants.LEVELS_PER_SET];
            Transform tmp = transform.GetChild(i + 1);
            for (int j = 0; j < GameConstants.LEVELS_PER_SET; j++) {
                buttonsList[i][j] = tmp.GetChild(j).GetComponent<LevelButton>();
                // Level index is set * 4 + slot, e.g. set 2, slot 1 gives level 9.
                buttonsList[i][j].SetLevelIndex(i * GameConstants.LEVELS_PER_SET + j);
            }
        }
    }

    /**
     * Method is callback on scene creation. Last user selected level is restored,
     * user get one set of 4 levels, indicating his last
     * selected one.
     */
    private void Start() {
        // Must run before the buttons are initialized so selectedLevel holds the restored value.
        GameFlowController.SetSelectedLevel();
        LevelButton[] tmp = FindObjectsOfType<LevelButton>();
        foreach (LevelButton but in tmp) {
            but.Initialize();
        }
        // Shows the set that holds the restored level, e.g. level 6 is in set 1.
        setIdx = GameFlowController.selectedLevel / GameConstants.LEVELS_PER_SET;
        SetToAnimatedObject();
        buttonsList[setIdx][GameFlowController.selectedLevel % GameConstants.LEVELS_PER_SET].Select();
    }

    /** Method performs swap between level sets */
    internal static void ShowSet(bool next) {
        // Saved here for SwapSet, which the animation event calls later.
        swapForNext = next;
        DeselectLevelButton();
        // calls SwapSet method via animation event
        animator.Play(GameConstants.ANIM_LEVEL_SET_SWAP);
    }

    /**
     * Animation event is fired in the middle of swaping.
     * It changes already invisible current level set with
     * another.
     */
    public void SwapSet() {
        RemoveFromAnimatedObject();
        // Bounds are not checked here; callers should test IsSetAvailable first.
        setIdx += swapForNext ? 1 : -1;
        SetToAnimatedObject();
        SelectLevelButton();
    }

    /** Sets buttons container to animated object */
    private static void SetToAnimatedObject() {
        // Moves the whole container that holds the set's buttons, found as the parent of its first
        // button.
        buttonsList[setIdx][0].transform.parent.SetParent(animatedObject, false);
        // the attached set becomes visible
        animatedObject.GetChild(0).localScale = Vector3.one;
    }

    /** Removes buttons container from animated object */
    private static void RemoveFromAnimatedObject() {
        Transform tmp = animatedObject.GetChild(0);
        tmp.SetParent(animatedObject.parent, false);
        // A detached set is hidden by scale zero rather than deactivated.
        tmp.localScale = Vector3.zero;
    }

    /** Selects level button is set depending on its availability */
    private static void SelectLevelButton() {
        // Picks the highest unlocked level in the set; if all four are locked, nothing is
        // selected.
        for (int i = GameConstants.LEVELS_PER_SET; i > 0; i--) {
            if (!buttonsList[setIdx][i - 1].isLocked) {
                buttonsList[setIdx][i - 1].Select();
                break;
            }
        }
    }

    /** Deselects level button */
    internal static void DeselectLevelButton() {
        if (selectedButton != null) {
            selectedButton.Deselect();
            selectedButton = null;
        }
    }

    /** 
     * Method defines if set is available: for example,
     * when there is no next set, next is inavailable.
     */
    internal static bool IsSetAvailable(bool next) {
        return next ? setIdx + 1 < setsCount : setIdx > 0;
    }
}
