/*
 * Runs a camera pan to a named map object as a short cinematic, marking the focus id as done in
 * PlayerProfile before the pan starts. During the pan the cinematics banner is shown and map
 * scroll, marker taps and UI interaction are disabled through TutorialSystem, and OnPanComplete
 * re-enables all three and hides the banner.
 */
using System;
using UnityEngine;
using Holoville.HOTween;

public class MapElementFocus
{
    public const float PAN_TO_TARGET_DURATION = 1.75f;

    public MapElementFocus()
    {
    }

    public static void FocusOnTarget(string id, string cameraName, string gameObjectName, System.Action onComplete = null)
    {
        PlayerProfile.GetInstance().SetFocusCompleted(id);

        TutorialSystem.Instance.ShowCinematicsBanner(null);

        TutorialMapDisable disableComponents = new TutorialMapDisable();
        disableComponents.enableMapScroll = false;
        disableComponents.enableMarkerTap = false;
        disableComponents.enableUIInteraction = false;
        TutorialSystem.Instance.UpdateMapDisabledComponents(disableComponents);

        PanCamera panCamera = new PanCamera();
        panCamera.cameraName = cameraName;
        panCamera.target = gameObjectName;
        panCamera.duration = PAN_TO_TARGET_DURATION;
        // A caller-supplied callback replaces OnPanComplete, so the map stays disabled and the
        // banner shown until that caller runs OnPanComplete itself.
        TutorialSystem.Instance.PanCameraAction(panCamera, null, onComplete == null ? new System.Action(() => OnPanComplete()) : onComplete);
    }

	public static void OnPanComplete(System.Action onComplete = null)
    {
        TutorialMapDisable enableComponents = new TutorialMapDisable();
        enableComponents.enableMapScroll = true;
        enableComponents.enableMarkerTap = true;
        enableComponents.enableUIInteraction = true;
        TutorialSystem.Instance.UpdateMapDisabledComponents(enableComponents);

        // The optional callback is handed to HideCinematicsBanner rather than called directly.
        TutorialSystem.Instance.HideCinematicsBanner(onComplete);
    }
}
