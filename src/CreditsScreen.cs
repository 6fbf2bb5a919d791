/*
 * A view whose only action is hiding itself when closed.
 */
using UnityEngine;

public class CreditsScreen : View {

    public void OnCloseClicked() {
        this.Hide();
    }
}
