/*
 * When at least two GameObjects share this name and oneInstanceInGame is on, it destroys its own
 * GameObject. Otherwise it marks itself to survive scene loads.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour
{
	[SerializeField]
	private bool	oneInstanceInGame = true;

	void Start()
	{
		GameObject[] objects = GameObject.FindObjectsOfType<GameObject>();

		int count = 0;

		foreach (var current in objects)
		{
			if (current.name == this.name)
			{
				count++;
			}

			if (count >= 2)
			{
				break;
			}
		}

		if (count < 2 || !oneInstanceInGame)
		{
			GameObject.DontDestroyOnLoad(this);
			return;
		}
		
		GameObject.Destroy(this.gameObject);
	}
}
