/*
 * Every HINT_TIME seconds of play, makes each hint tile's cube play its hint animation, skipping
 * tiles under a blocker. The timer goes back to zero whenever there are no valid moves, the flow
 * state id isn't 3, or a tutorial is running. So after any of these, hints wait a full interval
 * again.
 */
using UnityEngine;

public class DCHints : MonoBehaviour {
    [SerializeField]
    private float HINT_TIME = 2.0f;
    private float hintTimer;

    private DiggyCubesGameScene gameScene;

    public void SetupHints(DiggyCubesGameScene gameScene) {
        this.gameScene = gameScene;
    }

    void Update() {
        if (!gameScene.HasValidMoves || gameScene.DiggyGameFlow.CurrentState.Id != 3 || TutorialSystem.Instance.IsInTutorial) {
            hintTimer = 0.0f;
            return;
        }

        hintTimer += Time.deltaTime;
        if (hintTimer >= HINT_TIME) {
            hintTimer = 0.0f;

            //Animate Hints
            var hints = gameScene.HintTiles;
            if(hints!=null)
            foreach (GameTile<Transform> hint in hints) {
                if (DiggyCubesGameScene.GetBlockerFromGameTile(hint) == null) {
                    var cube = (DCCube)GameScene.GetCubeFromGameTile(hint, 1);
                    cube.AnimateHint();
                }
            }
        }
    }

    void OnDestroy() {
        gameScene = null;
    }
}
