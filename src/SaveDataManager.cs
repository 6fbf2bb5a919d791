/// <summary>
/// The device's display settings that the board reads: animatedBorders (on unless turned off)
/// lets cubes animate their behaviour bubbles.
/// </summary>
public class SaveDataManager
{
	public class Settings
	{
		public bool animatedBorders = true;
	}

	public class SaveData
	{
		public Settings settings = new Settings();
	}

	private static SaveDataManager instance;

	public SaveData data = new SaveData();

	public static SaveDataManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new SaveDataManager();
			}
			return instance;
		}
	}
}
