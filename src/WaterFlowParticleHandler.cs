/*
 * Slides a particle system once across a sprite, from one edge or corner to the opposite one, over
 * a set duration. ChangeDirection turns the flow direction into start and end points taken from
 * the sprite's bounds. Play resets progress and starts the particles, and Update moves the
 * particle system each frame until the duration ends. SetAnimation changes direction and duration
 * and recomputes the points at once.
 */
using UnityEngine;

public class WaterFlowParticleHandler : MonoBehaviour {
  
  public bool IsPlaying { get; private set; }

  [SerializeField]
  private ParticleSystem particle;

  [SerializeField]
  private float animDuration = 1.0f;
  /// <summary>
  /// Duration used by Update; it starts as animDuration and SetAnimation replaces it.
  /// </summary>
  private float duration;

  /// <summary>
  /// Seconds elapsed in the current pass, clamped to the range 0 to duration.
  /// </summary>
  private float anim;

  [SerializeField]
  private FLOW_DIRECTION initFlowDirection = FLOW_DIRECTION.BOTTOM_CORNERS;

  private FLOW_DIRECTION flowDirection;

  [SerializeField]
  private SpriteRenderer spriteRenderer;

  /// <summary>
  /// Start and end of the pass in the particle's local space, already divided by the sprite's
  /// scale.
  /// </summary>
  private Vector3 fromPoint;
  private Vector3 toPoint;

  [SerializeField]
  private bool playAtAwake = false;

  void Awake()
  {
    this.duration = this.animDuration;
    this.flowDirection = initFlowDirection;
    this.ChangeDirection();

    if (this.playAtAwake) {
      this.Play();
    }
  }

  public void SetAnimation(FLOW_DIRECTION flowDirection, float animDuration)
  {
    this.flowDirection = flowDirection;
    this.duration = animDuration;
    this.ChangeDirection();
  }

  void ChangeDirection()
  {
    // Each group puts fromPoint on the side opposite the flow and toPoint on the side the flow
    // heads to. The corner groups map to straight flows; for example, TOP_CORNERS moves downward
    // like D.
    if (this.flowDirection == FLOW_DIRECTION.DL_INNER || this.flowDirection == FLOW_DIRECTION.DL_OUTER)
    {
      this.fromPoint = new Vector3(this.spriteRenderer.bounds.extents.x, this.spriteRenderer.bounds.extents.y);
      this.toPoint = new Vector3(-this.spriteRenderer.bounds.extents.x, -this.spriteRenderer.bounds.extents.y);
    }
    else if (this.flowDirection == FLOW_DIRECTION.D || this.flowDirection == FLOW_DIRECTION.D_ENCLOSED || this.flowDirection == FLOW_DIRECTION.TOP_CORNERS)
    {
      this.fromPoint = new Vector3(0, this.spriteRenderer.bounds.extents.y);
      this.toPoint = new Vector3(0, -this.spriteRenderer.bounds.extents.y);
    }
    else if (this.flowDirection == FLOW_DIRECTION.DR_INNER || this.flowDirection == FLOW_DIRECTION.DR_OUTER)
    {
      this.fromPoint = new Vector3(-this.spriteRenderer.bounds.extents.x, this.spriteRenderer.bounds.extents.y);
      this.toPoint = new Vector3(this.spriteRenderer.bounds.extents.x, -this.spriteRenderer.bounds.extents.y);
    }
    else if (this.flowDirection == FLOW_DIRECTION.L || this.flowDirection == FLOW_DIRECTION.L_ENCLOSED || this.flowDirection == FLOW_DIRECTION.LEFT_CORNERS)
    {
      this.fromPoint = new Vector3(this.spriteRenderer.bounds.extents.x, 0);
      this.toPoint = new Vector3(-this.spriteRenderer.bounds.extents.x, 0);
    }
    else if (this.flowDirection == FLOW_DIRECTION.R || this.flowDirection == FLOW_DIRECTION.R_ENCLOSED || this.flowDirection == FLOW_DIRECTION.RIGHT_CORNERS)
    {
      this.fromPoint = new Vector3(-this.spriteRenderer.bounds.extents.x, 0);
      this.toPoint = new Vector3(this.spriteRenderer.bounds.extents.x, 0);
    }
    else if (this.flowDirection == FLOW_DIRECTION.UL_INNER || this.flowDirection == FLOW_DIRECTION.UL_OUTER)
    {
      this.fromPoint = new Vector3(this.spriteRenderer.bounds.extents.x, -this.spriteRenderer.bounds.extents.y);
      this.toPoint = new Vector3(-this.spriteRenderer.bounds.extents.x, this.spriteRenderer.bounds.extents.y);
    }
    else if (this.flowDirection == FLOW_DIRECTION.U || this.flowDirection == FLOW_DIRECTION.U_ENCLOSED || this.flowDirection == FLOW_DIRECTION.BOTTOM_CORNERS)
    {
      this.fromPoint = new Vector3(0, -this.spriteRenderer.bounds.extents.y);
      this.toPoint = new Vector3(0, this.spriteRenderer.bounds.extents.y);
    }
    else if (this.flowDirection == FLOW_DIRECTION.UR_INNER || this.flowDirection == FLOW_DIRECTION.UR_OUTER)
    {
      this.fromPoint = new Vector3(-this.spriteRenderer.bounds.extents.x, -this.spriteRenderer.bounds.extents.y);
      this.toPoint = new Vector3(this.spriteRenderer.bounds.extents.x, this.spriteRenderer.bounds.extents.y);
    }

    // Bounds extents are in world units, so dividing by the sprite's local scale brings them back
    // to unscaled units. Extents (1, 0.5) with scale (2, 2) and direction D give from (0, 0.25) to
    // (0, -0.25).
    this.fromPoint.x *= 1f / this.spriteRenderer.transform.localScale.x;
    this.fromPoint.y *= 1f / this.spriteRenderer.transform.localScale.y;
    this.toPoint.x *= 1f / this.spriteRenderer.transform.localScale.x;
    this.toPoint.y *= 1f / this.spriteRenderer.transform.localScale.y;
  }

  public void Play()
  {
    // Calls made while a pass is running are ignored; otherwise progress restarts at 0.
    if (this.IsPlaying)
    {
      return;
    }

    this.IsPlaying = true;
    this.anim = 0;
    this.particle.Play();
  }

  public void Stop()
  {
    if (!this.IsPlaying)
    {
      return;
    }

    this.IsPlaying = false;
    this.particle.Stop();
  }

  void Update()
  {
    if (!this.IsPlaying)
    {
      return;
    }

    // Progress is clamped and turned into a fraction: with duration 2, after 1 s the particle sits
    // halfway between the points.
    this.anim = Mathf.Clamp(this.anim + Time.deltaTime, 0, this.duration);
    this.particle.transform.localPosition = Vector3.Lerp(this.fromPoint, this.toPoint, this.anim / this.duration);

    // At the end IsPlaying turns false so a later Play can start a new pass; the particle system
    // itself is not stopped here.
    if (this.anim >= this.duration)
    {
      this.IsPlaying = false;
    }
  }
}
