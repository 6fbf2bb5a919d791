/*
 * On Awake, creates the debug display from its prefab unless one already exists.
 */
using UnityEngine;

public class SingletonManager : MonoBehaviour {

	[SerializeField] ParticleManager pMgrPrefab;
	[SerializeField] APLDebugDisplay debugDispPrefab;

	void Awake(){
		if(APLDebugDisplay.Instance == null) {
			GameObject.Instantiate(debugDispPrefab);
		}
	}
}
