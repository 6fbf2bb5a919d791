/// <summary>
/// A module that is set up with local storage, the backend handler, and optionally a previous local
/// storage.
/// </summary>
public interface IModule
{
	void Init(ILocalStorage localStorage, IBackendHandler backendHandler, ILocalStorage previousLocalStorage = null);
}
