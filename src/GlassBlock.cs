/*
 * Explosive block with a glass clip, its own material as fade material, and no blast on
 * neighbours. Any colliding ball keeps 70% of its velocity.
 */
using UnityEngine;

public class GlassBlock : ExplosiveBlock
{
	void Start() {

		Initialize();
		audioSource.clip = ObjectsContainer.GlassBlockDestroyClip;
		fadeMaterial = blockRenderer.material;
	}

	void OnCollisionEnter(Collision other)
	{
		base.OnCollisionEnter(other);

		if (other.gameObject.CompareTag(GameConstants.TAG_BALL))
			other.gameObject.GetComponent<BallBehaviour>().ballRigidbody.velocity *= 0.7f;
	}

	protected override void CreateExplosionEffect()
	{
	}
}
