using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs: sound and music volume (0..1; music is on while
/// its volume is above 0), graphics quality level, hit effects and vibration.
/// </summary>
public static class Options
{
	const string KeySound = "Options/SoundVolume";
	const string KeyBgm = "Options/BgmVolume";
	const string KeyQuality = "Options/Quality";
	const string KeyHitEffect = "Options/HitEffect";
	const string KeyVibration = "Options/Vibration";

	public static float soundVolume { get { return PlayerPrefs.GetFloat(KeySound, 1f); } }

	public static float bgmVolume { get { return PlayerPrefs.GetFloat(KeyBgm, 1f); } }

	public static bool bgm { get { return bgmVolume > 0f; } }

	public static int quality
	{
		get { return PlayerPrefs.GetInt(KeyQuality, QualitySettings.names.Length - 1); }
		set { PlayerPrefs.SetInt(KeyQuality, value); }
	}

	public static bool hitEffect
	{
		get { return PlayerPrefs.GetInt(KeyHitEffect, 1) != 0; }
		set { PlayerPrefs.SetInt(KeyHitEffect, value ? 1 : 0); }
	}

	public static bool vibration
	{
		get { return PlayerPrefs.GetInt(KeyVibration, 1) != 0; }
		set { PlayerPrefs.SetInt(KeyVibration, value ? 1 : 0); }
	}

	/// <summary>Stores the sound (or, with isBgm, the music) volume and applies it to what plays.</summary>
	public static void SetVolume(float volume, bool isBgm = false)
	{
		PlayerPrefs.SetFloat(isBgm ? KeyBgm : KeySound, Mathf.Clamp01(volume));
		if (AudioController.DoesInstanceExist())
		{
			AudioController.SetGlobalVolume(soundVolume);
			AudioObject music = AudioController.GetCurrentMusic();
			if (music != null)
				music.volume = bgmVolume;
		}
	}

	/// <summary>Writes the settings out now.</summary>
	public static void Apply()
	{
		PlayerPrefs.Save();
	}
}
