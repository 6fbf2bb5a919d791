/*
 * Spins this object from a one-finger drag while the game manager shows the map; the drag sets
 * per-axis speeds that keep turning it every frame and decay afterward.
 */
using UnityEngine;

public class CameraRotation : MonoBehaviour {
	[SerializeField] GameObject gameManager;
	float velocityX;
	float velocityY;

	// Update is called once per frame
	void Update () {
		if (gameManager.GetComponent<GameManager>().menuState == GameManager.Menus.map && Input.touches.Length >= 1) {
			if (Input.GetTouch(0).phase == TouchPhase.Began) {
				velocityX = 0;
				velocityY = 0;
			}
			
			if (Input.GetTouch(0).phase == TouchPhase.Moved) {
				// Sideways drag turns about Y, vertical drag about X; a 30-pixel sideways move
				// gives 3 degrees per frame.
				velocityY = Input.GetTouch(0).deltaPosition.x * 0.1f;
				velocityX = Input.GetTouch(0).deltaPosition.y * 0.1f;
			}
			
		}
		
		if (velocityY > 0) {
			velocityY -= 0.02f;
		} else if (velocityY < 0) {
			velocityY += 0.02f;
		}
		
		if (velocityX > 0) {
			velocityX -= 0.02f;
		} else if (velocityX < 0) {
			velocityX += 0.02f;
		}
		
		// Snapping below 0.1 stops the 0.02 steps from flipping sign around zero.
		if (velocityY < 0.1f && velocityY > -0.1f) {
			velocityY = 0;
		}
		
		if (velocityX < 0.1f && velocityX > -0.1f) {
			velocityX = 0;
		}
		
		transform.Rotate(velocityX, velocityY, 0);
	}
}
