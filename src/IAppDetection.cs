/// <summary>
/// Answers whether another app, given by its bundle identifier, is installed.
/// </summary>
public interface IAppDetection
{
	bool IsInstalled(string bundleIdentifier);
}
