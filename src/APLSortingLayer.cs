using UnityEngine;

public class APLSortingLayer : MonoBehaviour {

	[SerializeField]
	private int sortingLayer;

	public int SortingLayer { get { return sortingLayer; } }

	void Start() {
		SortLayer();
	}

    /// <summary>
    /// Sets the new sorting layer for this particle system and updates its renderer
    /// </summary>
    /// <param name="newLayer">id based on SortingLayer list id</param>
	public void SetSortingLayer(int newLayer) {
		sortingLayer = newLayer;
		SortLayer();
	}

	[ContextMenu("Sort Particle")]
	public void SortLayer() {

		var particle = gameObject.GetComponent<ParticleSystem>();

        if (particle != null) {
            particle.renderer.sortingLayerName = "SortingLayer";
            particle.renderer.sortingOrder = sortingLayer;
        } else {
            gameObject.renderer.sortingLayerName = "SortingLayer";
            gameObject.renderer.sortingOrder = sortingLayer;
        }
	}
}
