/*
 * Generic popup screen whose CloseWindow shows the screen named in defaultScreenToReturnTo; Awake
 * fetches its own RectTransform after base setup.
 */
using UnityEngine;
using UnityEngine.UI;

public class uCommonPopup : uGUIScreen
{
    [SerializeField]
    private string defaultScreenToReturnTo = string.Empty;

    protected override void Awake() 
    {
        base.Awake();
        
        rectTransform = gameObject.GetComponent<RectTransform>();
    }

    public void CloseWindow()
    {
        uGUIScreenManager.GetInstance().AnimationSafeShow(defaultScreenToReturnTo);
    }
}
