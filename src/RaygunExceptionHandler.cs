/*
 * Starts crash reporting when the component starts, but only outside the editor or when
 * WorkInEditor is set.
 */
using UnityEngine;
using Mindscape.Raygun4Unity;

public class RaygunExceptionHandler : MonoBehaviour {
	public bool WorkInEditor;
	public string ApplicationVersion = string.Empty;
	public string RaygunApplicatoinKey;

	private RaygunExceptionHandlerObject RaygunObject;

	void Start() {
		if (!Application.isEditor || WorkInEditor){
			RaygunObject = new RaygunExceptionHandlerObject();
			RaygunObject.Init (RaygunApplicatoinKey);
			RaygunObject.SetApplicationVersion (ApplicationVersion);
		}
	}


}
