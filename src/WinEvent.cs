/*
 * Plays the win effect one run at a time and starts all child particle systems. Then it either
 * waits silently for 8.5 seconds or fades the music in and out, and clears isPlaying at the end.
 * Calls made while playing, or with no active tower, are ignored.
 */
using System.Collections;
using UnityEngine;

public class WinEvent : MonoBehaviour
{
	AudioSource audioSource;
	bool isPlaying;
	float volume;

	void Start()
	{
		audioSource = GetComponent<AudioSource>();
		volume = audioSource.volume;
	}

	internal void Play()
	{
		if (isPlaying || GameFlowController.activeTower == null)
			return;

		isPlaying = true;

		foreach (ParticleSystem particles in GetComponentsInChildren<ParticleSystem>())
			particles.Play();

		StartCoroutine(GameFlowController.SoundMuted ? WaitForEnd() : PlayWinAudio());
	}

	IEnumerator WaitForEnd()
	{
		yield return new WaitForSeconds(8.5f);
		isPlaying = false;
	}

	IEnumerator PlayWinAudio()
	{
		yield return new WaitForSeconds(1f);
		audioSource.volume = 0f;
		audioSource.Play();

		int stepsCount = 40;
		// Forty steps of a tenth of a second bring the volume back to its start value in about 4
		// seconds.
		float step = volume / stepsCount;

		for (int i = 0; i < stepsCount; i++)
		{
			audioSource.volume += step;
			yield return new WaitForSeconds(0.1f);
		}

		yield return new WaitForSeconds(2f);

		for (int i = 0; i < stepsCount; i++)
		{
			audioSource.volume -= step;
			yield return new WaitForSeconds(0.1f);
		}

		audioSource.Stop();
		isPlaying = false;
	}
}
