/*
 * A single objective counter on the in-game board: it shows an icon, a remaining-count label and a
 * particle effect, and keeps its own visible flag in step with its GameObject's active state.
 * Callers set targetValue first and then feed progress in through UpdateCount.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents an item on the ingame board.
/// </summary>
public class IngameBoardItem : MonoBehaviour
{
    [SerializeField]
    private UI2DSprite spriteIcon2D;
    [SerializeField]
    private UILabel objectiveCount;
    [SerializeField]
    private ParticleSystem parrrticles = null;

    private bool isActive = false;

    // The actual goal
    public int targetValue = 0;

    public bool IsActive {
        get {
            return isActive;
        }
    }

    /// <summary>
    /// Use this for initialization
    /// </summary>
    void Start ()
    {
    }

    void OnDestroy()
    {
        spriteIcon2D = null;
        objectiveCount = null;

        parrrticles.Stop();
        parrrticles = null;
    }

    public void Hide()
    {
        this.gameObject.SetActive(false);
        isActive = false;
    }

    public void Show()
    {
        this.gameObject.SetActive(true);
        isActive = true;
    }


    public void ChangeSpriteIcon2D(Sprite newSprite)
    {
        spriteIcon2D.sprite2D = newSprite;
    }

    public void UpdateCount(int tracked)
    {
        // Shows what is still needed rather than what was collected: with targetValue 10, tracked
        // 3 gives 7, and tracked 12 gives -2, which the clamp turns into 0.
        int diff = targetValue - tracked;
        diff = Mathf.Clamp(diff, 0, targetValue);
        objectiveCount.text = string.Empty + diff;
    }

    public void PlayParrrticles()
    {
        parrrticles.Play();
    }

    public void StopParrrticles()
    {
        parrrticles.Stop();
    }
}
