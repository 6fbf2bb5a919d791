/*
 * Looks up a sprite in gachaSprites whose asset name equals the given id, logging an error and
 * returning null when none matches.
 */
using UnityEngine;


public class uImageHolder : MonoBehaviour {

    [SerializeField]
    private Sprite[] gachaSprites;

    public Sprite GetGachaSprite(string gachaName)
    {
        foreach (Sprite s in gachaSprites)
        {
            if (s.name == gachaName)
            {
                return s;
            }
        }

        Debug.LogError("Sprite for Gachapon " + gachaName + " not found.");
        return (null);
    }
}
