/*
 * Block that scores and removes itself when it hits the floor or enters the bottom trigger. It
 * awards its points only if an active ball touched it first, and otherwise one point. DestroyBlock
 * runs once, guarded by isDestroyed. It then either fades the block with the score sound or
 * freezes it and fades it over the destroy clip's length before the object is destroyed.
 * Subclasses call Initialize from their own Start to fetch the AudioSource and Renderer.
 */
using UnityEngine;

public class DefaultBlock : MonoBehaviour
{
	public int points;

	protected Renderer blockRenderer;
	protected Material fadeMaterial;
	protected AudioSource audioSource;
	protected bool hitWithBall;

	private AudioClip destroyClip;
	private Color blockColor;
	private bool isDestroyed;

	protected void Initialize()
	{		
		audioSource = GetComponent<AudioSource>();
		blockRenderer = GetComponent<Renderer>();
	}

	void Start() {

		Initialize();
		destroyClip = ObjectsContainer.DefaultBlockDestroyClip;
		fadeMaterial = ObjectsContainer.BlockFadeMaterial;
		SetRandomColor();
		audioSource.pitch = 2.5f;
		audioSource.volume = 0.3f;
	}

	void SetRandomColor()
	{
		// Random.Range with int bounds excludes the upper bound, so every index in blockColors can
		// be picked.
		blockColor = GameConstants.blockColors[Random.Range(0, GameConstants.blockColors.Length)];
		blockRenderer.material.color = blockColor;
	}

	protected void OnCollisionEnter(Collision other)
	{
		if (other.gameObject.CompareTag(GameConstants.TAG_FLOOR))
			DestroyBlock();

		else if (other.gameObject.CompareTag(GameConstants.TAG_BALL) && other.gameObject.GetComponent<BallBehaviour>().IsActive)
		{
			// Only marks the hit; scoring waits until the block reaches the floor or the bottom
			// trigger.
			hitWithBall = true;

			if (!GameFlowController.SoundMuted)
				audioSource.Play();
		}
	}

	protected void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag(GameConstants.TAG_BOTTOM))
			DestroyBlock(true);
	}

	protected void DestroyBlock(bool dissapear = false)
	{
		if (!isDestroyed)
		{
			isDestroyed = true;
			IncreaseScore();

			if (dissapear)
				PlayDissapearAnimation(ObjectsContainer.IncreaseScoreClip, 0.2f);

			else
				PlayDestroyAnimation();
		}
	}

	void PlayDissapearAnimation(AudioClip clip, float volume, float delay = 2f)
	{
		if (!GameFlowController.SoundMuted)
		{
			audioSource.pitch = 1;
			audioSource.PlayOneShot(clip, volume);
		}

		FadeAndDestroy(delay);
	}

	protected virtual void PlayDestroyAnimation()
	{
		// Freezing the body keeps the block in place while the destroy clip plays and it fades.
		GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		PlayDissapearAnimation(destroyClip, 1, destroyClip.length);
	}

	void FadeAndDestroy(float delay = 2f)
	{
		SetFadeMaterial();
		StartCoroutine(SetTransparentColor());
		Destroy(gameObject, delay);
	}

	protected void SetFadeMaterial()
	{
		blockRenderer.material = fadeMaterial;

		// blockColor stays Color.clear when SetRandomColor never ran, as in subclasses, so the
		// fade material keeps its own color.
		if (blockColor != Color.clear)
			blockRenderer.material.color = blockColor;
	}

	System.Collections.IEnumerator SetTransparentColor()
	{
		// Alpha drops by 0.01 per physics step, so an opaque block needs 100 fixed updates to
		// vanish, unless the delayed Destroy removes it first.
		while (blockRenderer.material.color.a > 0)
		{
			Color tmp = blockRenderer.material.color;
			tmp.a -= 0.01f;
			blockRenderer.material.color = tmp;

			yield return new WaitForFixedUpdate();
		}
	}

	void IncreaseScore()
	{
		ObjectsContainer.ScoreCounter.IncreaseScore(hitWithBall ? points : 1, transform.localScale);
		// Detaches the block so it no longer moves with its parent or gets destroyed along with
		// it.
		transform.SetParent(null);
	}
}
