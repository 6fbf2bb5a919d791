/// <summary>
/// Loads and saves user data by filename, and a load can build default data through IUserData.
/// </summary>
public interface ILocalStorage
{
	T LoadUserData<T>(string filename = "", bool generateDefault = true) where T : IUserData, new();
	string LoadData(string filename);
	bool SaveUserData(object dataObject, string filename = "");
}
