/*
 * Ink splash effect. One VFX_LITTLE_RED instance is created inactive under the gachapon view. Each
 * play triggers the fish animator and shows that effect above the board's top middle tile. The
 * animation is marked done after 2.5 seconds, and the pooled effects are hidden 2 seconds after
 * that. PlaySound does nothing.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class DCInkSplashAnimationScript : DCGachaponAnimation
{
    public DCInkSplashAnimationScript(Transform pGachaponViewTransform, DiggyCubesGameScene pDcGameScene,
        DCGachapon pGachapon, GameObject pFishObjectView)
        : base(pGachaponViewTransform, pDcGameScene, pGachapon, pFishObjectView)
    {
    }

    protected override void InitializeAnimationFxPrefabs()
    {
        int gameWidth = dcGameScene.BoardWidth;
        int gameHeight = dcGameScene.BoardHeight;

        GameObject red_prefab = Resources.Load(DCGachaponAnimation.assetPath + "VFX_LITTLE_RED") as GameObject;

        GameObject go = GameObject.Instantiate(red_prefab) as GameObject;
        go.transform.parent = gachaponViewTransform;
        go.transform.localScale = Vector3.one;
        go.SetActive(false);
        this.animationFxPrefabs.Enqueue(go);
    }

    protected override void CleanupAnimationFxPrefabs()
    {
        DestroyAllChildsWithName("VFX_LITTLE_RED");
    }

    public override void PlayAnimation()
    {
        this.gachaponView.FishViewAnimator.speed = 1;
        int gameWidth = dcGameScene.BoardWidth;
        int gameHeight = dcGameScene.BoardHeight;

        this.gachaponView.FishViewAnimator.SetTrigger("action");

        GameObject fxInstance = ( this.animationFxPrefabs.Dequeue()) as GameObject;
        this.animationFxPrefabs.Enqueue(fxInstance);

        // Uses column BoardWidth / 2 of row 0 (column 4 on a board 9 wide), raised one world unit.
        Vector3 gaspartsPosition = dcGameScene.DCGameBoardProperty[gameWidth / 2, 0].UserData.position;
        gaspartsPosition.y++;
        fxInstance.transform.position = gaspartsPosition;

        // Toggling off and then on re-enables the object even when a previous play left it active.
        fxInstance.SetActive(false);
        fxInstance.SetActive(true);

        this.gachaponView.StartCoroutine(
        DCGachaponAnimation.DelayedAction(2.5f, () =>
        {
            // isAnimationDone turns true before the effects are hidden.
            isAnimationDone = true;

            // Each pass dequeues and re-enqueues, so Count stays fixed and every pooled instance
            // gets its own delayed hide.
            for (int i = 0; i < this.animationFxPrefabs.Count; i++)
            {
                GameObject fxInstanceTemp = (this.animationFxPrefabs.Dequeue()) as GameObject;
                this.animationFxPrefabs.Enqueue(fxInstanceTemp);
                this.gachaponView.StartCoroutine(DCGachaponAnimation.DelayedAction(2f, () =>
                {
                    fxInstanceTemp.SetActive(false);
                }));
            }
        }));
    }

    public override void PlaySound()
    {
    }
}
