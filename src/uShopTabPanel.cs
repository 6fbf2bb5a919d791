using UnityEngine;

/*
 * Allows changing of tabs
 */
public class uShopTabPanel : uTabPanel
{
    /*** Editor Variables ***/

    // Sprites for Button
    [SerializeField] Sprite activatedSprite;
    [SerializeField] Sprite deactivatedSprited;

    public void OnGoldTabTapped()
    {    
        // tutorial check
        if(TutorialSystem.Instance==null || TutorialSystem.Instance.IsInTutorial==false ||
           (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uShopTabPanel","OnGoldTabTapped"))==true)
        {
            base.OnTabClicked(true);
        }        
    }
    
    public void OnItemsTabTapped()
    {
        // tutorial check
        if(TutorialSystem.Instance==null || TutorialSystem.Instance.IsInTutorial==false ||
           (TutorialSystem.Instance.IsInTutorial && TutorialSystem.Instance.OnButtonClick("uShopTabPanel","OnItemsTabTapped"))==true)
        {
            base.OnTabClicked(true);
        }
    }
    
    public override void SetActive(bool active)
    {
        // do not call base, use this instead to change the images
        tabButton.image.sprite = active ? activatedSprite : deactivatedSprited;
        panel.SetActive(active);
    }
}
