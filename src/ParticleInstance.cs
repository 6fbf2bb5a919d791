/*
 * Wraps one pooled copy of a particle prefab and ties it either to a grid cell or to a moving
 * DCCube. Init creates the copy and switches its whole hierarchy off. SetPosition and PlayParticle
 * place it at a cell and start it, while Follow tracks a cube by subscribing to that cube's
 * OnCubeModifiedEvent. StopParticle undoes either mode and parents the copy back under
 * ParticleManager, and Dispose destroys it. ParticleData holds each type's prefab and pool size as
 * set in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class ParticleData
{
  [SerializeField]
  private ParticleType id;

  [SerializeField]
  private ParticleSystem prefab;

  [SerializeField]
  private int maxCount;

  public ParticleType ParticleId
  {
    get { return this.id; }
  }

  public ParticleSystem ParticlePrefab
  {
    get { return this.prefab; }
  }

  public int MaxCount
  {
    get { return this.maxCount; }
  }

  /// <summary>
  /// ParticleManager uses these numeric values as pool indices, so inserting a member in the middle
  /// moves every later type onto another pool entry.
  /// </summary>
  public enum ParticleType
  {
    Hold,
    Collect,
    VBomb_Still,
    HBomb_Still,
    XBomb_Still,
    AreaBomb_Still,
    ColorBomb_Still,
    VBomb_Blast,
    HBomb_Blast,
    XBomb_Blast,
    AreaBomb_Blast,
    ColorBomb_Blast,
    Collect_Cube1,
    Collect_Cube2,
    Collect_Cube3,
    Collect_Cube4,
    Collect_Cube5,
    Collect_Cube6,
    BombSpawn,
    Collect_Objective,
    BreakableTile,
    BreakableCage,
    GachaponTarget,
    TripleVBomb_Blast,
    TripleHBomb_Blast,
    Goal_Hint,
    Collect_Cube11,
    Collect_Cube12,
    Collect_Cube13,
    SlimeVFX,
    SuperAreaBomb_Blast,
  }
}

public class ParticleInstance
{
  private ParticleData.ParticleType id;
  private ParticleSystem instance;

  /// <summary>
  /// Grid cell the copy was last placed at; it is set to -1, -1 when a cell particle is stopped.
  /// </summary>
  private int targetX;
  private int targetY;
  /// <summary>
  /// The cube being tracked; a non-null value means the copy is in follow mode.
  /// </summary>
  private DCCube targetCube;

  public ParticleData.ParticleType ParticleId
  {
    get { return this.id; }
  }

  public ParticleSystem Instance
  {
    get { return this.instance; }
  }

  public int TargetX
  {
    get { return this.targetX; }
  }

  public int TargetY
  {
    get { return this.targetY; }
  }

  public void Init(ParticleData.ParticleType id, ParticleSystem prefab)
  {
    this.id = id;
    this.instance = Object.Instantiate(prefab) as ParticleSystem;
    // The copy starts hidden and stopped, so it shows nothing until it is borrowed and played.
    this.RecursiveParticleEnable(this.instance.transform, false);
  }

  public void SetPosition(int X, int Y, float yOffset)
  {
    this.targetX = X;
    this.targetY = Y;
    // Grid units map one to one to local units and z is kept: cell (3, 2) with yOffset 0.5 lands
    // at (3, 2.5, z).
    this.instance.transform.localPosition = new Vector3(X * 1.0f, Y + yOffset, this.instance.transform.localPosition.z);
  }

	// Is a particle targeting cube at (X, Y)
	public bool IsTargetInPosition( int X, int Y )
	{
		return this.targetX == X && this.targetY == Y;
	}

  public void Follow(DCCube cube)
  {
    // Clears any earlier cube subscription or cell placement before the copy is reused for this
    // cube.
    this.StopParticle();

    this.targetCube = cube;
    this.FollowCube(cube);
    // Each change to the cube moves the copy again; UnfollowCube removes this handler.
    cube.OnCubeModifiedEvent += this.FollowCube;

    this.PlayParticle();
  }

  public void UpdateFollowCube()
  {
    this.FollowCube(this.targetCube);
  }

  private void FollowCube(DCCube cube)
  {
    // A tracked cube wins over the argument; with neither, the copy stays where it is.
    Vector3 position = this.instance.transform.position;
    if (this.targetCube != null)
    {
      position = this.targetCube.transform.position;
    }
    else if (cube != null)
    {
      position = cube.transform.position;
    }

    this.instance.transform.position = position;
  }

  public bool IsFollowing(DCCube cube)
  {
    return this.targetCube != null && this.targetCube.Equals(cube);
  }

  public void UnfollowCube()
  {
    if (this.targetCube == null)
    {
      return;
    }

    // Unsubscribing stops the cube's event from moving this copy after it goes back to the pool.
    this.targetCube.OnCubeModifiedEvent -= this.FollowCube;
    this.targetCube = null;
    this.instance.Stop();
  }

  public bool IsFollowingACube()
  {
    return this.targetCube != null;
  }

  public void PauseParticle()
  {
    this.instance.Pause();
  }

  public void ResumeParticle()
  {
    this.instance.Play();
  }

  public void StopParticle()
  {
    // A follower is only unsubscribed and stopped, and it keeps its cell coordinates. A cell
    // particle is reset to -1, -1 so it no longer matches its old cell, and its hierarchy is
    // switched off.
    if (this.IsFollowingACube())
    {
      this.UnfollowCube();
    }
    else if (this.instance != null)
    {
      this.targetX = this.targetY = -1;
      this.RecursiveParticleEnable(this.instance.transform, false);
    }

    // Reparenting under the manager gathers stopped copies back from whatever parent PlayParticle
    // gave them.
    if (this.instance != null && ParticleManager.Instance != null)
    {
      this.instance.gameObject.transform.parent = ParticleManager.Instance.transform;
    }
  }
	
	public void PlayParticle()
	{
		this.RecursiveParticleEnable(this.instance.transform, true);
	}

  private void RecursiveParticleEnable(Transform root, bool isEnabled)
  {
    // Every recursion level toggles the copy's top object, not just root. The root's particle
    // system and legacy animation are then played or stopped before its children are visited.
    this.instance.gameObject.SetActive(isEnabled);

    // toggle the particle system of the parent object
    if (root.gameObject.particleSystem != null)
    {
      if (isEnabled)
      {
        root.particleSystem.enableEmission = true;
        root.gameObject.particleSystem.Play();
      }
      else
      {
        root.gameObject.particleSystem.Stop();
      }
    }

    // toggle all animations of the parent object
    if (root.gameObject.animation != null)
    {
      if (isEnabled)
      {
        root.gameObject.animation.Play();
      }
      else
      {
        root.gameObject.animation.Stop();
      }
    }

    // do the same recursively to all children of the parent object
    foreach (Transform child in root)
    {
      this.RecursiveParticleEnable(child, isEnabled);
    }
  }

  public void Dispose()
  {
    // Clearing the cube first makes StopParticle take the cell branch, which switches the
    // hierarchy off before the object is destroyed.
    this.targetCube = null;
    this.StopParticle();

    if (this.instance != null)
    {
      Object.Destroy(this.instance.gameObject);
    }
  }
}
