using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/**
 * This class controls score representation on UI.
 * It counts score scores and counts.
 */
public class ScoreCounter : MonoBehaviour {
    /** Parent object of 'level completed' text */
    public GameObject completedText;
    /** Text drawing level number */
    public Text levelText;
    /** Text drawing scores count */
    public Text scoreText;
    /** Text drawing shots count */
    public Text shotsText;
    /** Text drawing ration between destroyed blocks and general blocks */
    public Text destroyedText;

    /** Scores count */
    internal float playerScore;
    /** Shots count */
    internal int shotsCount;
    /** Indicated, if level is completed at the moment */
    internal bool levelCompleted;
    /** Represents total size of blocks on level by the start */
    private float initialSize;
    /** To check percentage of destroyed blocks represents current total size */
    private float currentSize;
    /** Simple score coeff. for root destroy and nailing several blocks with one shot */
    private float scoreCoeff;
    /** Indicates, if score coeff is still changing after last increase */
    private bool isMultiplying;

    /** Resets scores, score coefficient and sets level text to current level number */
    internal void Refresh() {
        // Only score and shots are reset here; levelCompleted, currentSize and isMultiplying are
        // not.
        playerScore = shotsCount = 0;
        scoreCoeff = 1;
        levelText.text = (GameFlowController.selectedLevel + 1) + "";
        CalculateTotalSize();
        UpdateTextInfo();
    }

    /** Calculates loaded level size of blocks */
    private void CalculateTotalSize() {
        DefaultBlock[] blocks = FindObjectsOfType<DefaultBlock>();
        foreach (DefaultBlock block in blocks) {
            // Adds to the current total, so it only starts from zero if currentSize is already
            // zero.
            currentSize += GetSize(block.transform.localScale);
        }
        // Stays zero if no blocks exist, which would make the destroyed ratio divide by zero.
        initialSize = currentSize;
    }

    /** Gets volume presentation as x * y * z */
    private float GetSize(Vector3 scale) {
        return scale.x * scale.y * scale.z;
    }

    /** Performs shot count increase */
    internal void IncreaseShotCount() {
        shotsCount++;
        shotsText.text = shotsCount + "";
    }

    /**
     * Performs score increase by given value multiplied by
     * score coefficient. Plus, this method checks level completion
     * status at the moment.
     */
    internal void IncreaseScore(int score, Vector3 scale) {
        // if score multiplies by previous calls, we just increase current multiplying
        if (isMultiplying) {
            // Each hit inside the active window adds 0.5, giving x1, x1.5, x2 and so on.
            scoreCoeff += .5f;
        }
        else {
        // if it's a first score count - we start a time for score coeff reset
            StartCoroutine(WaitForPause());
        }
        // increase player score
        playerScore += score * scoreCoeff;
        // change total blocks size
        currentSize -= GetSize(scale);
        // Each hit updates the display and may also complete the level.
        UpdateTextInfo();
    }

    /**
     * In this coroutine we wait for a second to see if were any
     * score implements. In that case we reset score coefficient
     * to its initial value.
     */
    IEnumerator WaitForPause() {
        isMultiplying = true;
        // The coefficient resets only after one full second with no new hit.
        float lastCoeff = scoreCoeff;
        while (isMultiplying) {
            yield return new WaitForSeconds(1);
            if (lastCoeff == scoreCoeff) {
                scoreCoeff = 1;
                isMultiplying = false;
            }
            else {
                lastCoeff = scoreCoeff;
            }
        }
    }

    /** Updates all texts on the screen */
    private void UpdateTextInfo() {
        // Destroyed percent as a rounded whole, e.g. 1.2 of 8 left gives 100 - 15 = 85.
        float ratio = 100f - Mathf.Round(100f * currentSize / initialSize);
        // Keeps the display below 100% while a notable amount of blocks is still left.
        if (ratio == 100 && currentSize > .02f) { ratio--; }
        destroyedText.text = ratio + "%";
        scoreText.text = ((int)playerScore) + "";
        // The level counts as completed above 94% destroyed.
        if (ratio > GameConstants.PERCENT_FOR_WIN) {
            SetLevelCompleted();
        }
    }

    /** Performs assigment of completing level */
    private void SetLevelCompleted() {
        // Runs once per level, so unlocking and the win event do not repeat.
        if (levelCompleted) { return; }
        levelCompleted = true;
        destroyedText.color = levelText.color;
        completedText.GetComponent<Animator>().Play(GameConstants.ANIM_TEXT_APPEARING);
        GameFlowController.UnlockNextLevel();
        FindObjectOfType<WinEvent>().Play();
    }
}
