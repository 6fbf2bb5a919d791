/*
 * The game's sound player. Each named sound gets its own AudioSource on this object and is looked
 * up by the hash of its name. Sounds listed in the inspector are made ready by PreCacheSounds; any
 * other name is made ready the first time it is asked for, with its clip loaded from
 * Resources/Sounds/<name>.
 */
using UnityEngine;

public class SoundManager : BaseSoundManager
{
	public const string SOUNDS_PATH = "Sounds/";

	private static SoundManager instance;

	[SerializeField]
	private Sound[] sounds;

	public static SoundManager Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject gameObject = new GameObject("SoundManager");
				DontDestroyOnLoad(gameObject);
				instance = gameObject.AddComponent<SoundManager>();
			}
			return instance;
		}
	}

	protected override void Awake()
	{
		base.Awake();
		if (instance == null)
		{
			instance = this;
		}
	}

	// makes every sound listed in the inspector ready to play
	public void PreCacheSounds()
	{
		if (sounds == null)
		{
			return;
		}
		foreach (Sound sound in sounds)
		{
			Register(sound);
		}
	}

	public Sound GetSound(string name)
	{
		Sound sound;
		if (!soundsLookup.TryGetValue(name.GetHashCode(), out sound))
		{
			sound = new Sound();
			sound.name = name;
			sound.clips = new AudioClip[] { Resources.Load<AudioClip>(SOUNDS_PATH + name) };
			Register(sound);
		}
		return sound;
	}

	private void Register(Sound sound)
	{
		if (sound.source == null)
		{
			sound.source = gameObject.AddComponent<AudioSource>();
		}
		soundsLookup[sound.name.GetHashCode()] = sound;
	}
}
