using UnityEngine;

public class MapZoom : MonoBehaviour {

	[SerializeField] private GameObject mapCam;
	[SerializeField] private GameObject scrollView;
	private float camScale;
	[SerializeField] private float scaleSpeed;
	private float dist;
	private float distDelta; 
	private bool zoom;
	
	void Update () 
	{
		//Zoom while in the map
		if(GetComponent<MapManager>().menuState == MapManager.Menus.map)
		{
			if(Input.touches.Length == 0 && zoom) //Reset scaling
			{
				zoom = false;
				scrollView.GetComponent<UIDragCamera>().enabled = true; //Re-enable scrollview
			}
			if(Input.touches.Length == 2) //Check if 2 fingers are on the screen
			{
				//Get the finger movement distance
				scrollView.GetComponent<UIDragCamera>().enabled = false; //Disable scrollview
				zoom = true;
				if(Input.GetTouch(1).phase == TouchPhase.Began)
				{
					dist = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
				}
				distDelta = dist - Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
				dist = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);

				//Set camera size, clamped to the min/max magnification
				if(Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					if(Input.GetTouch(1).phase == TouchPhase.Moved)
					{
						camScale = Mathf.Clamp((distDelta*scaleSpeed) + mapCam.camera.orthographicSize, 0.7f, 1.3f);
						mapCam.camera.orthographicSize = camScale;
						mapCam.GetComponent<UIDraggableCamera>().scale = new Vector2(camScale, camScale);
					}
				}
			}
		}
	}
}
