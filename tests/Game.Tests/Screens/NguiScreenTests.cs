using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The NGUI-era screen system (DCUIManager with DCUIComponent screens, as an NGUI scene holds them): a modal screen
    // opens over the others, a non-modal one closes them, and a closed screen leaves the one below on top.
    public class NguiScreenTests
    {
        static DCUIComponent Screen(GameObject root, string name, bool modal)
        {
            var go = new GameObject(name);
            go.transform.parent = root.transform;
            go.AddComponent<UIPanel>();
            var screen = go.AddComponent<DCUIComponent>();
            typeof(DCUIComponent).GetField("isModal", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(screen, modal);
            go.SetActive(false);
            return screen;
        }

        [Fact]
        public void ModalScreensOpenOverTheOthersAndNonModalOnesCloseThem()
        {
            GameRun.Fresh();
            var root = new GameObject("UI Root");
            var hud = Screen(root, "MapHUD", false);
            var popup = Screen(root, "GetMoreHearts", true);
            var store = Screen(root, "GetGold", false);
            root.AddComponent<DCUIManager>();
            EngineHost.RunFrames(2);

            DCUIManager.Instance.Show("MapHUD");
            DCUIManager.Instance.Show("GetMoreHearts");
            Assert.True(hud.gameObject.activeSelf && popup.gameObject.activeSelf);
            Assert.True(DCUIManager.Instance.IsTopMostModal());
            Assert.True(popup.ViewPanel.depth > hud.ViewPanel.depth);

            popup.Hide();
            Assert.False(popup.gameObject.activeSelf);
            Assert.Equal("MapHUD", DCUIManager.Instance.GetTopMostUiName());

            DCUIManager.Instance.Show("GetGold");
            Assert.False(hud.gameObject.activeSelf);
            Assert.True(store.gameObject.activeSelf);
            Assert.Equal("GetGold", DCUIManager.Instance.GetTopMostUiName());
        }
    }
}
