/*
 * Drags the camera across the map with touch or mouse and clamps it inside a collider's bounds,
 * keeping its z fixed. Touch movement is converted from pixels to world units, so the map follows
 * the finger; mouse movement uses the fixed panScale. An ended touch resets the pan state and
 * skips the rest of the frame.
 */
using UnityEngine;

public class DCMapCameraPan : MonoBehaviour {
	
	[SerializeField]
	public float panScale = 0.05f;
	[SerializeField]
	public Collider boundingBox;
	[SerializeField]
	private float pixelRatio;

	private TutorialMapDisable enabler;
	private TutorialMapDisable disabler;

	const float INPUT_HOLD_TRESHOLD = 0.33f;
	
	void Start() {
		// setup tutorial map disables
		enabler = new TutorialMapDisable();
		enabler.enableMarkerTap = true;
		enabler.enableUIInteraction = true;
		
		disabler = new TutorialMapDisable();
		disabler.enableMarkerTap = false;
		disabler.enableUIInteraction = false;
	}
	
	void Update () {
		
		// An orthographic camera shows twice orthographicSize in world height, so this is world
		// units per pixel; size 5 on 1000 pixels gives 0.01.
		pixelRatio = (camera.orthographicSize * 2) / camera.pixelHeight;
		
		for (int i = 0; i < Input.touches.Length; i++) {
			
			Touch touch = Input.touches[i];
			
			// Returning here also skips the mouse-position update for this frame.
			if (touch.phase == TouchPhase.Ended) {
				previousTouchPos = Input.GetTouch(0).position;
				panActive = false;
				inputHoldOffset = 0;
				return;
			}
		}
		
		if (Input.touchCount == 1) {
			
			Touch touch = Input.GetTouch(0);
			// Panning only starts on the Began phase of a single touch.
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				previousTouchPos = touch.position;
				panActive = true;
			}
			
			if (panActive)
			{
			
				inputHoldOffset += Time.deltaTime;			
				if (inputHoldOffset >= INPUT_HOLD_TRESHOLD) {
					inputHoldOffset = 0;
				}
				
				Vector2 deltaValue = touch.position - previousTouchPos;
				deltaValue = deltaValue * pixelRatio;
				
				float oldZ = transform.position.z;
				
				// Subtracting the delta moves the camera opposite the finger, so the map appears
				// dragged; the point is clamped to the collider's axis-aligned bounds.
				Vector3 closestPoint = boundingBox.ClosestPointOnBounds(
						new Vector3(
					transform.position.x - (deltaValue.x),
					transform.position.y - (deltaValue.y),
					transform.position.z
				));
				
				closestPoint.z = oldZ;
					
				transform.position = closestPoint;
			
					
				
				previousTouchPos = touch.position;
			}
		}
		
		else if (Input.GetMouseButton(0) && Input.touchCount == 0) {
			
			// previousMousePos is refreshed every frame while a mouse is present, so this is
			// movement since the last frame.
			Vector3 mouseDelta = Input.mousePosition - previousMousePos;
			mouseDelta = mouseDelta * panScale;
			
			float oldZ = transform.position.z;
			
			Vector3 closestPoint = boundingBox.ClosestPointOnBounds(
				new Vector3(
					transform.position.x - (mouseDelta.x),
					transform.position.y - (mouseDelta.y),
					transform.position.z
				));
			
			closestPoint.z  = oldZ;
			
			transform.position = closestPoint;
		}
		
		if (Input.mousePresent) {
			previousMousePos = Input.mousePosition;
		}
	}
	
	Vector3 previousMousePos;
	Vector2 previousTouchPos;
	
	bool panActive = false;
	float inputHoldOffset = 0;
}
