/*
 * Row for one resettable entry: SetText sets its label, and OnResetCallback passes its GameObject
 * name to callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResetCheatObject : MonoBehaviour
{
    public System.Action<string> callback;
    [SerializeField]
    private Text text;

    public void SetText(string val)
    {
        text.text = val;
    }

    public void OnResetCallback() 
    {
        if (callback != null)
        {
            callback(gameObject.name);
        }
    }
}
