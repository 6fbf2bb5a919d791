/// <summary>
/// Loads the gachapon animation's effect prefabs and plays the animation.
/// </summary>
public interface IDCGachaponAnimation
{
	void InitializeAnimationFxPrefabs();
	void PlayAnimation();
}
