using UnityEngine;

/// <summary>
/// A debug overlay kept once across scenes: in debug builds it shows the frame rate in a corner of
/// the screen.
/// </summary>
public class APLDebugDisplay : MonoBehaviour
{
	public static APLDebugDisplay Instance { get; private set; }

	private float smoothedDeltaTime;

	void Awake()
	{
		if (Instance != null && Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		smoothedDeltaTime += (Time.deltaTime - smoothedDeltaTime) * 0.1f;
	}

	void OnGUI()
	{
		if (!Debug.isDebugBuild || smoothedDeltaTime <= 0f)
		{
			return;
		}
		GUI.Label(new Rect(10, 10, 200, 20), "FPS: " + Mathf.RoundToInt(1f / smoothedDeltaTime));
	}

	void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}
}
