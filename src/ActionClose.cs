/*
 * What closes a tutorial step and moves the tutorial on. Tutorial scripts name these values in
 * their "actionClose" field.
 */
public enum ActionClose
{
	NONE,
	TAP,
	ANY_INPUT,
	TIMEOUT,
	TAP_OR_TIMEOUT,
	MATCH,
	LIVE_TILE_MATCH,
	KEEP,
	USE_GACHA,
	BUTTON_CLICK,
	ON_WINDOW_CLOSED,
	ON_INPUTSTATE_ENTER,
}
