/*
 * Spawns balls one at a time into a holder child and counts down an optional per-tower limit shown
 * in a text label. Start reads the limit and begins the first spawn. StartSpawning(true) marks a
 * ball as taken, lowers the limit and, unless it reached zero, spawns the next ball after
 * TIME_BALL_SPAWN seconds. A static counter staggers when each spawner's animator starts.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class BallSpawn : MonoBehaviour
{
    public GameObject ballPrefab;
    public Text limitText;

    private Transform ballHolder;
    private BallBehaviour ball;
    /// <summary>
    /// -1 means unlimited, since it never reaches 0 and spawning never stops. With a limit of 2,
    /// the first ball spawns without a decrement and each take lowers it (2, 1, 0), giving two
    /// balls in total.
    /// </summary>
    private int ballsLeft;
    /// <summary>
    /// Waits 0.1 s before the first ball and is reset to TIME_BALL_SPAWN after each spawn.
    /// </summary>
    private float spawnTimer = 0.1f;

    public static int spawnsActive = 0;    

    void Start ()
    {
        ballHolder = transform.GetChild(0);
        NormalizeScale(ballHolder);

        SetBallsLimit();
        StartSpawning();

        StartCoroutine(SetAnimationDelay());
    }

    void SetBallsLimit()
    {
        if (GameFlowController.activeTower != null)
            ballsLeft = GameFlowController.activeTower.GetLimit(ballPrefab.GetComponent<BallBehaviour>());
        else
            ballsLeft = -1;

        limitText.text = ballsLeft != -1 ? ballsLeft.ToString() : string.Empty;
    }

    IEnumerator SetAnimationDelay()
    {
        GetComponentInChildren<Animator>().enabled = false;

        // Each spawner takes the next index from the shared counter: the first waits 0 s, the
        // second about 0.56 s and the third about 1.11 s.
        float delay = 0.5555556f * spawnsActive++;
        while ((delay -= Time.deltaTime) > 0) yield return null;

        GetComponentInChildren<Animator>().enabled = true;
    }

    void NormalizeScale(Transform spawn)
    {
        Vector3 localScale = spawn.localScale;
        Transform parent = spawn.parent;
        // Divides by every ancestor's scale so the holder's world scale equals its original local
        // scale. For example, local 1 under parents scaled 2 and 0.5 gives 1/2/0.5 = 1.
        while (parent != null)
        {
            localScale.x /= parent.localScale.x;
            localScale.y /= parent.localScale.y;
            localScale.z /= parent.localScale.z;
            parent = parent.parent;
        }
        spawn.localScale = localScale;
    }

    IEnumerator Spawning()
    {
        ball = null;

        while ((spawnTimer -= Time.deltaTime) > 0) yield return null;

        ball = Instantiate(ballPrefab).GetComponent<BallBehaviour>();
        ball.Spawn = this;
        ball.Grab(ballHolder);
        ball.PlaySpawnAnimation();

        spawnTimer = GameConstants.TIME_BALL_SPAWN;
    }

    internal void StartSpawning(bool ballTaken = false)
    {
        if (ballTaken && ballsLeft > 0)
        {
            ballsLeft--;
            limitText.text = ballsLeft.ToString();
        }

        if (ballsLeft != 0)
            StartCoroutine(Spawning());        
    }
}
