using System.Collections;
using UnityEngine;

/// <summary>
/// A ball that waits in its spawn, is held in the player's hand or the catapult's bucket, and once
/// thrown is pushed by the wind until it lands on the floor or has flown TIME_BALL_IN_AIR.
/// </summary>
public class BallBehaviour : MonoBehaviour
{
    public BallType type;

    internal Rigidbody ballRigidbody;

    internal BallSpawn Spawn { get; set; }

    internal bool IsActive { get; private set; }

    void Awake()
    {
        ballRigidbody = GetComponent<Rigidbody>();
    }

    internal void Grab(Transform holder)
    {
        // The spawn's own Grab puts the ball in its holder; the next one takes it out, once.
        if (Spawn != null && transform.parent != null)
        {
            Spawn.StartSpawning(true);
            Spawn = null;
        }

        transform.SetParent(holder, false);
        transform.localPosition = Vector3.zero;
        ballRigidbody.velocity = Vector3.zero;
        ballRigidbody.constraints = RigidbodyConstraints.FreezeAll;

        if (holder == Camera.main.transform.GetChild(0))
            FindObjectOfType<PlayerController>().ballInHand = this;
    }

    internal void Drop()
    {
        transform.SetParent(null);
        ballRigidbody.constraints = RigidbodyConstraints.None;
    }

    internal void ReactToWind()
    {
        IsActive = true;
        StartCoroutine(WindEffect());
    }

    IEnumerator WindEffect()
    {
        float timeInAir = 0f;
        while (IsActive && timeInAir < GameConstants.TIME_BALL_IN_AIR)
        {
            ballRigidbody.AddForce(ObjectsContainer.WindVane.GetWindForce());
            yield return new WaitForSeconds(GameConstants.TIME_WIND_PERIOD);
            timeInAir += GameConstants.TIME_WIND_PERIOD;
        }
        IsActive = false;
    }

    internal void PlaySpawnAnimation()
    {
        GetComponent<Animator>().Play(GameConstants.ANIM_BALL_SPAWN);
    }

    protected void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag(GameConstants.TAG_FLOOR))
        {
            IsActive = false;
            Destroy(gameObject, GameConstants.TIME_FLOOR_SELF_DESTROY);
        }
    }
}
