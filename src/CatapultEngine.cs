/*
 * Runs the catapult's fire sequence. Fire plays the fire animation and the first sound. GrabBall
 * attaches the first ball found at colliderObject and plays the second sound. ThrowBall releases
 * that ball with the force configured for its type and counts a shot. The ball field carries the
 * grabbed ball from GrabBall to ThrowBall, and ThrowOptions maps each ball type to a direction and
 * a force.
 */
using UnityEngine;

public class CatapultEngine : MonoBehaviour
{
    public ThrowOptions throwOptions;
    public AudioClip firstClip;
    public AudioClip secondClip;
    public Transform colliderObject;

    AudioSource audioSource;
    Animator animator;
    BallBehaviour ball;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        animator = GetComponent<Animator>();
    }

    internal void Fire()
    {
        animator.Play(GameConstants.ANIM_CATAPULT_FIRE);
        if (!GameFlowController.SoundMuted)
            audioSource.PlayOneShot(firstClip);
    }

    private void GrabBall()
    {
        // Only colliders within 0.1 units of colliderObject count, and the first one tagged as a
        // ball is taken.
        Collider[] colliders = Physics.OverlapSphere(colliderObject.position, 0.1f);

        foreach (Collider collider in colliders)
        {
            if (collider.CompareTag(GameConstants.TAG_BALL))
            {
                ball = collider.GetComponent<BallBehaviour>();
                ball.Grab(colliderObject);
                break;
            }
        }

        // The second clip plays even when no ball was found.
        if (!GameFlowController.SoundMuted)
            audioSource.PlayOneShot(secondClip);
    }

    private void ThrowBall()
    {
        if (ball != null)
        {
            ThrowOption option = throwOptions.GetOption(ball.type);

            ball.Drop();
            ball.ReactToWind();
            // The force is the direction transform's forward axis times throwForce, applied in the
            // default force mode.
            ball.ballRigidbody.AddForce(option.direction.forward * option.throwForce);

            // Clearing the reference makes a repeated ThrowBall do nothing until another grab.
            ball = null;

            ObjectsContainer.ScoreCounter.IncreaseShotCount();
        }
    }
}

[System.Serializable]
public class ThrowOptions
{
    public ThrowOption[] options;

    public ThrowOption GetOption(BallType type)
    {
        // Searches in order: the first option with a matching type wins, and null is returned when
        // none matches.
        foreach (ThrowOption option in options)
        {
            if (option.ballType == type)
                return option;
        }
        return null;
    }
}

[System.Serializable]
public class ThrowOption
{
    public BallType ballType;
    public Transform direction;
    public float throwForce;
}
