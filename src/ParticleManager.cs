/*
 * Owns all pooled board effects as a single instance reached through Instance. Awake builds one
 * ParticlePool per ParticleData entry, 15 inactive copies of each animation prefab keyed by prefab
 * name, and trail-renderer queues keyed by cube type. PlayParticle borrows cell effects and
 * FollowCube borrows cube-tracking effects. Both stay in particlesPlaying until Update finds them
 * finished, or until a Stop or Unfollow method hands them back to their pool. Trail particles fly
 * along a curved HOTween path to the mana display and then update the last mana circle's fill.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class ParticleManager : MonoBehaviour
{
  [SerializeField] private List<Camera> particlesCameras;

  [SerializeField] private ParticleData[] particleData;

  [SerializeField] private Camera uGuiCamera;

  /// <summary>
  /// One pool per ParticleData entry, indexed by the ParticleType value cast to int.
  /// </summary>
  private ParticlePool[] particlePool;
  /// <summary>
  /// Every borrowed instance not yet returned; duplicate checks, pausing and cleanup all run over
  /// this list.
  /// </summary>
  private List<ParticleInstance> particlesPlaying;

  [SerializeField] private List<GameObject> gameObjectAnimationsPrefabs;
  /// <summary>
  /// Maps each prefab name to a ring of inactive copies, which GetGameObjectAnimationInstance
  /// recycles in turn.
  /// </summary>
  private Dictionary<string, Queue<GameObject>> gameObjectAnimationPool;

  [SerializeField] private List<TrailRenderer> cube1TrailRenderers;
  [SerializeField] private List<TrailRenderer> cube2TrailRenderers;
  [SerializeField] private List<TrailRenderer> cube3TrailRenderers;
  [SerializeField] private List<TrailRenderer> cube4TrailRenderers;
  [SerializeField] private List<TrailRenderer> cube5TrailRenderers;

  [SerializeField]
  private List<TrailRenderer> cubeKeyTrailRenderers;

  /// <summary>
  /// Maps each cube type to its round-robin trail queue; Awake fills keys 1 to 5 and 13.
  /// </summary>
  private Dictionary<int, TrailRendererQueue> trailRenderers;

  private static ParticleManager _instance = null;

  public static ParticleManager Instance
  {
    get { return _instance; }
  }

  public List<Camera> ParticlesCameras
  {
    get { return this.particlesCameras; }
  }

  private void Awake()
  {
    // A second manager destroys itself before building anything. Its OnDestroy reaches Dispose,
    // which returns early because it is not the registered instance.
    if (_instance != null)
    {
      GameObject.Destroy(this.gameObject);
      return;
    }

    _instance = this;

    // Pool i is built from particleData[i], so entry i must carry the ParticleType whose value is
    // i.
    this.particlePool = new ParticlePool[this.particleData.Length];
    for (int i = 0; i < this.particlePool.Length; i++)
    {
      ParticleData data = this.particleData[i];
      ParticlePool pool = new ParticlePool((uint)data.MaxCount, data);
      this.particlePool[i] = pool;
    }

    this.particlesPlaying = new List<ParticleInstance>();
    this.InitializeGameObjectAnimationsPool();
    this.trailRenderers = new Dictionary<int, TrailRendererQueue>();
    this.trailRenderers.Add(1, new TrailRendererQueue(this.cube1TrailRenderers));
    this.trailRenderers.Add(2, new TrailRendererQueue(this.cube2TrailRenderers));
    this.trailRenderers.Add(3, new TrailRendererQueue(this.cube3TrailRenderers));
    this.trailRenderers.Add(4, new TrailRendererQueue(this.cube4TrailRenderers));
    this.trailRenderers.Add(5, new TrailRendererQueue(this.cube5TrailRenderers));
	this.trailRenderers.Add(13, new TrailRendererQueue(this.cubeKeyTrailRenderers));
  }

  private void InitializeGameObjectAnimationsPool()
  {
    this.gameObjectAnimationPool = new Dictionary<string, Queue<GameObject>>();
    for (int i = 0; i < this.gameObjectAnimationsPrefabs.Count; i++)
    {
      // Each prefab gets 15 copies, so up to 15 of one animation can show at once before the
      // oldest copy is reused.
      for (int j = 0, estimatedScreenTiles = 15; j < estimatedScreenTiles; j++)
      {
        string name = this.gameObjectAnimationsPrefabs[i].name;
        GameObject go = GameObject.Instantiate(this.gameObjectAnimationsPrefabs[i]) as GameObject;
        go.SetActive(false);
        go.transform.parent = this.transform;

        if (this.gameObjectAnimationPool.ContainsKey(name))
        {
          this.gameObjectAnimationPool[name].Enqueue(go);
        }
        else
        {
          Queue<GameObject> goQueue = new Queue<GameObject>();
          goQueue.Enqueue(go);
          this.gameObjectAnimationPool.Add(name, goQueue);
        }
      }
    }
  }

  private void OnDestroy()
  {
    this.Dispose();
  }

  private void Update()
  {
    if (this.particlesPlaying.Count > 0)
    {
      // Finished means neither playing nor paused, so effects paused by PauseParticles are kept.
      foreach (ParticleInstance particle in this.particlesPlaying)
      {
        if (!particle.Instance.isPlaying && !particle.Instance.isPaused)
        {
          particle.StopParticle();
          this.particlePool[(int)particle.ParticleId].Return(particle);
        }
      }

      // Removal waits until after the loop because a List cannot change during foreach; the same
      // test picks out the instances just returned.
      this.particlesPlaying.RemoveAll(p => !p.Instance.isPlaying && !p.Instance.isPaused);
    }
  }
  
  /// <summary>
  /// Matches on both type and cell; PlayParticle uses this to refuse a second identical effect on
  /// one cell.
  /// </summary>
  public bool IsParticlePlaying(ParticleData.ParticleType type, int gridX, int gridY)
  {
    foreach (ParticleInstance instance in this.particlesPlaying)
    {
      if (instance.ParticleId == type && instance.IsTargetInPosition(gridX, gridY))
      {
        return true;
      }
    }

    return false;
  }

  public ParticleInstance PlayParticle(ParticleData.ParticleType type, int gridX, int gridY, float yOffset, Transform parentTransform = null)
  {
    // White is passed as the no-tint value to the full overload.
    return PlayParticle(type, gridX, gridY, yOffset, Color.white, parentTransform);
  }

	public ParticleInstance PlayParticle(ParticleData.ParticleType type, int gridX, int gridY, float yOffset, Texture2D texture)
	{
		return PlayParticle (type, gridX, gridY, yOffset, Color.white, null, texture);
	}
	
	public ParticleInstance PlayParticle(ParticleData.ParticleType type, int gridX, int gridY, float yOffset, Color color, Transform parentTransform = null, Texture2D texture = null)
  {
    // Defaulting to the manager's transform makes grid coordinates local to the manager.
    if (parentTransform == null)
    {
      parentTransform = this.transform;
    }

    // Returns null rather than stacking a duplicate; callers also get null when the pool is
    // exhausted or has no prefab.
    if (this.IsParticlePlaying(type, gridX, gridY))
    {
      return null;
    }

    ParticlePool pool = this.particlePool[(int)type];
    ParticleInstance instance = pool.Borrow();
    if (instance != null)
    {
      instance.Instance.transform.parent = parentTransform;
      instance.SetPosition(gridX, gridY, yOffset);
      instance.Instance.enableEmission = true;
      instance.Instance.gameObject.SetActive(true);
      this.particlesPlaying.Add(instance);

      // Only a non-white color overrides startColor; a white request leaves whatever color the
      // instance already has.
      if (color != Color.white)
      {
        instance.Instance.startColor = color;
      }

      if (texture != null)
      {
        instance.Instance.renderer.material.SetTexture("_MainTex", texture);
      }

      // Restarts every particle system and animation in the copy's hierarchy, not only the root.
      instance.PlayParticle();

      return instance;
    }


    return null;
  }

  private GameObject GetGameObjectAnimationInstance(string goAnimName)
  {
    // Dequeue followed by enqueue rotates the ring. With 15 copies, the 16th request gets the
    // first copy back even if it is still playing. The name must already be a key of the pool.
    GameObject instance = this.gameObjectAnimationPool[goAnimName].Dequeue();
    this.gameObjectAnimationPool[goAnimName].Enqueue(instance);
    return instance;
  }

  public void PlayGameObjectAnimation(string goAnimName, int gridX, int gridY, float yOffset)
  {
    if (!this.gameObjectAnimationPool.ContainsKey(goAnimName))
    {
      Debug.LogError("Tile at (" + gridX + "," + gridY + ") tried playing the animation '" + goAnimName + "'.");
    }

    GameObject goAnimInstance = GetGameObjectAnimationInstance(goAnimName);
    // The copy is hidden while it moves. Stopping and then playing its particle system restarts
    // emission even if an earlier call left it emitting.
    goAnimInstance.SetActive(false);
    goAnimInstance.transform.localPosition = new Vector3(gridX * 1f, gridY + yOffset, goAnimInstance.transform.localPosition.z);
    if (goAnimInstance.particleSystem != null)
    {
      goAnimInstance.particleSystem.Stop();
      goAnimInstance.particleSystem.Play();
    }

    goAnimInstance.SetActive(true);
  }

  public void StopParticleInstance(ParticleInstance pI)
  {
    // Stops the instance, drops it from the playing list and returns it to its pool in one step,
    // so Update does not see it again.
    pI.StopParticle();
    this.particlesPlaying.Remove(pI);
    this.particlePool[(int)pI.ParticleId].Return(pI);
  }

  public void StopParticleOfType(ParticleData.ParticleType type)
  {
    // Iterating over a copy lets the helper remove matching instances from particlesPlaying while
    // the loop runs.
    new List<ParticleInstance>(particlesPlaying).ForEach(p => StopParticleOfType(p, type));
  }
  
  private void StopParticleOfType(ParticleInstance instance, ParticleData.ParticleType type)
  {
    if (instance.ParticleId == type)
    {
      instance.StopParticle();
      this.particlesPlaying.Remove(instance);
      this.particlePool[(int)type].Return(instance);
    }
  }

  public void PauseParticles()
  {
    // Depth -1 draws the particle cameras beneath the UI camera while paused; ResumeParticles puts
    // them at the UI camera's depth plus one, on top.
    for (int i = 0; i < this.particlesCameras.Count; i++)
    {
      this.particlesCameras[i].depth = -1;
    }

    this.particlesPlaying.ForEach(p => p.PauseParticle());
  }

  public void ResumeParticles()
  {
    for (int i = 0; i < this.particlesCameras.Count; i++)
    {
      this.particlesCameras[i].depth = this.uGuiCamera.depth + 1;
    }

    this.particlesPlaying.ForEach(p => p.ResumeParticle());
  }

  public void StopAllParticles()
  {
    // All instances are stopped before any is returned, and then the list is emptied.
    this.particlesPlaying.ForEach(p => p.StopParticle());
    this.particlesPlaying.ForEach(p => this.particlePool[(int)p.ParticleId].Return(p));
    this.particlesPlaying.Clear();
  }

  private bool IsParticleTheSame(ParticleInstance instance, ParticleData.ParticleType type, int gridX, int gridY)
  {
    return instance.ParticleId == type && instance.IsTargetInPosition(gridX, gridY);
  }

  public void FollowCube(ParticleData.ParticleType type, DCCube cube)
  {
    ParticlePool pool = this.particlePool[(int)type];
    ParticleInstance instance = pool.Borrow();
    if (instance != null)
    {
      // Follow effects are parented to the manager and placed by the cube's world position rather
      // than by a grid cell.
      instance.Instance.transform.parent = this.transform;
      this.particlesPlaying.Add(instance);

      // Every type except ColorBomb_Still takes the cube's color on its root and on each direct
      // child, so each direct child must carry a ParticleSystem.
      if (type != ParticleData.ParticleType.ColorBomb_Still)
      {
        instance.Instance.startColor = cube.CubeColor;
        foreach (Transform child in instance.Instance.gameObject.transform)
        {
          child.gameObject.particleSystem.startColor = cube.CubeColor;
        }
      }

      instance.Follow(cube);
    }
  }

  public void UnfollowCube(DCCube cube)
  {
    // Only the first instance following the cube is released; if none is found, Remove(null) just
    // returns false.
    ParticleInstance unfollowed = null;
    foreach (ParticleInstance instance in this.particlesPlaying)
    {
      if (instance.IsFollowing(cube))
      {
        instance.StopParticle();
        this.particlePool[(int)instance.ParticleId].Return(instance);
        unfollowed = instance;
        break;
      }
    }

    this.particlesPlaying.Remove(unfollowed);
  }

  public void UpdateFollowCube()
  {
    // Moves every follower to its cube's current position and skips cell effects.
    particlesPlaying.ForEach(p => CheckUpdateFollow(p));
  }

  public void UnfollowAllCubes()
  {
    // Matches are collected first and removed afterwards, since particlesPlaying cannot change
    // inside the foreach.
    List<ParticleInstance> unfollowed = new List<ParticleInstance>();
    foreach (ParticleInstance instance in this.particlesPlaying)
    {
      if (instance.IsFollowingACube())
      {
        instance.StopParticle();
        this.particlePool[(int)instance.ParticleId].Return(instance);
        unfollowed.Add(instance);
      }
    }

    this.particlesPlaying.RemoveAll(p => unfollowed.Contains(p));
  }

  private void CheckUpdateFollow(ParticleInstance p)
  {
    if (p.IsFollowingACube())
    {
      p.UpdateFollowCube();
    }
  }

  public void Clear()
  {
    // Everything is returned first, so CleanPool then disposes every instance, available or
    // borrowed, and destroys its object.
    this.StopAllParticles();

    foreach (ParticlePool pool in this.particlePool)
    {
      pool.CleanPool();
    }
  }

  public void Dispose()
  {
    // Only the registered instance tears down the pools, so destroying a duplicate manager leaves
    // them intact.
    if (_instance != this)
    {
      return;
    }

    this.Clear();
    this.particlePool = null;
    _instance = null;
  }
  
  public void PlayGachaponChargeUpParticleFromTile(GameTile<Transform> pGameTile, DiggyCubesGameScene pDcGameScene, int pCubeType)
  {
    // Board rows grow downward, so the row is negated and shifted: tile (3, 2) with BoardYOffset 5
    // starts at (3, 3).
    int gridY = (int)pGameTile.Y;
    int gridX = (int)pGameTile.X;
    Vector3 startingWorldPosition = new Vector3(gridX,
                                                -gridY + pDcGameScene.BoardYOffset,
                                                this.transform.position.z);

    // The last mana circle's position goes through the UI camera to screen space and back out
    // through the first particle camera, giving a point in particle space; z is then flattened to
    // 0.
    Vector3 endWorldPosition = this.particlesCameras[0].ScreenToWorldPoint(this.uGuiCamera.WorldToScreenPoint(pDcGameScene.UGuiHUD.GetLastManaCircle().transform.position));
    endWorldPosition.z = 0;
    
    PlayTrailParticle(pCubeType, 
                      startingWorldPosition, 
                      endWorldPosition);
  }
  
  public void PlayTrailParticle(int cubeType, Vector3 pStartingWorldPosition, Vector3 pEndWorldPosition, float timeout = 1.0f, bool curveTranspose = true)
  {
    // Only cube types 1 to 5 and 13 have queues.
    if (!this.trailRenderers.ContainsKey(cubeType))
    {
      Debug.LogError(" The trail renderers for the cube type " + cubeType + " are non-existent.");
      return;
    }

    TrailRenderer trRenderer = this.trailRenderers[cubeType].GetTrailRenderer();

    Vector3[] path = new Vector3[3];
    // Chooses at random which side the curve bulges toward.
    int modifier = 1;
    if (Random.Range(0, 2) == 0)
    {
      modifier = -1;
    }

    path[0] = pStartingWorldPosition;
    // The middle point lies past the end by a quarter of the horizontal span, on the chosen side,
    // at half height. Start (0, 0) and end (4, 6) give (5, 3) with modifier 1, or (3, 3) with -1.
    path[1] = new Vector3(pEndWorldPosition.x + (pEndWorldPosition.x - path[0].x) * 0.25f * modifier, 
                          (path[0].y + pEndWorldPosition.y) / 2f, 
                          pEndWorldPosition.z);
    path[2] = pEndWorldPosition;
    
    PlugVector3Path pathPlug = new PlugVector3Path(path, PathType.Curved);
    try
    {
      // A reused renderer may still be mid-flight from an earlier call, so its tweens are killed
      // before a new one starts.
      List<Tweener> twThingys = HOTween.GetTweenersByTarget(trRenderer.transform, this.transform);
      for (int i = 0; i < twThingys.Count; i++)
      {
        twThingys[i].Kill();
      }
    }
    catch (System.Exception)
    {
      Debug.LogWarning("Error cleaning up tweeners.");
    }
    finally
    {
      // The finally block runs even if cleanup throws, so the trail always launches. The renderer
      // is moved to the start while switched off and then reactivated there.
      trRenderer.gameObject.SetActive(false);
      trRenderer.transform.position = pStartingWorldPosition;
      trRenderer.gameObject.SetActive(true);
      HOTween.To(trRenderer.transform, timeout, new TweenParms()
                                                .Prop("position", pathPlug)
                                                .Ease(EaseType.EaseInOutCubic)
                                                .OnComplete(
        delegate()
        {
          // if full mana does not spew out the mana circles.
          if (DiggyCubesGameScene.Instance.Mana >= PlayerProfile.GetInstance().GetMaxMana())
          {
            return;
          }

          // Otherwise the last mana circle is marked available and its fill is tweened over 0.5 s
          // to the counter's progress within its current ten: a counter of 27 gives 0.7, and 30
          // gives 0.
          DCManaDisplayManaCircle manaCircle = DiggyCubesGameScene.Instance.UGuiHUD.GetLastManaCircle();
          manaCircle.SetAsManaAvailable(true);
          UnityEngine.UI.Image img = manaCircle.ManaImage;

          // Killing earlier fill tweens keeps overlapping arrivals from fighting over fillAmount.
          HOTween.Kill(img);
          float f = DiggyCubesGameScene.Instance.ManaCollectionCounter;
          float mod10Mana = (f % 10.0f) / 10.0f;
          HOTween.To(img, 0.5f, new TweenParms().Prop("fillAmount", mod10Mana));
        })
      );
    }
  }
}

/// <summary>
/// Hands out a fixed list of trail renderers in rotation, without tracking whether one is still in
/// use.
/// </summary>
public class TrailRendererQueue
{
  private List<TrailRenderer> trailRendererList;
  private int currentIndex;

  public TrailRendererQueue(List<TrailRenderer> pTrailRendererList)
  {
    this.trailRendererList = pTrailRendererList;

    // Initially turn all these things off.
    for (int i = 0; i < this.trailRendererList.Count; i++)
    {
      this.trailRendererList[i].gameObject.SetActive(false);
    }
  }

  public TrailRenderer GetTrailRenderer()
  {
    if (this.currentIndex >= this.trailRendererList.Count)
    {
      Debug.LogError("Whoah. Index out of bounds, babe.");
    }

    // currentIndex starts at 0 and wraps after the last entry: with three renderers, calls return
    // entries 0, 1, 2, 0 and so on.
    TrailRenderer trRenderer = this.trailRendererList[this.currentIndex];
    currentIndex++;
    if (this.currentIndex >= this.trailRendererList.Count)
    {
      this.currentIndex = 0;
    }
    return trRenderer;
  }
}
