using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/** This class presents scores on level selection screen. */
public class HighScoresController : MonoBehaviour {
    /** Format of score presenting. */
    private const string highScoreLine = "{0}. {1} / {2}";
    /** Color used for highlighting new high score. */
    private readonly Color highlightedColor = new Color32(234, 255, 159, 255);
    /** Default color of scores. */
    private Color defaultColor;
    /** array of components for scores presenting */
    private Text[] scoresTexts;
    /** List of current high scores */
    private List<int[]> levelScores;
    /// <summary>
    /// Entry last inserted by the handler; removed before each re-check so the current score holds
    /// at most one slot in the list.
    /// </summary>
    private int[] lastScore;
    /** Indicates which score is highlighted at the moment */
    private int highlightedScoreIdx = -1;
    /** Method calls when scores have just been presented on the screen */
    private void Start() {
        scoresTexts = new Text[GameConstants.HIGHSCORES_COUNT];
        // Takes the first three children in order; the object needs at least three children
        // carrying a Text component.
        for (int i = 0; i < GameConstants.HIGHSCORES_COUNT; scoresTexts[i] = transform.GetChild(i++).GetComponent<Text>());
        // Taken from the first line only, so all three lines share its starting color.
        defaultColor = scoresTexts[0].color;

        LoadHighScores();
        RefreshHighScores();
    }

    /**
     * Initializes high score handler
     * called after last block was destroyed on level.
     */
    internal void StartHighScoresHandler() {
        StartCoroutine(HighScoresHandler());
    }

    /**
     * The task of this method is to find, if new score
     * is bigger than one of high scores. If so, new score will be inserted on its place
     * and highlighted. Others will be moved down by the score list.
     * The check is repeated every 2 seconds.
     */
    IEnumerator HighScoresHandler() {
        while (true) {
            // wait 2 seconds before checking the current score
            yield return new WaitForSeconds(GameConstants.TIME_SCORES_REFRESH);

            // Remove works by reference, so only the array inserted earlier is taken out; on the
            // first pass lastScore is null and nothing is removed.
            levelScores.Remove(lastScore);
            int[] newHighScore = { (int)ObjectsContainer.ScoreCounter.playerScore, ObjectsContainer.ScoreCounter.shotsCount };
            // ratio score to shots
            float currentRatio = GetRatio(newHighScore[0], newHighScore[1]);
            // Scores are ranked by score per shot, not by raw score; if no saved ratio is lower,
            // the new score is not inserted and nothing is highlighted.
            for (int i = 0; i < levelScores.Count; i++) {
                // if was found score, smaller than current, we get its index and insert new high score
                if (GetRatio(levelScores[i][0], levelScores[i][1]) < currentRatio) {
                    // Strict comparison: an equal ratio goes below the saved one.
                    highlightedScoreIdx = i;
                    levelScores.Insert(highlightedScoreIdx, newHighScore);
                    lastScore = newHighScore;
                    RefreshHighScores();
                    break;
                }
            }
            // The entry shown earlier was taken out and not put back: the screen drops it too.
            if (highlightedScoreIdx >= 0 && !levelScores.Contains(lastScore)) {
                highlightedScoreIdx = -1;
                RefreshHighScores();
            }
        }
    }

    /** Gets ratio between mission score and shot count */
    private float GetRatio(int score, int shots) {
        // Zero shots count as one, so a score of 30 with 0 shots ranks as 30.
        return 1f * score / (shots == 0 ? 1 : shots);
    }

    /** Loads high scores for each level from DataManager */
    private void LoadHighScores() {
        // Copies the outer list only; the int arrays inside are shared with DataManager.
        levelScores = new List<int[]>(DataManager.LevelScores);
    }

    /** Saves high score list to DataManager */
    internal void SaveHighScore() {
        int[][] arr = new int[GameConstants.HIGHSCORES_COUNT][];
        // Only the top three are saved; the list must hold at least three entries.
        for (int i = 0; i < GameConstants.HIGHSCORES_COUNT; i++) { arr[i] = levelScores[i]; }
        DataManager.LevelScores = arr;
    }

    /** Puts high scores on the screen */
    internal void RefreshHighScores() {
        for (int i = 0; i < scoresTexts.Length; i++) {
            // Shows rows as "rank. score / shots", e.g. "1. 120 / 4"; needs at least as many list
            // entries as text lines.
            scoresTexts[i].text = string.Format(highScoreLine, i + 1, levelScores[i][0], levelScores[i][1]);
            scoresTexts[i].color = i == highlightedScoreIdx ? highlightedColor : defaultColor;
        }
    }
}
