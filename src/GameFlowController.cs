/*
 * Drives scene flow and level progression through static members backed by the one live instance,
 * which Awake records so static code can start coroutines. In the play scene, Start spawns the
 * tower for selectedLevel and starts score tracking. Scene changes save data, optionally play a
 * fade-in and wait, then load the target scene. The class also holds the global mute flag, unlocks
 * levels after a win and fades the menu logo once per run.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameFlowController : MonoBehaviour
{
    /// <summary>
    /// Index into the level arrays; SetSelectedLevel and LoadNextLevel change it.
    /// </summary>
    internal static int selectedLevel = 2;

    static GameFlowController instance;
    internal static TowerController activeTower;
    static Animator sceneFadeAnimator;
    static HighScoresController scoresController;
    static bool soundMuted;
    static bool logoDisabled;

    public bool showFadeAnimation;
    public bool towerDebugMode;

    internal static bool SoundMuted
    {
        get { return soundMuted; }
        set
        {
            // The assignment inside the condition stores the value, and muting also stops every
            // AudioSource; unmuting restarts nothing.
            if (soundMuted = value)
            {
                foreach (AudioSource source in FindObjectsOfType<AudioSource>())
                    source.Stop();
            }
        }
    }

    /// <summary>
    /// Reads the current instance, so Awake must already have run.
    /// </summary>
    internal static bool ShowFadeAnimation { get { return instance.showFadeAnimation; } }

    internal static bool InGame { get { return SceneManager.GetActiveScene().name == GameConstants.SCENE_PLAY; } }

    /// <summary>
    /// Limits ExplodeOne to one run per physics step.
    /// </summary>
    bool oneIsDone = false;

    // DEBUG ONLY
    public void DestroyAllBlocks()
    {
        DefaultBlock[] blocks = FindObjectsOfType<DefaultBlock>();
        foreach (DefaultBlock block in blocks)
        {
            block.transform.position -= new Vector3(0, 30);
        }
    }

    // DEBUG ONLY
    public void ExplodeAllBlocks()
    {
        ExplosiveBlock[] blocks = FindObjectsOfType<ExplosiveBlock>();
        foreach (ExplosiveBlock block in blocks)
        {
            block.Explode();
        }
    }

    // DEBUG ONLY
    public void ExplodeOneBlock()
    {
        StartCoroutine(ExplodeOne());
    }

    // DEBUG ONLY
    IEnumerator ExplodeOne()
    {
        if (!oneIsDone)
        {
            oneIsDone = true;

            ExplosiveBlock[] blocks = FindObjectsOfType<ExplosiveBlock>();
            foreach (ExplosiveBlock block in blocks)
            {
                // Skips blocks that also carry a GlassBlock and explodes only the first other one.
                if (block.GetComponent<GlassBlock>() == null)
                {
                    block.Explode();
                    break;
                }
            }

            yield return new WaitForFixedUpdate();
            oneIsDone = false;
        }
    }

    void Awake()
    {
        instance = this;
        sceneFadeAnimator = Camera.main.GetComponentInChildren<Animator>();
    }

    void Start()
    {
        if (InGame)
        {
            if (!towerDebugMode)
            {
                activeTower = Instantiate(ObjectsContainer.Towers[selectedLevel]).GetComponent<TowerController>();
                ObjectsContainer.ScoreCounter.Refresh();

                scoresController = FindObjectOfType<HighScoresController>();
                scoresController.StartHighScoresHandler();
            }

            // Resets the shared counter BallSpawn uses to stagger its animation delays.
            BallSpawn.spawnsActive = 0;
        }
    }

    internal static void SetSelectedLevel()
    {
        // Stops at the first locked level, so the result is the last unlocked level of the leading
        // run. For example, locked flags false, false, true, false give 1.
        for (int i = 0; i < GameConstants.LEVELS_COUNT; i++)
        {
            if (DataManager.levelDataList.levels[i].locked == false)
                selectedLevel = i;
            else
                break;
        }
    }

    internal static void UnlockNextLevel()
    {
        int toUnlock = selectedLevel + 1;

        // From level 2, level 3 unlocks and the next-level button appears. From levels 3 to 10,
        // nothing unlocks. From level 11, the game-over button appears. The file is saved in every
        // case.
        if (toUnlock == GameConstants.LEVELS_COUNT)
            ObjectsContainer.GameOverButton.Appear();
        else if (toUnlock <= GameConstants.LEVELS_READY)
        {
            ObjectsContainer.NextLevelButton.Appear();
            DataManager.levelDataList.levels[toUnlock].locked = false;
        }

        DataManager.SaveLevelsData();
    }

    internal static void SceneFadeOut()
    {
        sceneFadeAnimator.Play(GameConstants.ANIM_SCENE_FADE_OUT);

        // logoDisabled is static, so the logo fades only on the first fade-out outside the play
        // scene.
        if (!logoDisabled && !InGame)
            StartProcess(LogoFadeOut());
    }

    static IEnumerator LogoFadeOut()
    {
        logoDisabled = true;
        TextMesh[] texts = sceneFadeAnimator.GetComponentsInChildren<TextMesh>();

        if (texts.Length == 0) yield break;

        Color[] colors = new Color[texts.Length];
        for (int i = 0; i < texts.Length; i++)
        {
            colors[i] = texts[i].color;
            colors[i].a = 1;
            texts[i].color = colors[i];
        }

        yield return new WaitForSeconds(2f);

        // Lowers each text's alpha by 0.02, one text per fixed update, until the first text
        // reaches zero after about 50 passes.
        do
        {
            for (int i = 0; i < texts.Length; i++)
            {
                colors[i].a -= 0.02f;
                texts[i].color = colors[i];
                yield return new WaitForFixedUpdate();
            }
        } while (texts[0].color.a > 0);

        yield return new WaitForFixedUpdate();

        foreach (TextMesh text in texts)
            text.gameObject.SetActive(false);
    }

    static void StartProcess(IEnumerator process)
    {
        instance.StartCoroutine(process);
    }

    static IEnumerator SceneChangeProcess(System.Action process)
    {
        // Without the fade, the action runs as soon as the coroutine starts.
        if (ShowFadeAnimation)
        {
            sceneFadeAnimator.Play(GameConstants.ANIM_SCENE_FADE_IN);
            yield return new WaitForSeconds(GameConstants.TIME_SCENE_FADE);
        }

        process();
    }

    internal static void StartGame()
    {
        // High scores are saved only for a completed level in the play scene outside tower debug
        // mode.
        if (InGame && !instance.towerDebugMode && ObjectsContainer.ScoreCounter.levelCompleted)
            scoresController.SaveHighScore();

        DataManager.SavePlayerData();

        StartProcess(SceneChangeProcess(() => SceneManager.LoadScene(GameConstants.SCENE_PLAY)));
    }

    internal static void Exit()
    {                
        DataManager.SavePlayerData();

        StartProcess(SceneChangeProcess(() => {
            // Application.Quit has no effect in the editor, so the fade-out still plays there.
            Application.Quit();
            SceneFadeOut();
        }));
    }

    internal static void LoadMainMenu()
    {
        // Unlike StartGame, this does not check InGame before reading the score counter.
        if (!instance.towerDebugMode && ObjectsContainer.ScoreCounter.levelCompleted)
            scoresController.SaveHighScore();

        DataManager.SavePlayerData();

        StartProcess(SceneChangeProcess(() => SceneManager.LoadScene(GameConstants.SCENE_MAIN_MENU)));
    }

    internal static void LoadNextLevel()
    {
        // StartGame runs while selectedLevel still names the finished level. The scene load is
        // deferred, so the increment lands first and the new scene's Start spawns the next tower.
        if (selectedLevel+1 < GameConstants.LEVELS_COUNT)
        {
            StartGame();
            selectedLevel++;
        }
    }
}
