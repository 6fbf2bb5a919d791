using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// The target frame at the tip of a PUB's drag arrow (on the arrow of uGachaponView). While the
/// player drags a PUB over the board, the four corners of the frame snap to the four corner tiles of
/// the area the PUB would hit; the frame hides when nothing valid is under the pointer.
/// </summary>
public class DCTargetArrowAnimation : MonoBehaviour
{
    const float SNAP_TIME = 0.1f;

    // the frame shown over the targeted area
    [SerializeField] private GameObject target;

    // the frame's corners, named after the tile they frame: x min/max, then y min/max
    [SerializeField] private Transform cornerMinMin;
    [SerializeField] private Transform cornerMaxMin;
    [SerializeField] private Transform cornerMinMax;
    [SerializeField] private Transform cornerMaxMax;

    public void ActivateTarget()
    {
        if (target != null)
        {
            target.SetActive(true);
        }
    }

    public void DeactivateTarget()
    {
        if (target != null)
        {
            target.SetActive(false);
        }
    }

    /// <summary>
    /// Moves the frame's corners onto the four corner tiles, given as positions on the board (main
    /// camera world), seen through the HUD camera.
    /// </summary>
    public void SnapToPlace(Vector3 minMin, Vector3 maxMin, Vector3 minMax, Vector3 maxMax)
    {
        SnapCorner(cornerMinMin, minMin);
        SnapCorner(cornerMaxMin, maxMin);
        SnapCorner(cornerMinMax, minMax);
        SnapCorner(cornerMaxMax, maxMax);
    }

    void SnapCorner(Transform corner, Vector3 boardWorldPosition)
    {
        if (corner == null)
        {
            return;
        }

        DiggyCubesGameScene gameScene = DiggyCubesGameScene.Instance;
        Vector3 screenPosition = gameScene.MainCamera.WorldToScreenPoint(boardWorldPosition);
        screenPosition.z = 0f;
        Vector3 hudPosition = gameScene.UGuiHUD.UGuiCamera.ScreenToWorldPoint(screenPosition);
        hudPosition.z = corner.position.z;

        HOTween.Kill(corner);
        HOTween.To(corner, SNAP_TIME, new TweenParms().Prop("position", hudPosition).Ease(EaseType.EaseOutBack));
    }
}
