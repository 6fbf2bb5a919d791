/// <summary>
/// Names of uGUI screens for the uGUIScreenManager calls that take an id instead of a string;
/// each value's name is the screen's name (its prefab under UI/Screens).
/// </summary>
public enum UGUIScreenId {
	MapHUD,
	GetGold
}
