/*
 * Specialises the base ObjectPool for one ParticleType. Borrow reuses an available instance, or
 * creates one from the type's prefab while the total stays below the maximum. Return puts
 * instances back in the available list, and CleanPool disposes every instance the pool holds.
 */
using UnityEngine;
using IxraRex.Pool;

public class ParticlePool : ObjectPool<ParticleInstance>
{
  private ParticleData data;

  public ParticlePool(uint max, ParticleData data) : base(max)
  {
    this.data = data;
  }

  public override ParticleInstance Borrow()
  {
    if (this.data.ParticlePrefab == null)
    {
      Debug.LogError("Cannot borrow particle instance of type " + this.data.ParticleId + " because there is no prefab assigned to it.");
      return null;
    }

    ParticleInstance instance = null;

    // Available instances are taken from the front. A new one is made only while the available and
    // in-use counts together are below MaxCount; otherwise null is returned.
    if (this.poolItems.Count > 0)
    {
      instance = this.poolItems[0];
      this.poolItems.RemoveAt(0);
    }
    else if (this.AvailableCount + this.InUseCount < this.MaxCount)
    {
      instance = new ParticleInstance();
      instance.Init(this.data.ParticleId, this.data.ParticlePrefab);
    }
    else
    {
	  if (!DiggyCubesGameScene.DISABLE_LOGS)
	  {
		Debug.Log("All ParticleSystem instances are currently in use. Creating a new instance will exceed the maximum pool count.");
	  }
    }

    if (instance != null)
    {
      // The instance is stopped before it is handed out, so the caller decides when it plays.
      instance.Instance.Stop();
      this.borrowedItems.Add(instance);
    }

    return instance;
  }

  public override void Return(ParticleInstance p)
  {
    p.Instance.Stop();

    // The Contains checks mean that returning the same instance twice still leaves it listed only
    // once.
    if (this.borrowedItems.Contains(p))
    {
      this.borrowedItems.Remove(p);
    }

    if (!this.poolItems.Contains(p))
    {
      this.poolItems.Add(p);
    }
  }

  public override void CleanPool()
  {
    this.poolItems.ForEach(instance => CleanItem(instance));
    this.borrowedItems.ForEach(instance => CleanItem(instance));
    this.poolItems.Clear();
    this.borrowedItems.Clear();
  }

  private void CleanItem(ParticleInstance instance)
  {
    instance.Dispose();
  }
}
