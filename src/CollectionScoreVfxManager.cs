using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A pool of CollectionScoreVfx objects that are handed out in turn.
/// 
/// A new instance is added to the pool when the next pooled one is still in use.
/// </summary>
public class CollectionScoreVfxManager : MonoBehaviour {
    private const int MAX_VFX_COUNT = 10;
    
    [SerializeField] 
    private GameObject vfxPrefab;

    private Queue vfxPool;

    private void Awake() {
        vfxPool = new Queue();

        for (int i = 0; i < MAX_VFX_COUNT; i++) {
            CreateInstanceOfPrefab();
        }
    }

    /// <summary>
    /// Creates a CollectionScoreVfx instance and adds it to the pool.
    /// </summary>
    private void CreateInstanceOfPrefab() {
        GameObject vfxObj = Instantiate(vfxPrefab) as GameObject;
        CollectionScoreVfx vfxScript = vfxObj.GetComponent<CollectionScoreVfx>();
        vfxPool.Enqueue(vfxScript);
        vfxScript.transform.parent = transform;
        vfxScript.transform.localScale = new Vector3(0.015f, 0.015f, 1);
        vfxScript.transform.localPosition = Vector3.zero;

        MapHud.SetLayerRecursively(vfxScript.gameObject, gameObject.layer);

        vfxScript.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the next CollectionScoreVfx object of the pool.
    /// 
    /// It is the job of the caller to configure it before using it.
    /// </summary>
    /// <returns>
    /// One of the recyclable pooled CollectionScoreVfx objects.
    /// </returns>
    public CollectionScoreVfx GetScoreVfx() {
        CollectionScoreVfx scoreVfx = vfxPool.Dequeue() as CollectionScoreVfx;
        vfxPool.Enqueue(scoreVfx);

        if (scoreVfx.gameObject.activeSelf) {
            GameObject vfxObj = Instantiate(vfxPrefab) as GameObject;
            CollectionScoreVfx scriptObj = vfxObj.GetComponent<CollectionScoreVfx>();

            vfxPool.Enqueue(scriptObj);
            scriptObj.transform.parent = transform;
            scriptObj.transform.localScale = new Vector3(0.015f, 0.015f, 1);
            scriptObj.transform.localPosition = Vector3.zero;
            MapHud.SetLayerRecursively(scriptObj.gameObject, gameObject.layer);
            scriptObj.gameObject.SetActive(false);
            
            return scriptObj;
        }

        return scoreVfx;
    }

    private void OnDestroy() {
        while (vfxPool.Count > 0) {
            CollectionScoreVfx vfxObj = vfxPool.Dequeue() as CollectionScoreVfx;
            Destroy(vfxObj.gameObject);
        }
        vfxPool.Clear();
        vfxPool = null;
        vfxPrefab = null;
    }
}
