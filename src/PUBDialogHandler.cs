/*
 * Holds the map's PUBDialog components behind a static instance that is set in Awake and cleared
 * in OnDestroy. It refreshes which dialogs are active and starts the first dialog that qualifies
 * for automatic focus.
 */
using UnityEngine;

public class PUBDialogHandler : MonoBehaviour
{
    public static bool ALLOW_INTERACTION = true;
    private static PUBDialogHandler _instance;
    public static PUBDialogHandler Instance { get { return _instance; } }

    [SerializeField]
    PUBDialog[] dialogs;

    void Awake()
    {
        _instance = this;
    }

    public void UpdateActivatedDialogs()
    {
        for (int i = 0; i < dialogs.Length; i++)
        {
            dialogs[i].UpdateActiveDialog();
        }
    }

    public bool CheckForPUBAutoDialog(bool autoFocus = true)
    {
        for (int i = 0; i < dialogs.Length; i++)
        {
            // The loop stops at the first match, so at most one dialog is focused per call.
            if (dialogs[i].CheckForFocus(autoFocus))
                return true;
        }

        return false;
    }

    void OnDestroy()
    {
        _instance = null;
    }
}
