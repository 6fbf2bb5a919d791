/*
 * The game's sound calls: sound effects by name and the background music (BGM) of the map and the
 * level, played through SoundManager. Effects play only while PlayerProfile.SFXEnabled, music only
 * while PlayerProfile.MusicEnabled.
 */
using System.Collections;

public class DCSoundManager
{
	public const string MAP_BGM = "BGMAdventureMap";
	// the in-level music (LevelData's default bgm)
	public const string IN_GAME_BGM = "GAMEPLAY";
	public const string FAILED_BGM = "BGMFailed";
	// the cube tap sound; each play picks one of its clips at random
	public const string CUBE_TAP = "CubeTap";

	private static DCSoundManager instance;

	// the BGM that is playing (or paused under a momentary one), null when none
	private Sound currentBgm;

	public static DCSoundManager GetInstance()
	{
		if (instance == null)
		{
			instance = new DCSoundManager();
		}
		return instance;
	}

	// plays the named effect; loop keeps it repeating, and a volume outside (0, 1] plays at full
	// volume (most callers pass 0 for an ordinary effect)
	public void PlaySfx(string name, bool loop = false, float volume = 1f)
	{
		if (!PlayerProfile.GetInstance().SFXEnabled)
		{
			return;
		}

		Sound sound = SoundManager.Instance.GetSound(name);
		sound.source.loop = loop;
		sound.source.volume = (volume <= 0f || volume > 1f) ? 1f : volume;
		sound.Play();
	}

	public void PlayRandomCubeTap()
	{
		PlaySfx(CUBE_TAP);
	}

	public void PlayAdventureMapBgm()
	{
		PlayBgm(MAP_BGM);
	}

	public void PlayInGameBGM()
	{
		PlayBgm(IN_GAME_BGM);
	}

	public void StopOceanCubesBGM()
	{
		if (currentBgm != null)
		{
			currentBgm.Stop();
			currentBgm = null;
		}
	}

	public void BGMFailed()
	{
		PlayMomentaryBgmOverCurrentBgm(FAILED_BGM);
	}

	// pauses the current BGM, plays the named music once, then plays the BGM again
	public void PlayMomentaryBgmOverCurrentBgm(string name)
	{
		if (!PlayerProfile.GetInstance().MusicEnabled)
		{
			return;
		}

		Sound bgm = currentBgm;
		if (bgm != null)
		{
			bgm.Pause();
		}

		Sound momentary = SoundManager.Instance.GetSound(name);
		momentary.source.loop = false;
		momentary.source.volume = 1f;
		momentary.Play();
		SoundManager.Instance.StartCoroutine(ResumeBgmAfter(momentary, bgm));
	}

	private IEnumerator ResumeBgmAfter(Sound momentary, Sound bgm)
	{
		while (momentary.IsPlaying)
		{
			yield return null;
		}
		if (bgm != null && bgm == currentBgm)
		{
			bgm.source.Play();
		}
	}

	private void PlayBgm(string name)
	{
		if (!PlayerProfile.GetInstance().MusicEnabled)
		{
			return;
		}

		Sound bgm = SoundManager.Instance.GetSound(name);
		if (bgm == currentBgm && bgm.IsPlaying)
		{
			return;
		}

		StopOceanCubesBGM();
		bgm.source.loop = true;
		bgm.source.volume = 1f;
		bgm.Play();
		currentBgm = bgm;
	}
}
