using UnityEngine;

// An input manager that reads touches on devices and emulates them with the mouse in the editor.
public class M3InputManager : MonoBehaviour {
	
	private Camera mainCamera;
	private static M3InputManager instance;
	private Vector2 lastTouchPosition;

	public bool IsInited {
		get {
			return mainCamera != null;
		}
	}

	public static M3InputManager GetInstance () {
		if (instance == null) {
			GameObject gameObject = new GameObject ("M3InputManager");
			instance = gameObject.AddComponent<M3InputManager> ();
		}
		return instance;
	}

	public void Init (Camera mainCamera) {
		this.mainCamera = mainCamera;
	}
	
	// Get the position of input in the game world
	public Vector2 GetInputPosition () {
		Vector2 screenInputPotiion = GetScreenInputPosition ();
		Ray ray = mainCamera.ScreenPointToRay (new Vector3(screenInputPotiion.x, screenInputPotiion.y, 0));
		Vector2 inputPosition = new Vector2 (ray.origin.x, ray.origin.y);
		return inputPosition;
	}

	// Get the position of input in the sceen
	public Vector2 GetScreenInputPosition () {
		Vector2 inputPosition = Vector2.zero;
		
		if (Application.isEditor) {
			inputPosition = Input.mousePosition;
		} else if (Input.touches.Length > 0) {
			inputPosition = Input.touches[0].position;
		} else {
			inputPosition = lastTouchPosition;
		}
		
		return inputPosition;
	}
	
	// Check to see if input initially touched the screen or initially mouse down
	public bool GetInputPressed () {
		if (Application.isEditor) {
			return Input.GetMouseButtonDown (0);
		}

		if (Input.touches.Length == 0) {
			return false;
		}
		
		lastTouchPosition = Input.touches[0].position;
		return Input.touches[0].phase == TouchPhase.Began;
	}
	
	// Check to see if input is released the screen or initially mouse up
	public bool GetInputReleased () {
		if (Application.isEditor) {
			return Input.GetMouseButtonUp (0);
		}

		if (Input.touches.Length == 0) {
			return false;
		}
		
		return Input.touches[0].phase == TouchPhase.Ended;
	}
	
	// Check to see if input is holding the screen or mouse down
	public bool GetInputHold () {
		if (Application.isEditor) {
			return Input.GetMouseButton (0);
		}

		if (Input.touches.Length == 0) {
			return false;
		}
		lastTouchPosition = Input.touches[0].position;
		return Input.touches[0].phase != TouchPhase.Ended;
	}
}
