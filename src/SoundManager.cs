using UnityEngine;

/// <summary>
/// The scene's sound player: PlaySFX plays the numbered clip of sfxClips, music is the background
/// music.
/// </summary>
public class SoundManager : MonoBehaviour {
	public static float VOLUME_2 = 0.5f;
	public static float VOLUME_MUSIC_PLAY = 0.6f;

	public AudioSource music;
	public AudioSource sfx;
	public AudioClip[] sfxClips;

	private static SoundManager mInstance;

	void Awake () {
		mInstance = this;
	}

	public static SoundManager getInstance() {
		return mInstance;
	}

	public void PlaySFX(int index) {
		PlaySFX (index, 1f);
	}

	public void PlaySFX(int index, float volume) {
		sfx.PlayOneShot (sfxClips [index], volume);
	}
}
