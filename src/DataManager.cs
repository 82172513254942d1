/*
 * Keeps the player's settings and per-level progress in static fields and saves each to its own
 * binary file under the persistent data path. The first Awake creates the formatter and loads both
 * files, creating defaults when a file is missing. It then pushes the saved mute and control
 * settings into the game. Later Awakes return early because the statics survive. Other code
 * changes the statics and calls SavePlayerData or SaveLevelsData to write them back.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class DataManager: MonoBehaviour
{
    internal static PlayerData playerData;
    internal static LevelDataList levelDataList;

    static BinaryFormatter formatter;
    static string levelsDataPath;
    static string playerDataPath;

    /// <summary>
    /// Scores of the level named by GameFlowController.selectedLevel; setting them rewrites the
    /// whole levels file.
    /// </summary>
    internal static int[][] LevelScores
    {
        get { return levelDataList.levels[GameFlowController.selectedLevel].scores; }
        set
        {
            levelDataList.levels[GameFlowController.selectedLevel].scores = value;
            SaveLevelsData();
        }
    }

    public void ClearLevelsData()
    {
        if (File.Exists(levelsDataPath))
        {
            File.Delete(levelsDataPath);
            // After deletion the reload finds no file, so it rebuilds the defaults and saves them.
            LoadLevelDataList();
        }
    }

    public void ClearPlayerData()
    {
        if (File.Exists(playerDataPath))
        {
            File.Delete(playerDataPath);
            LoadPlayerData();
        }
    }

    public void UnlockAll()
    {
        for (int i = 0; i < levelDataList.levels.Length; i++)
        {
            levelDataList.levels[i].locked = false;
        }
        SaveLevelsData();
    }

    void Awake()
    {
        // The formatter doubles as an already-initialised flag, so only the first DataManager
        // loads data.
        if (formatter != null) return;

        formatter = new BinaryFormatter();

        playerDataPath = Application.persistentDataPath + "/" + GameConstants.FILENAME_PLAYER_DATA;
        levelsDataPath = Application.persistentDataPath + "/" + GameConstants.FILENAME_LEVELS_DATA;

        LoadPlayerData();
        LoadLevelDataList();

        GameFlowController.SoundMuted = playerData.muted;
        InteractionController.ControlMode = playerData.joystick ? ControlMode.JOYSTICK : ControlMode.CARDBOARD;
    }
    
    void LoadPlayerData()
    {
        if (File.Exists(playerDataPath))
        {
            using (FileStream stream = File.Open(playerDataPath, FileMode.Open))
            {
                playerData = (PlayerData)formatter.Deserialize(stream);
            }
        }
        else
        {
            Debug.LogWarning("Creating empty file: " + playerDataPath);
            playerData = new PlayerData();
            // useDefaults writes joystick and muted as false instead of reading the current
            // controller and sound state.
            SavePlayerData(true);
        }
    }

    internal static void SavePlayerData(bool useDefaults = false)
    {
        using (FileStream stream = File.Create(playerDataPath))
        {
            // Joystick is stored as the inverse of the cardboard setting, which Awake maps back to
            // a ControlMode.
            playerData.joystick = useDefaults ? false : !InteractionController.IsCardboardSet();
            playerData.muted = useDefaults ? false : GameFlowController.SoundMuted;
            formatter.Serialize(stream, playerData);
        }
    }

    static void LoadLevelDataList()
    {
        if (File.Exists(levelsDataPath))
        {
            using (FileStream stream = File.Open(levelsDataPath, FileMode.Open))
            {
                levelDataList = (LevelDataList)formatter.Deserialize(stream);
            }

            LevelData[] levels = levelDataList.levels;
            // A file whose level array is missing, or has a length other than LEVELS_COUNT, is
            // discarded.
            if (levels == null || levelDataList.levels.Length != GameConstants.LEVELS_COUNT)
            {
                Debug.LogError("Error restoring levels data!");

                File.Delete(levelsDataPath);
                if (levels == null)
                {
                    // With the file deleted, the recursive call takes the missing-file branch and
                    // creates defaults.
                    LoadLevelDataList();
                }
                else
                {
                    Debug.LogWarning("Restoring old data.");
                    CreateLevelsData();
                    // Copies as many old entries as fit. With 8 old levels, those keep their data
                    // and levels 8 to 11 stay default and locked; with 14 old levels, only the
                    // first 12 are kept.
                    for (int i = 0; i < Mathf.Min(levels.Length, levelDataList.levels.Length); i++)
                    {
                        levelDataList.levels[i] = levels[i];
                    }
                    SaveLevelsData();
                }
            }
        }
        else
        {
            Debug.LogWarning("Creating empty file: " + levelsDataPath);
            CreateLevelsData();
            SaveLevelsData();
        }
    }

    static void CreateLevelsData()
    {
        levelDataList = new LevelDataList();
        levelDataList.levels = new LevelData[GameConstants.LEVELS_COUNT];
        for (int i = 0; i < levelDataList.levels.Length; i++)
        {
            // Only level 0 starts unlocked, and each level gets HIGHSCORES_COUNT score rows of two
            // ints, all zero.
            levelDataList.levels[i] = new LevelData
            {
                locked = i != 0,
                scores = new int[GameConstants.HIGHSCORES_COUNT][]
            };
            for (int j = 0; j < GameConstants.HIGHSCORES_COUNT; j++)
            {
                levelDataList.levels[i].scores[j] = new int[2];
            }
        }
    }

    internal static void SaveLevelsData()
    {
        // File.Create truncates any existing file, so every save replaces the whole list.
        using (FileStream stream = File.Create(levelsDataPath))
        {
            formatter.Serialize(stream, levelDataList);
        }
    }
}
