using UnityEngine;

/// <summary>
/// Build button for a map structure. Show and Hide toggle its view object. OpenBuildScreen passes
/// the owning DCMapStructureButton's structure data to the already loaded build screen and then
/// shows that screen.
/// </summary>
public class DCStructureBuildButton : MonoBehaviour {

    [SerializeField]
    private DCMapStructureButton mapStructButt;

    [SerializeField]
    private GameObject viewObject;
    
    void Start () {
	
	}
	void Update () {
	
	}

    public void Show()
    {
        viewObject.SetActive(true);
    }

    public void Hide()
    {
        viewObject.SetActive(false);
    }

    public void OpenBuildScreen()
    {
        // During the tutorial, only proceed if the tutorial accepts this click.
        if (TutorialSystem.Instance != null && TutorialSystem.Instance.IsInTutorial && !TutorialSystem.Instance.OnButtonClick("DCStructureBuildButton", "OpenBuildScreen"))
            return;

        DCBuildScreen screen = uGUIScreenManager.GetInstance().GetLoadedScreenInstance("BuildScreen") as DCBuildScreen;
        // StructureData is assigned before Show, so the build screen opens with this structure's
        // data.
        screen.StructureData = mapStructButt.Structure.StructureData;
        uGUIScreenManager.GetInstance().Show("BuildScreen");
    }

    public void Initialize()
    {
    }

    public void SetViewObjectName(string newName)
    {
        viewObject.name = newName;
    }
}
