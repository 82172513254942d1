/*
 * Block that explodes when an active ball hits it, unless ignoreBallCollision is set; other
 * collisions go to the default floor handling. It explodes only once and pushes nearby rigidbodies
 * with explosionForce. Nearby explosive blocks get half that force and explode after a constant
 * delay, so blasts chain. Destruction hides the mesh and collider, plays particles and sound, and
 * destroys the object after the clip's length.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ExplosiveBlock : DefaultBlock
{
	public bool ignoreBallCollision;
	public float explosionForce, explosionRadius;

	protected bool hasExploded;

	void Start() {

		Initialize();
		audioSource.clip = ObjectsContainer.ExplosiveBlockDestroyClip;
		fadeMaterial = ObjectsContainer.ExplosiveFadeMaterial;
	}

	protected void OnCollisionEnter(Collision other)
	{
		if (other.gameObject.CompareTag(GameConstants.TAG_BALL))
		{
			if (!ignoreBallCollision && 
				other.gameObject.GetComponent<BallBehaviour>().IsActive)
			{						
				hitWithBall = true;
				Explode();
			}
		}
		else
			base.OnCollisionEnter(other);
	}

	internal void Explode()
	{
		// A direct hit explodes at once; chain reactions go through ExplodeWithDelay instead.
		StartCoroutine(ExplodeAction(0f));
	}

	void ExplodeWithDelay()
	{
		StartCoroutine(ExplodeAction(GameConstants.TIME_EXPLOSIVE_BLOCK_DELAY));
	}

	IEnumerator ExplodeAction(float delay)
	{
		if (!hasExploded)
		{
			// Set before the wait so a second trigger during the delay does nothing.
			hasExploded = true;
			yield return new WaitForSeconds(delay);
			CreateExplosionEffect();
			DestroyBlock();
		}
	}

	protected virtual void CreateExplosionEffect()
	{
		var blocks = new List<Collider>(Physics.OverlapSphere(transform.position, explosionRadius));
		// The block's own collider is removed so it neither pushes nor re-triggers itself.
		blocks.Remove(GetComponent<Collider>());

		foreach (var block in blocks)
		{
			var explosiveBlock = block.GetComponent<ExplosiveBlock>();

			if (explosiveBlock != null)
			{
				Rigidbody rigidbody = block.GetComponent<Rigidbody>();

				if (rigidbody != null)
					rigidbody.AddExplosionForce(explosionForce / 2f, transform.position, explosionRadius);

				explosiveBlock.ExplodeWithDelay();
			}
			else
			{
				Rigidbody rigidbody = block.GetComponent<Rigidbody>();
				
				if (rigidbody != null)
					rigidbody.AddExplosionForce(explosionForce, transform.position, explosionRadius);
			}
		}
	}

	protected override void PlayDestroyAnimation()
	{
		GetComponent<MeshRenderer>().enabled = GetComponent<Collider>().enabled = false;
		GetComponent<ParticleSystem>().Play();

		if (!GameFlowController.SoundMuted)
		{
			audioSource.pitch = Random.Range(0.9f, 1.1f);
			// Volume varies by up to 0.1 either way around its current value.
			audioSource.volume = Random.Range(audioSource.volume - 0.1f, audioSource.volume + 0.1f);
			audioSource.Play();
		}

		Destroy(gameObject, audioSource.clip.length);
	}
}
