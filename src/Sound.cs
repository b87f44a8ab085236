/*
 * Owns one sound-effects AudioSource and one music AudioSource, and keeps their mute state in step
 * with on/off flags stored in PlayerPrefs, which default to on. Init must run first because it
 * creates both sources, and the play, stop and toggle methods all use them.
 */
using UnityEngine;

public class Sound : MonoBehaviour {
	public const string MUSIC_ENABLED = "music_enabled";
	public const string SOUND_ENABLED = "sound_enabled";

	[SerializeField] private AudioClip _button;
	[SerializeField] private AudioClip _NewSound;
	[SerializeField] private AudioClip _MusicMenu;
	[SerializeField] private AudioClip _MusicCombat;

	private AudioSource _music;
	private AudioSource _sound;

	public bool SoundIsOn {
		get { return PlayerPrefs.GetInt(SOUND_ENABLED, 1) > 0; }
		private set { PlayerPrefs.SetInt(SOUND_ENABLED, value ? 1 : 0); }
	}

	public bool MusicIsOn {
		get { return PlayerPrefs.GetInt(MUSIC_ENABLED, 1) > 0; }
		private set { PlayerPrefs.SetInt(MUSIC_ENABLED, value ? 1 : 0); }
	}

	/// <summary>
	/// Adds two new AudioSource components to this object, so each further call to Init adds two
	/// more.
	/// </summary>
	public void Init() {
		_sound = gameObject.AddComponent<AudioSource>();
		_music = gameObject.AddComponent<AudioSource>();

		// Music plays quietly at 0.2 volume and loops until it is stopped or its clip is replaced.
		_music.volume = 0.2f;
		_music.loop = true;

		UpdateSound();
		UpdateMusic();
	}

	public void UpdateSound() {
		_sound.mute = PlayerPrefs.GetInt(SOUND_ENABLED, 1) == 0;
	}

	public void UpdateMusic() {
		_music.mute = PlayerPrefs.GetInt(MUSIC_ENABLED, 1) == 0;
	}

	public void PlayMenuMusic() {
		_music.clip = _MusicMenu;
		_music.Play();
	}
	public void PlayCombatMusic() {
		_music.clip = _MusicCombat;
		_music.Play();
	}

	public void StopMusic() {
		_music.Stop();
	}

	public void StopSound() {
		_sound.Stop();
	}

	/// <summary>
	/// Unknown types only log and return, while a known type with no clip assigned logs an error
	/// instead of playing.
	/// </summary>
	public void PlaySound(TapSfxType tapSfxType) {
		AudioClip clip = null;
		switch (tapSfxType) {
			case TapSfxType.Button:
				clip = _button;
				break;
			case TapSfxType.NewSound:
				clip = _NewSound;
				break;

			default:
				Debug.Log("Unknown tap sfx: " + tapSfxType);
				return; //Let's do nothing for unknown types
		}

		if (clip != null) {
			PlaySfx(clip);
		} else {
			Debug.LogError("no clip for " + tapSfxType);
		}
	}

	private void PlaySfx(AudioClip clip) {
		_sound.PlayOneShot(clip);
	}

	/// <summary>
	/// Mutes or unmutes at once and saves the flag, so the choice survives restarts.
	/// </summary>
	public void EnableMusic() {
		_music.mute = false;
		MusicIsOn = true;
	}

	public void DisableMusic() {
		_music.mute = true;
		MusicIsOn = false;
	}

	public void EnableSound() {
		_sound.mute = false;
		SoundIsOn = true;
	}

	public void DisableSound() {
		_sound.mute = true;
		SoundIsOn = false;
	}
}
