/*
 * Writes two inspector sliders in the 0 to 1 range into the renderer's _EaseInTime and
 * _EaseOutTime shader values every frame, in the editor too. It uses a property block, so no
 * material copy is made.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Renderer))]
public class InOutAnimator : MonoBehaviour
{
    [Range(0.0f, 1.0f)]
    public float            easeInValue;
    [Range(0.0f, 1.0f)]
    public float            easeOutValue;

    private MaterialPropertyBlock materialPropertyBlock;
    private Renderer renderer;

    private int             easeInTimeId;
    private int             easeOutTimeId;
    private int             rampColorValueId;

    void OnEnable()
    {
        easeInTimeId        = Shader.PropertyToID("_EaseInTime");
        easeOutTimeId       = Shader.PropertyToID("_EaseOutTime");

        renderer = GetComponent<Renderer>();
        materialPropertyBlock = new MaterialPropertyBlock();
    }
    void Update()
    {
        // Clearing first keeps only these two values in the block each frame.
        materialPropertyBlock.Clear();
        materialPropertyBlock.SetFloat(easeInTimeId, easeInValue);
        materialPropertyBlock.SetFloat(easeOutTimeId, easeOutValue);
        renderer.SetPropertyBlock(materialPropertyBlock);
    }
}
