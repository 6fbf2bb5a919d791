/*
 * Builds a scrolling list of gachapon entries once, when the screen wakes: it fetches the ids from
 * the gachapon data manager, stretches the grid tall enough for one row per id plus padding, then
 * creates an alternating prefab per id under the grid and passes it that id. Closing asks the
 * screen manager to show another screen.
 */
using UnityEngine;
using UnityEngine.UI;


public class uShopScreenListUI : uGUIScreen
{		
    [SerializeField] private GameObject oddElementPrefab;
    [SerializeField] private GameObject evenElementPrefab;
    [SerializeField] private RectTransform scrollGridRect;
    [SerializeField] private GridLayoutGroup scrollGrid;
    [SerializeField] private float LIST_PADDING;
    
	protected override void Awake()
	{
        base.Awake();
        rectTransform = GetComponent<RectTransform>();
        // The list is built here, not in Show, so showing again does not add duplicate rows.
        PopulateScrollView();
    }

	public override void Show()
	{
		base.Show();
	}

    public void CloseWindow()
    {
        uGUIScreenManager.GetInstance().AnimationSafeShow(screenToOpen);
    }

    private void PopulateScrollView()
    {
        string[] gachaponIds = DCGachaponDataManager.GetInstance().GetGachaponIds();

        // Height is (cell height + vertical spacing) per id plus padding; e.g. 100, 10, five ids
        // and padding 20 give 570.
        Vector2 sizeDelta = scrollGridRect.sizeDelta;
        // resize the grid to fit all the gachapon
        sizeDelta.y = (scrollGrid.cellSize.y + scrollGrid.spacing.y) * gachaponIds.Length + LIST_PADDING;
        scrollGridRect.sizeDelta = sizeDelta;

        for (int i = 0; i < gachaponIds.Length; ++i)
        {
            string gachaponId = gachaponIds[i];

            // prefabs are Odd/Even assuming that i starts at 1
            GameObject gachaPanelGameObject = null;
            // This holds for i = 0, 2, 4, so the first, third and fifth rows use the odd prefab.
            if ((i + 1) % 2 == 1)
            {
                gachaPanelGameObject = Instantiate(oddElementPrefab) as GameObject;
            }
            else
            {
                gachaPanelGameObject = Instantiate(evenElementPrefab) as GameObject;
            }
            // Parenting under the grid rect lets its GridLayoutGroup place the panel as a cell.
            gachaPanelGameObject.transform.parent = scrollGridRect;

            uGachaElementDetails uiDetails = gachaPanelGameObject.GetComponent<uGachaElementDetails>();
            uiDetails.UpdateDisplayedData(gachaponId);
        }


    }
}
