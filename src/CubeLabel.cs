/*
 * Shows this NGUI label only while the main camera has a clear line of sight to the cube, and pins
 * it over the cube's screen position.
 */
using UnityEngine;

public class CubeLabel : MonoBehaviour {
	
	[SerializeField]
	private GameObject cube;
	[SerializeField]
	private GameObject cam;
	
	private void Update ()
	{
		RaycastHit init;

		// A ray that hits nothing leaves the label as it was.
		if(Physics.Raycast(Camera.main.transform.position, cube.transform.position - Camera.main.transform.position, out init, 500))
		{
			if (init.collider.name == cube.name)
			{
				GetComponent<UILabel>().enabled=true;
				Vector2 screenPos = Camera.main.WorldToScreenPoint(cube.transform.position);
				transform.position = cam.camera.ScreenToWorldPoint(screenPos);
			}
			else
			{
				GetComponent<UILabel>().enabled=false;
			}
		}
	}
}
