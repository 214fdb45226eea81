using UnityEngine;


/// <summary>
/// Plays sound effects on a given source.
/// </summary>
public static class AudioManager {

	public static AudioSource PlaySound(AudioClip clip, float volume, AudioSource source) {
		source.clip = clip;
		source.volume = volume;
		source.Play();
		return source;
	}
}
