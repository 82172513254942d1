/*
 * Slows the player while it touches or stands inside this object. ChangeSpeed is called with true
 * on entry and false on exit, with this object's customSlowCoeff, for both solid collisions and
 * triggers.
 */
using UnityEngine;

public class CommonCollision : MonoBehaviour
{
    public float customSlowCoeff;

    private PlayerController player;
    
    // Use this for initialization
    void Start ()
    {
        // Looked up once; the first PlayerController found receives every speed change.
        player = FindObjectOfType<PlayerController>();
	}

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.CompareTag(GameConstants.TAG_PLAYER))
        {
            player.ChangeSpeed(true, customSlowCoeff);
        }
    }

    void OnCollisionExit(Collision other)
    {
        if (other.gameObject.CompareTag(GameConstants.TAG_PLAYER))
        {
           player.ChangeSpeed(false, customSlowCoeff);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(GameConstants.TAG_PLAYER))
        {
            player.ChangeSpeed(true, customSlowCoeff);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(GameConstants.TAG_PLAYER))
        {
            player.ChangeSpeed(false, customSlowCoeff);
        }
    }
}
