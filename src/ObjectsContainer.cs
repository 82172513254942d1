using UnityEngine;

/** 
 * Controls instances of all scene objects, needed to be known at level creation.
 * Consists of one static instance to behave like singleton.
 */
public class ObjectsContainer : MonoBehaviour {
    /** Holds instance of ObjectsContainer */
	public static ObjectsContainer instance;
    /** Array of possible towers */
    public GameObject[] towers;
    /** Warning arrow on the roof */
    public WindVane windVane;
    /** Callback that manages scores and target completion */
    public ScoreCounter scoreCounter;
    /** 'Next' button, if level is completed */
    public NextLevelButton nextLevelButton;
    /** 'Game over' button, if no more levels left */
    public NextLevelButton gameOverButton;
    /** Material of block burning */
    public Material blockFadeMaterial;
    /** Material of explosive block burning */
    public Material explosiveFadeMaterial;
    /** Picture that is shown deepending on loked or unlocked level */
    public Sprite levelLockedImage;
    /** Scores increase sound clip */
    public AudioClip increaseScoreClip;
    /** Default block destroy sound clip */
    public AudioClip defaultBlockDestroyClip;
    /** Explosive block destroy sound clip */
    public AudioClip explosiveBlockDestroyClip;
    /** Glass block destroy sound clip */
    public AudioClip glassBlockDestroyClip;

    /// <summary>
    /// Static shortcuts to the last ObjectsContainer to wake; they fail if none has woken.
    /// </summary>
    internal static GameObject[] Towers           { get { return instance.towers;           } }
    internal static WindVane WindVane             { get { return instance.windVane;         } }
    internal static ScoreCounter ScoreCounter     { get { return instance.scoreCounter;     } }
    internal static NextLevelButton NextLevelButton {get{ return instance.nextLevelButton;  } }
    internal static NextLevelButton GameOverButton{ get { return instance.gameOverButton;   } }
    internal static Material BlockFadeMaterial    { get { return instance.blockFadeMaterial;} }
    internal static Material ExplosiveFadeMaterial{ get { return instance.explosiveFadeMaterial;} }
    internal static Sprite LevelLockedImage { get { return instance.levelLockedImage; } }
    internal static AudioClip IncreaseScoreClip   { get { return instance.increaseScoreClip;} }
    internal static AudioClip DefaultBlockDestroyClip { 
        get { return instance.defaultBlockDestroyClip; } }
    internal static AudioClip ExplosiveBlockDestroyClip { 
        get { return instance.explosiveBlockDestroyClip; } }
    internal static AudioClip GlassBlockDestroyClip { 
        get { return instance.glassBlockDestroyClip; } }

    private void Awake() {
        // Later instances overwrite earlier ones, unlike InteractionController, which destroys the
        // old one.
        instance = this;
    }
}
