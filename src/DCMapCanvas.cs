/*
 * Exposes the status layer through a static instance that is set in Awake and cleared again when
 * the object is destroyed.
 */
using UnityEngine;

public class DCMapCanvas : MonoBehaviour
{
	[SerializeField] private DCStatusLayer statusLayer;
	
	private static DCMapCanvas INSTANCE;
	
	public DCStatusLayer StatusLayer
	{
		get
		{
			return statusLayer;
		}
	}
	
	public static DCMapCanvas GetInstance ()
	{
		return INSTANCE;
	}
	
	void Awake ()
	{
		INSTANCE = this;
	}
	
	void OnDestroy ()
	{
		INSTANCE = null;
	}
}
