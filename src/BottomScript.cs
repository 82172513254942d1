/*
 * When an object leaves the bottom trigger, the player is reset, blocks are left alone and
 * anything else is destroyed.
 */
using UnityEngine;

public class BottomScript : MonoBehaviour
{
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(GameConstants.TAG_PLAYER))
        {
            other.GetComponent<PlayerController>().ResetPlayer();
        }
        else if (!other.gameObject.CompareTag(GameConstants.TAG_BLOCK))
        {
            Destroy(other.gameObject);
        }
    }
}
