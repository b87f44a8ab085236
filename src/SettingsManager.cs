/*
 * Keeps one persistent settings instance whose toggles live in PlayerPrefs. Awake reads the stored
 * values once. Each property setter then writes its key immediately, and the music and sound
 * setters also tell the Sound component to update.
 */
using UnityEngine;

public class SettingsManager : MonoBehaviour
{
	public static SettingsManager instance = null;

	[SerializeField] private Sound _sound;

	private bool _isMusic;
	private bool _isSound;
	private bool _isLowGraphic;
	private bool _isControlMirror;
	private bool _isEveryplay;

	/// <summary>
	/// The static accessor goes through instance, so it only works after Awake has assigned it.
	/// </summary>
	public static Sound Sound { get { return instance._sound; } }

	public bool isMusic
	{
		get { return _isMusic; }
		set
		{
			_isMusic = value;
			PlayerPrefs.SetInt("music_enabled", _isMusic ? 1 : 0);
			_sound.UpdateMusic();

            DebugPrint();
        }
    }

	public bool isSound
	{
		get { return _isSound; }
		set
		{
			_isSound = value;
			PlayerPrefs.SetInt("sound_enabled", _isSound ? 1 : 0);
			_sound.UpdateSound();
			
			DebugPrint();
		}

	}

	public bool isLowGraphic
	{
		get { return _isLowGraphic; }
		set
		{
			_isLowGraphic = value;
			PlayerPrefs.SetInt("isLowGraphic", _isLowGraphic ? 1 : 0);
			DebugPrint();
		}
    }
    
    public bool isControlMirror
	{
		get { return _isControlMirror; }
		set
		{
			_isControlMirror = value;
			PlayerPrefs.SetInt("isControlMirror", _isControlMirror ? 1 : 0);
			DebugPrint();
		}
    }
    
    public bool isEveryplay
	{
		get { return _isEveryplay; }
		set
		{
			_isEveryplay = value;
			PlayerPrefs.SetInt("isEveryplay", _isEveryplay ? 1 : 0);
			DebugPrint();
		}
	}

	private void Awake()
	{
		if(instance != null && instance != this){
			Destroy(gameObject);
			return;
		}
		
		instance = this;
		DontDestroyOnLoad(gameObject);

		// Init runs first, so the flag fields already hold stored values when _sound.Init is
		// called.
		Init();

		_sound.Init();
	}

	private void Init()
	{
		// Music and sound default to on and count as on only for a stored 1. The other flags
		// default to off and count as on for any positive value.
		_isMusic = PlayerPrefs.GetInt("music_enabled", 1) == 1;
		_isSound = PlayerPrefs.GetInt("sound_enabled", 1) == 1;
		_isLowGraphic = PlayerPrefs.GetInt("isLowGraphic", 0) > 0;
		_isControlMirror = PlayerPrefs.GetInt("isControlMirror", 0) > 0;
		_isEveryplay = PlayerPrefs.GetInt("isEveryplay", 0) > 0;

		DebugPrint();
	}

	private void DebugPrint()
	{
	}
}
