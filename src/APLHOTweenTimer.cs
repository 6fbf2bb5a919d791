using Holoville.HOTween;
using Holoville.HOTween.Core;

/// <summary>
/// A one-shot timer driven by HOTween: Start(seconds, callback) calls back once when the time has
/// passed (game time, so it follows Time.timeScale like every tween).
/// </summary>
public class APLHOTweenTimer
{
	// the tweened value: runs from 0 to the duration
	public float elapsed;

	public void Start(float seconds, TweenDelegate.TweenCallback onComplete)
	{
		elapsed = 0;
		HOTween.To(this, seconds, new TweenParms().Prop("elapsed", seconds).Ease(EaseType.Linear).OnComplete(onComplete));
	}
}
