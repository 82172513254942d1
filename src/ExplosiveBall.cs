/*
 * A ball that explodes once after its first collision while active. After a short delay it hides
 * its mesh, plays particles and sound, and pushes nearby block-tagged rigidbodies outward. It
 * destroys itself once the sound clip's length has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class ExplosiveBall : BallBehaviour
{
    public float explosionForce;
    public float explosionRadius;

    bool hasExploded;

    void OnCollisionEnter(Collision collision)
    {
        // hasExploded keeps later collisions from starting another explosion, while the base
        // collision handling still runs every time.
        if (IsActive && !hasExploded)
        {
            hasExploded = true;
            StartCoroutine(Explode());
        }

        base.OnCollisionEnter(collision);
    }

    IEnumerator Explode()
    {
        yield return new WaitForSeconds(GameConstants.TIME_EXPLOSIVE_BALL_DELAY);

        GetComponent<MeshRenderer>().enabled = false;
        GetComponent<ParticleSystem>().Play();

        if (!GameFlowController.SoundMuted)
            GetComponent<AudioSource>().Play();

        var neighbours = new List<Collider>(Physics.OverlapSphere(transform.position, explosionRadius));
        // Removes its own collider so the ball itself is not considered by the explosion.
        neighbours.Remove(GetComponent<Collider>());

        foreach (Collider collider in neighbours)
        {
            if (collider.CompareTag(GameConstants.TAG_BLOCK))
            {
                Rigidbody rigidbody = collider.GetComponent<Rigidbody>();
                if (rigidbody != null)
                    rigidbody.AddExplosionForce(explosionForce, transform.position, explosionRadius);
            }
        }

        // Waits the full clip length even when sound is muted.
        Destroy(gameObject, GetComponent<AudioSource>().clip.length);
    }
}
