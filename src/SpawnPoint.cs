/*
 * Marks a rectangular spawn area by two corner child objects and exposes them as minimum and
 * maximum local positions. Arrange, run from Awake, reorders the corner coordinates so that
 * MinPosition and MaxPosition really hold the lower and upper bounds. CreateDefault builds the
 * corner objects for a new area.
 */
using UnityEngine;

// control each spawn point for cube instantiation
public class SpawnPoint : MonoBehaviour {

	// points of the spawn area.
	public GameObject spawnCorner1;
	public GameObject spawnCorner2;

	#region MonoBehavior
	// Awake function from Unity's MonoBehavior
	void Awake () 
	{
		this.Arrange();
	}
	#endregion

	// Set points such that pt0 is the min of x,y and pt1 is the max of x,y
	public void Arrange()
	{
		// checking spawn point - point1(spawnCorner1) and point2(spawnCorner2) is both set.
		if (spawnCorner1 != null && spawnCorner2 != null)
		{
			// Example: corners at (10, 5) and (-2, 8) become (-2, 5) and (10, 8); z is set to 0 on
			// both.
			float minX = Mathf.Min (spawnCorner1.transform.localPosition.x, spawnCorner2.transform.localPosition.x);
			float minY = Mathf.Min (spawnCorner1.transform.localPosition.y, spawnCorner2.transform.localPosition.y);
			float maxX = Mathf.Max (spawnCorner1.transform.localPosition.x, spawnCorner2.transform.localPosition.x);
			float maxY = Mathf.Max (spawnCorner1.transform.localPosition.y, spawnCorner2.transform.localPosition.y);

			spawnCorner1.transform.localPosition = new Vector3 (minX, minY, 0f);
			spawnCorner2.transform.localPosition = new Vector3 (maxX, maxY, 0f);
		}
	}

	public Vector3 MinPosition
	{
		get
		{
			// Both getters read the corner objects directly, so they throw if the corners were
			// never set.
			return spawnCorner1.transform.localPosition;
		}
	}

	public Vector3 MaxPosition
	{
		get
		{
			return spawnCorner2.transform.localPosition;
		}
	}

	// default value for spawn area per scene.
	public void CreateDefault(float screenHeight)
	{
		// vertical offset taken from half the screen height.
		float offsetY = 0.5f * screenHeight;

		// first corner of the spawn area.
		spawnCorner1				= new GameObject();
		spawnCorner1.transform.parent			= this.transform;
		spawnCorner1.name						= "Point1";
		spawnCorner1.transform.localScale		= Vector3.one;
		// With screenHeight 800 the first corner sits at (-300, 450), 50 units above half the
		// height.
		spawnCorner1.transform.localPosition	= new Vector3( -300f, (offsetY + 50f), 0f );
		
		// second corner of the spawn area.
		spawnCorner2				= new GameObject();
		spawnCorner2.transform.parent			= this.transform;
		spawnCorner2.name						= "Point2";
		spawnCorner2.transform.localScale		= Vector3.one;
	}
}
