/*
 * A lazily created singleton that turns the main orthographic camera's view into world-space edge
 * coordinates, then pins transforms to screen edges, corners or the centre and scales them against
 * a baseline screen width. The edges are measured from the camera's centre. SetPosition re-reads
 * the screen size and camera before every placement, so changes made between calls are picked up.
 * The constructor computes the edges at once, so Camera.main must exist when GetInstance is first
 * called.
 */
using UnityEngine;

public class ScreenPosition
{
    #region CONSTANT VARIABLE
    private const float _CONST_PIXEL_TO_UNIT = 100.0f;
    private const float _CONST_BASELINE_DEVICE_WIDTH = 800.0f;
    #endregion

    #region CLASS VARIABLE
    private float OthographicSize = 0;
    private float ScreenAspectRatio = 0;
    /// <summary>
    /// Edges are in world units relative to the camera centre: top and bottom are plus and minus
    /// the orthographic size, which is half the view height.
    /// </summary>
    private float top;
    private float bottom;
    private float left;
    private float right;
    private float center;
    private static ScreenPosition instance;
    #endregion

    public enum Constraint
    {
        TOP = 0,
        BOTTOM,
        LEFT,
        RIGHT,
        TOPLEFT,
        TOPRIGHT,
        BOTTOMLEFT,
        BOTTOMRIGHT,
        CENTER
    }

    #region INSTANCE MANAGEMENT
    private ScreenPosition()
    {
        SetupAttribute();
    }
    public static ScreenPosition GetInstance()
    {
        if(instance == null)
            instance = new ScreenPosition();
        return instance;
    }
    #endregion
    private void SetupAttribute()
    {
        ScreenAspectRatio = (float)Screen.width / (float)Screen.height;
        OthographicSize = Camera.main.orthographicSize;
        top = OthographicSize;
        bottom = -OthographicSize;
        // Half the view width is aspect times orthographic size; for example 1280x720 with size 5
        // gives an aspect of about 1.78, so left is about -8.89 and right about 8.89.
        left = -ScreenAspectRatio * OthographicSize;
        right = ScreenAspectRatio * OthographicSize;
    }
    /// <summary>
    /// SetPosition the specified obj and constraint.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="constraint">Constraint.</param>
    public Vector3 SetPosition(Transform obj, Constraint constraint)
    {
        return SetPosition(obj, constraint, Vector3.zero);
    }
    /// <summary>
    /// SetPosition the specified obj, constraint, offsetX and offsetY.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="constraint">Constraint.</param>
    /// <param name="offsetX">Offset x.</param>
    /// <param name="offsetY">Offset y.</param>
    public Vector3 SetPosition(Transform obj, Constraint constraint, float offsetX, float offsetY)
    {
        return SetPosition(obj, constraint, new Vector3(offsetX, offsetY, 0.0f));
    }
    /// <summary>
    /// SetPosition the specified obj, constraint and offset.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="constraint">Constraint.</param>
    /// <param name="offset">Offset.</param>
    public Vector3 SetPosition(Transform obj, Constraint constraint, Vector3 offset)
    {
        SetupAttribute();

        Vector3 position = Vector3.zero;
        
        // The object's own depth is kept; only x and y are placed.
        position.z = obj.position.z;
        
        switch(constraint)
        {
            case Constraint.TOP:
                position.x = 0.0f;
                position.y = top;
                break;
            case Constraint.BOTTOM:
                position.x = 0.0f;
                position.y = bottom;
                break;
            case Constraint.LEFT:
                position.x = left;
                position.y = 0.0f;
                break;
            case Constraint.RIGHT:
                position.x = right;
                position.y = 0.0f;
                break;
            case Constraint.TOPLEFT:
                position.x = left;
                position.y = top;
                break;
            case Constraint.TOPRIGHT:
                position.x = right;
                position.y = top;
                break;
            case Constraint.BOTTOMLEFT:
                position.x = left;
                position.y = bottom;
                break;
            case Constraint.BOTTOMRIGHT:
                position.x = right;
                position.y = bottom;
                break;
            case Constraint.CENTER:
                position.x = 0.0f;
                position.y = 0.0f;
                break;
            // Only a value outside the enum reaches this case, and it leaves the object at the
            // camera centre.
            default:
                break;
        }

        position += offset;
        // The offset is added in world units first, then the point is shifted by the camera's x
        // and y so placement follows a camera that has moved away from the origin.
        position += new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0.0f);
        
        obj.position = position;

        return position;
        
    }
    /// <summary>
    /// GetStretchRatio the specified obj and otho.
    /// </summary>
    /// <param name="obj">Object.</param>
    /// <param name="otho">Otho.</param>
    public float GetStretchRatio(Transform obj, float otho)
    {
        // Scales by how much wider the screen is than 800 pixels, times the given orthographic
        // size over the half-height in units at 100 pixels per unit; 1600x960 with size 2.4 gives
        // 2 * (2.4 / 4.8) = 1, while size 4.8 gives 2.
        return Screen.width / _CONST_BASELINE_DEVICE_WIDTH * (otho / (Screen.height/2.0f / _CONST_PIXEL_TO_UNIT));
    }
    /// <summary>
    /// StretchImage the specified obj.
    /// </summary>
    /// <param name="obj">Object.</param>
    public float StretchImage(Transform obj)
    {
        // Sets the x and y scale to that ratio and forces z to 1.
        float ratio = GetStretchRatio(obj, Camera.main.orthographicSize);
        obj.localScale = new Vector3(ratio, ratio, 1.0f );
        return ratio;
    }
}
