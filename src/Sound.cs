/*
 * Holds one named sound's clips and its AudioSource. It plays either a random clip or a chosen
 * clip and moves the volume in frame-time steps.
 */
using System;
using UnityEngine;

[Serializable]
public class Sound
{
	public string name;
	public AudioClip[] clips;
	public AudioSource source;
	
	public void Play()
	{
		// Range with int arguments excludes its maximum, so the index lies between 0 and
		// clips.Length - 1.
		int index = UnityEngine.Random.Range(0, clips.Length);
		Play(index);
	}

	public void Play(int index)
	{
		source.clip = clips[index];
		source.Play();
	}
	
	public void Pause()
	{
		source.Pause();
	}
	
	public void Stop()
	{
		source.Stop();
	}
	
	public bool IsPlaying
	{
		get
		{
			return source.isPlaying;  
		}
	}
	
	public void UpdateFadeIn(float fadeSpeed)
	{
		this.source.volume += Time.deltaTime * fadeSpeed;
		this.source.volume = Mathf.Clamp(this.source.volume, 0.0f, 1.0f);
	}
	
	public void UpdateFadeOut(float fadeSpeed)
	{
		this.source.volume -= Time.deltaTime * fadeSpeed;
		this.source.volume = Mathf.Clamp(this.source.volume, 0.0f, 1.0f);
	}

}
