/// <summary>
/// User data that can fill itself with default values.
/// </summary>
public interface IUserData
{
	void GenerateDefaultData();
}
