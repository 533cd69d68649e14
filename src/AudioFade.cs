/*
 * Coroutine helpers, run through StartCoroutine, that lower an AudioSource's volume to zero and
 * stop it, or start it and raise the volume from a quarter.
 */
using UnityEngine;
using System.Collections;

public static class AudioFade {

	public static IEnumerator FadeOut (AudioSource audioSource, float FadeTime) {
		float startVolume = audioSource.volume;
 
		while (audioSource.volume > 0) {
			audioSource.volume -= startVolume * Time.deltaTime / FadeTime;
 
			yield return null;
		}
 
		audioSource.Stop ();
		audioSource.volume = startVolume;
	}

    public static IEnumerator FadeIn(AudioSource audioSource, float FadeTime)
    {
        audioSource.volume = 0.25f;
        float startVolume = audioSource.volume;
        audioSource.Play();

        while (audioSource.volume<1)
        {
            // Rising 0.25 per FadeTime, reaching 1 takes three FadeTimes.
            audioSource.volume += startVolume * Time.deltaTime / FadeTime;

            yield return null;
        }
    }
}
