/// <summary>
/// How a View enters and leaves the screen. PerformEntrance ends in View.OnShowCompleted and
/// PerformExit in View.OnHideCompleted (HOViewAnimation is the tween-driven one).
/// </summary>
public interface IViewAnimation {

	void PerformEntrance();

	void PerformExit();
}
