using UnityEngine;
using System.Collections.Generic;

public class UIDataManager
{
	// Dictionary to store all of the UIData containers
	private Dictionary<string, List<UIData>> uiDataList = new Dictionary<string, List<UIData>>();
	// Dictionary to track the data values in case new UIData objects are created later on
	private Dictionary<string, string> uiDataDataList = new Dictionary<string, string>();

	private UIDataManager() {}

	private static UIDataManager _instance = null;

	public static UIDataManager Instance
	{
		get {
			if(_instance == null)
				_instance = new UIDataManager();
			return _instance;
		}
	}

	private void Add(UIData uiData)
	{
		if(!uiDataList.ContainsKey(uiData.GetDataName()))
		{
			uiDataList.Add(uiData.GetDataName() , new List<UIData>());
		}

		if(!uiDataDataList.ContainsKey(uiData.GetDataName()))
		{
			uiDataDataList.Add(uiData.GetDataName() , string.Empty);
		}

		if(!uiDataList[uiData.GetDataName()].Contains(uiData))
			uiDataList[uiData.GetDataName()].Add(uiData);
	}

	private void Remove(UIData uiData)
	{
		if(!uiDataList.ContainsKey(uiData.GetDataName()))
			return;
		
		uiDataList[uiData.GetDataName()].Remove(uiData);
	}

	private string GetData(string dataName)
	{
		if(!uiDataDataList.ContainsKey(dataName))
			return string.Empty;
		
		return uiDataDataList[dataName];
	}
	public void ChangeValue(string dataName, string value)
	{
		if(!uiDataDataList.ContainsKey(dataName))
		{
			uiDataDataList.Add(dataName , value);
		}
		uiDataDataList[dataName] = value;

		if(uiDataList.ContainsKey(dataName))
		{
			List<UIData> uiData = uiDataList[dataName];
			// Go through all of the stored UIData objects
			for(int i = 0; i < uiData.Count; i++)
			{
				// Update the value that the UIData object represents
				uiData[i].ChangeValue(value);
			}
		}
	}


	// The following methods will return the UIData object (singular or plural)
	// so that the retrieved contents can be manually manipulated if need be

	public T GetClass<T>(string dataName) where T : class
	{
		if(!uiDataList.ContainsKey(dataName) || uiDataList[dataName].Count == 0)
		{
			return null;
		}
		return uiDataList[dataName][0] as T;
	}
	public T[] GetClasses<T>(string dataName) where T : class
	{
		if( !uiDataList.ContainsKey(dataName) || uiDataList[dataName].Count == 0)
			return null;
		
		return System.Array.ConvertAll<UIData, T>(uiDataList[dataName].ToArray(), item => item as T);
	}

	/// Base class for type-specific UIData classes to extend.
	/// This is needed so that the UIDataManager can keep track of the type-specific classes
	public abstract class UIData : MonoBehaviour
	{
		[SerializeField]
		private string dataName;

		public abstract void ChangeValue(string value);

		protected virtual void Awake()
		{
			UIDataManager.Instance.Add(this);
			ChangeValue(UIDataManager.Instance.GetData(dataName));
		}
		protected virtual void OnEnable()
		{
			if(UIDataManager.Instance != null)
				ChangeValue(UIDataManager.Instance.GetData(dataName));
		}
		protected virtual void OnDestroy()
		{
			if(UIDataManager.Instance != null)
				UIDataManager.Instance.Remove(this);
		}

		public string GetDataName()
		{
			return dataName;
		}
	}

}
