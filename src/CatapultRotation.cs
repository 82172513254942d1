/*
 * Turns the catapult, which is the third ancestor of this object, while the player is inside this
 * trigger, and plays a looping moving sound on the catapult's AudioSource. Entering starts the
 * Move loop, which calls the virtual Step once per frame until leaving clears isMoving. Subclasses
 * override Step to change the motion. The sound coroutine pauses the clip only after movement has
 * stayed stopped for 0.3 s.
 */
using System.Collections;
using UnityEngine;

public class CatapultRotation : MonoBehaviour
{
    public AudioClip movingClip;
    public float audioVolume;
    public float movingSpeed;

    protected Transform catapult;
    protected Vector3 moveVector;
    protected bool isMoving;

    private AudioSource audioSource;
    private bool soundIsPlaying = false;

    protected void Start()
    {
        catapult = transform.parent.parent.parent;
        audioSource = catapult.GetComponent<AudioSource>();
        // Rotation rate in degrees per second about the y axis; Step scales it by frame time.
        moveVector = new Vector3(0, movingSpeed, 0);
    }

    protected IEnumerator Move()
    {
        // The guard stops repeated enters from starting a second loop, which would double the
        // speed.
        if (!isMoving)
        {
            isMoving = true;            

            while (isMoving)
            {
                // soundIsPlaying stops a second sound coroutine from starting while one is
                // running.
                if (!soundIsPlaying && !GameFlowController.SoundMuted)
                    StartCoroutine(PlayMovingSound());

                Step();
                yield return new WaitForEndOfFrame();
            }
        }
    }

    protected virtual void Step()
    {
        catapult.Rotate(moveVector * Time.deltaTime);
    }

    private IEnumerator PlayMovingSound()
    {
        soundIsPlaying = true;

        // The first run assigns and starts the clip, and later runs resume the paused clip instead
        // of restarting it.
        if (audioSource.clip != movingClip)
        {
            audioSource.clip = movingClip;
            audioSource.Play();
        }
        else if (!audioSource.isPlaying)
            audioSource.UnPause();

        audioSource.volume = audioVolume;

        while (true)
        {
            while (isMoving)
                yield return new WaitForFixedUpdate();

            // This is a grace period: if movement resumes within 0.3 s, the outer loop waits again
            // without pausing the sound.
            yield return new WaitForSeconds(.3f);
            if (!isMoving)
            {
                audioSource.Pause();
                break;
            }
        }

        soundIsPlaying = false;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(GameConstants.TAG_PLAYER))
            StartCoroutine(Move());
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(GameConstants.TAG_PLAYER))
            isMoving = false;
    }
}
