/*
 * Shows the player's high score for the selected level in the logged-out panel. It writes through
 * setters that update whichever of the UILabel and Unity UI Text targets are assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoggedOutUI : MonoBehaviour
{
    [SerializeField]
    private UILabel playerName;

    [SerializeField]
    private UILabel playerScore;

    [SerializeField]
    private Text playerNameText;

    [SerializeField]
    private Text playerScoreText;
	
	/// <summary>
	/// Either target may be unassigned; the value goes to each one that is present.
	/// </summary>
	private string NameText { set {
		if (playerName != null) {
			playerName.text = value;
		}
		if (playerNameText != null) {
			playerNameText.text = value;
		}
	}}
	
	private string ScoreText { set {
		if (playerScore != null) {
			playerScore.text = value;
		}
		if (playerScoreText != null) {
			playerScoreText.text = value;
		}
	}}

    void OnDestroy()
    {
        playerName = null;
        playerScore = null;
    }

    public void Initialize()
    {
        int selectedLevel = PlayerProfile.GetInstance().SelectedLevel;

        // Set playerName and score
        NameText = "YOUR SCORE";
        // Concatenating with "" converts the integer high score to its string form.
        ScoreText = "" + UserProgressHandler.GetInstance().Controller.GetLevelHighScore(selectedLevel);
    }
}
