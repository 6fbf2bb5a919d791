/*
 * Holds a prefab, a float distance defaulting to 1 and an array of spawned copies, beside a
 * CatmullRomSpline component that Unity requires on the same object.
 */
using UnityEngine;

[RequireComponent(typeof(CatmullRomSpline))]
public class LinePopulator : MonoBehaviour {

	[HideInInspector][SerializeField]private CatmullRomSpline spline;
	
	[SerializeField] private GameObject prefabToPopulate;
	[SerializeField] private float distance = 1.0f;	
	
	[HideInInspector] public GameObject[] instancedPrefabs = new GameObject[0];
}
