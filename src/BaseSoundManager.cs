/*
 * Plays, pauses, stops and fades sounds looked up by an integer hash in soundsLookup. Awake
 * creates that table empty, so subclasses must fill it, and an unknown hash throws. Fades run as
 * coroutines that step the volume once per frame until it reaches its bound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BaseSoundManager : MonoBehaviour 
{

	protected Dictionary<int, Sound> soundsLookup;

	protected virtual void Awake()
	{
		soundsLookup = new Dictionary<int, Sound>();
	}

	public virtual void Play(int nameHash)
	{
		soundsLookup[nameHash].Play();

	}
	
	public virtual void Pause(int nameHash)
	{
		soundsLookup[nameHash].Pause();
		
	}
	
	public virtual void Stop(int nameHash)
	{
		soundsLookup[nameHash].Stop();

	}

	public virtual void FadeIn(int nameHash, float fadeSpeed)
	{
		soundsLookup[nameHash].Play();
		StartCoroutine(fadeInRoutine(nameHash, fadeSpeed));
	}

	public virtual void FadeOut(int nameHash, float fadeSpeed)
	{
		StartCoroutine(fadeOutRoutine(nameHash, fadeSpeed));
		
	}

	IEnumerator fadeInRoutine(int nameHash, float fadeSpeed)
	{
		Sound sound = soundsLookup[nameHash];

		// Volume starts at zero, so at fadeSpeed 2 the fade-in takes about half a second.
		sound.source.volume = 0;

		sound.Play();

		while(sound.source.volume < 1)
		{
			sound.UpdateFadeIn(fadeSpeed);
			yield return 0;
		}
		// The clamp in UpdateFadeIn already bounds the volume, and this line sets the exact end
		// value.
		sound.source.volume = 1;
	}

	IEnumerator fadeOutRoutine(int nameHash, float fadeSpeed)
	{
		Sound sound = soundsLookup[nameHash];
		
		while(sound.source.volume > 0)
		{
			sound.UpdateFadeOut(fadeSpeed);
			yield return 0;
		}
		sound.source.volume = 0;
		sound.Stop();
	}

}
