using UnityEngine;

public class DCPromoPackButton : MonoBehaviour
{
    /// <summary>
    /// Updates the promo.
    /// </summary>
    public void UpdatePromo()
    {
        string newPromo = DCPromoRedeemer.DeterminePromo();
        if (string.IsNullOrEmpty(newPromo))
        {
            gameObject.SetActive(false);
        }
        else
        {            
            string viewId = "PromoPacks";

            uPromoPacksScreen promoPacksScreen = (uPromoPacksScreen)ViewHandler.Instance.FindActiveView(viewId);

            //force pool it (might be there but inactive) then find it and slap it on the screen (if it exists)
            if(promoPacksScreen == null){
                ViewHandler.Instance.PutToPool(viewId);
                promoPacksScreen = (uPromoPacksScreen)ViewHandler.Instance.FindViewInPool(viewId);
            }

            if (promoPacksScreen != null)
            {                
                bool isOkay = DCPromoRedeemer.IsActivePromoStillAvailable();
                gameObject.SetActive(isOkay);
                if (isOkay)
                {
                    promoPacksScreen.PromoShown = newPromo;
                }
            }
        }
    }

    public void Update()
    {
        if(gameObject.activeSelf){
            //if the current promo is NOT available, close it.
            if(!DCPromoRedeemer.IsActivePromoStillAvailable()){
                gameObject.SetActive(false);
            }
        }
    }
}
