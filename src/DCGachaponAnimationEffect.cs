using UnityEngine;

/// <summary>
/// One effect (projectile) of a PUB's animation, on each prefab under
/// Prefabs/Gachapon/GachaponEffects. The animation scripts show it while it flies to a target
/// (ActivateEffect), hide it when it lands (DeactivateEffect) and play its particles: a trail at the
/// target while it flies, a burst where it lands. The effect's root object stays active, so the
/// landing particles still play after the projectile is hidden.
/// </summary>
public class DCGachaponAnimationEffect : MonoBehaviour
{
    // the projectile's visible part
    [SerializeField] private GameObject effectView;

    // played where the projectile lands
    [SerializeField] private ParticleSystem collisionParticles;

    // played at the target while the projectile flies there
    [SerializeField] private ParticleSystem targetParticles;

    public void ActivateEffect()
    {
        if (effectView != null)
        {
            effectView.SetActive(true);
        }
    }

    public void DeactivateEffect()
    {
        if (effectView != null)
        {
            effectView.SetActive(false);
        }
    }

    public void PlayCollisionParticles()
    {
        if (collisionParticles != null)
        {
            collisionParticles.Play();
        }
    }

    public void PlayTargetParticles(Vector3 targetPosition)
    {
        if (targetParticles != null)
        {
            targetParticles.transform.position = targetPosition;
            targetParticles.Play();
        }
    }

    public void StopTargetParticles()
    {
        if (targetParticles != null)
        {
            targetParticles.Stop();
        }
    }
}
