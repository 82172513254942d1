/*
 * Shared tuning values, animator state names, tags, and file and scene names used across the game;
 * times are in seconds.
 */
using UnityEngine;

public class GameConstants
{
    /// <summary>
    /// Index of Unity's built-in UI layer.
    /// </summary>
    internal const int IDX_LAYER_UI = 5;
    internal const int PERCENT_FOR_WIN = 94;
    /// <summary>
    /// Number of score rows DataManager creates for each level.
    /// </summary>
    internal const int HIGHSCORES_COUNT = 3;
    /// <summary>
    /// A saved levels file with any other array length is rebuilt, and finishing the last index
    /// shows the game-over button.
    /// </summary>
    internal const int LEVELS_COUNT = 12;
    /// <summary>
    /// UnlockNextLevel only unlocks levels up to this index.
    /// </summary>
    internal const int LEVELS_READY = 3;
    internal const int LEVELS_PER_SET = 4;

    internal const float INTERACTION_DISTANCE = 4f;
    internal const float TIME_SCENE_FADE = 2f;
    /// <summary>
    /// Delay before each ball after the first; the first ball uses BallSpawn's 0.1 s.
    /// </summary>
    internal const float TIME_BALL_SPAWN = 3f;
    internal const float TIME_FLOOR_SELF_DESTROY = 2f;
    internal const float TIME_SCORES_REFRESH = 2f;
    internal const float TIME_ANIM_LEVEL_SET = 0.67f;
    internal const float TIME_EXPLOSIVE_BLOCK_DELAY = 0.3f;
    internal const float TIME_EXPLOSIVE_BALL_DELAY = 0.5f;
    internal const float TIME_BALL_IN_AIR = 4f;
    internal const float TIME_WIND_PERIOD = 0.1f;
    internal const float TIME_WIND_UPDATE = 45;
    internal const float TIME_WINDVANE_CHANGE = 3f;

    /// <summary>
    /// Button 0 of any joystick and of joysticks 1 to 8.
    /// </summary>
    internal static readonly KeyCode[] joystickClickCodes = new[] 
        { KeyCode.JoystickButton0, KeyCode.Joystick1Button0, KeyCode.Joystick2Button0,
          KeyCode.Joystick3Button0, KeyCode.Joystick4Button0, KeyCode.Joystick5Button0,
          KeyCode.Joystick6Button0, KeyCode.Joystick7Button0, KeyCode.Joystick8Button0};

    /// <summary>
    /// Three opaque colors given as byte RGBA components.
    /// </summary>
    internal static readonly Color[] blockColors = new Color[]
        { new Color32(251, 218, 0, 255), new Color32(251, 140, 0, 255), new Color32(154, 251, 0, 255) };

    /// <summary>
    /// Each ANIM_ value must match an animator state name, since Animator.Play looks states up by
    /// name.
    /// </summary>
    internal const string ANIM_UI_BUTTON_CLICK = "UIButtonClick";
    internal const string ANIM_FIRE_BUTTON = "FireButtonClick";
    internal const string ANIM_CATAPULT_FIRE = "CatapultFire";
    internal const string ANIM_TOGGLE_DOWN = "ToggleDown";
    internal const string ANIM_TOGGLE_UP = "ToggleUp";
    internal const string ANIM_BALL_SPAWN = "BallSpawn";
    internal const string ANIM_SCENE_FADE_IN = "SceneFadeIn";
    internal const string ANIM_SCENE_FADE_OUT = "SceneFadeOut";
    internal const string ANIM_LEVEL_BUTTON_SELECT = "LevelButtonSelect";
    internal const string ANIM_LEVEL_BUTTON_DESELECT = "LevelButtonDeselect";
    internal const string ANIM_LEVEL_BUTTON_FADE_IN = "LevelButtonFadeIn";
    internal const string ANIM_LEVEL_BUTTON_FADE_OUT = "LevelButtonFadeOut";
    internal const string ANIM_BUTTON_APPEAR = "ButtonAppear";
    internal const string ANIM_ARROW_DISABLE = "ArrowButtonDisable";
    internal const string ANIM_ARROW_ENABLE = "ArrowButtonEnable";
    internal const string ANIM_LEVEL_SET_APPEAR = "LevelSetAppear";
    internal const string ANIM_LEVEL_SET_DISAPPEAR = "LevelSetDisappear";    
    internal const string ANIM_LEVEL_SET_SWAP = "LevelSetSwap";    
    internal const string ANIM_TEXT_APPEARING = "TextAppearing";
    internal const string ANIM_INFO_APPEAR = "InfoPanelAppear";
    internal const string ANIM_INFO_DISAPPEAR = "InfoPanelDisappear";

    /// <summary>
    /// Tag strings must match tags defined in the project; TAG_BLOCK holds CubeDefault, which
    /// BottomScript spares from destruction.
    /// </summary>
    internal const string TAG_BALL = "Ball";
    internal const string TAG_UI_BUTTON = "UIButton";    
    internal const string TAG_TOGGLE = "Toggle";
    internal const string TAG_PLAYER = "Player";
    internal const string TAG_BLOCK = "CubeDefault";
    internal const string TAG_BOTTOM = "Bottom";
    internal const string TAG_FLOOR = "Floor";

    /// <summary>
    /// DataManager appends these names to Application.persistentDataPath.
    /// </summary>
    internal const string FILENAME_LEVELS_DATA = "levels.data";
    internal const string FILENAME_PLAYER_DATA = "player.data";    

    /// <summary>
    /// Scene names passed to SceneManager.LoadScene; InGame compares the active scene's name with
    /// SCENE_PLAY.
    /// </summary>
    internal const string SCENE_MAIN_MENU = "MenuScene";
    internal const string SCENE_PLAY = "PlayScene";

    /// <summary>
    /// An Input Manager button name.
    /// </summary>
    internal const string ACTION_BUTTON = "Fire1";
}
