/*
 * Holds the launcher activity class name, loaded from the ShortcutInstallerData resource or else a
 * new empty instance, and on Android asks the Java ShortcutInstaller class once to add a
 * home-screen shortcut for it.
 */
using UnityEngine;

public class ShortcutInstaller : ScriptableObject
{
    public string activityLauncherClass;

    private static ShortcutInstaller inst = null;
    public static ShortcutInstaller GetInstance()
    {
        inst = Resources.Load<ShortcutInstaller>("ShortcutInstallerData");
        if (inst == null)
            inst = ScriptableObject.CreateInstance<ShortcutInstaller>();

        return inst;
    }

    public void InstallShortcut()
    {
        int installed = PlayerPrefs.GetInt("INSTALL_SHORTCUT", 0);
        if (installed == 0)
        {
            // Saved before the Java call, so the call is never repeated, even after a failure.
            PlayerPrefs.SetInt("INSTALL_SHORTCUT", 1);
            PlayerPrefs.Save();

            using (AndroidJavaClass jc = new AndroidJavaClass("ppl.util.shortcutinstaller.ShortcutInstaller"))
            {
                jc.CallStatic("InstallShortcut", new object[] { activityLauncherClass});
            }
        }
    }
}
