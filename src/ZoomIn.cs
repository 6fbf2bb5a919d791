/*
 * Turns the camera pivot toward the selected cube until the main camera's forward ray hits it, and
 * lets a click on any cube change the selection in GameManager. It pops the info popup when the
 * selection changes and shows it only while the cube is in line of sight.
 */
using UnityEngine;
using Holoville.HOTween;

public class ZoomIn : MonoBehaviour {

	public bool zoomIn;
	private bool infoPopupVisible;
	private GameObject[] cubeList;
	private int newInt;
	private int oldInt;

	public GameObject cameraPivot;
	public GameObject infoPopup;

	void Start () {
		zoomIn = true;
		oldInt = 0;
		newInt = 0;
		cubeList = GetComponent<GameManager>().cubeList;
	}

	void Update () {
		
		// i is read before the click check, so a new selection steers the turn and triggers
		// AnimatePopUp only from the next frame.
		int i = GetComponent<GameManager>().cubeNumber;
		newInt = i;
		
		RaycastHit init;
		init = new RaycastHit ();

		if (Physics.Raycast(Camera.main.transform.position,Camera.main.transform.forward,out init,500)) {
			if(init.collider.name == GetComponent<GameManager>().cubeList[i].name) {
				zoomIn = false;
			}
		}

		if (Input.GetMouseButtonDown (0)) {
			
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			
			if (Physics.Raycast (ray, out init)) {

				// If several cubes share a name, the last match wins.
				for(int buttonCount=0; buttonCount <= GetComponent<GameManager>().cubeList.Length-1; buttonCount++)
				{

					if(init.collider.name == GetComponent<GameManager>().cubeList[buttonCount].name) {

						GetComponent<GameManager>().cubeNumber = buttonCount;
						zoomIn=true;		
					}
					
				}
				
			}
			
			
		}

		if(zoomIn==true)
		{
			// With t = deltaTime*2 each frame covers a share of the remaining angle, about 3% at
			// 60 fps, so the turn slows as it nears the cube.
			cameraPivot.transform.rotation = Quaternion.Slerp(cameraPivot.transform.rotation,Quaternion.LookRotation(GetComponent<GameManager>().cubeList[i].transform.position-cameraPivot.transform.position), Time.deltaTime*2);
		}

		if(oldInt!=newInt)
			AnimatePopUp();

		oldInt = newInt;


		if(Physics.Raycast(Camera.main.transform.position, cubeList[GetComponent<GameManager>().cubeNumber].transform.position - Camera.main.transform.position, out init, 500))
		{

			if(init.collider.name==cubeList[GetComponent<GameManager>().cubeNumber].name)
			{

				infoPopup.SetActive(true);

			}
			else
			{

				infoPopup.SetActive(false);

			}


		}
	}

	void AnimatePopUp() {
		infoPopup.transform.localScale = Vector3.zero;
		HOTween.To(infoPopup.transform,0.5f,new TweenParms().Prop("localScale",Vector3.one).Ease(EaseType.EaseOutBack).Delay(0.1f));
	}
}
