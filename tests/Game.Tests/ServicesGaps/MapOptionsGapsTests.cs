using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // Map options: logout and rate us on the map a returning player lands on.
    public class MapOptionsGapsTests : IClassFixture<OnTheMap>
    {
        static uGUIScreen Screen(string name) { return (uGUIScreen)uGUIScreenManager.GetInstance().GetLoadedScreenInstance(name); }

        static GameObject Field(object owner, string name)
        {
            return (GameObject)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        // The sign-in stand-in never signs in, so the options' Facebook button is the login branch: the login
        // screen comes up in place of the options, its logout does nothing, and a refused login or its close
        // button brings the options back; closing them then goes back to the map HUD.
        [Fact]
        public void FacebookButtonWithoutASessionOpensTheLoginScreenThatLeadsBackToTheOptions()
        {
            Assert.False(PPLSDK.IsLoggedIn);
            ((uMapHUDView)Screen("MapHUD")).OnSettingsClick();
            EngineHost.RunFrames(60);
            var options = Screen("OptionScreen");
            ((uOptionScreen)options).OnFBIconClicked();
            EngineHost.RunFrames(60);
            var fb = (uMapCentralFB)Screen("FBLoginLogoutScreen");
            Assert.True(fb.gameObject.activeInHierarchy);
            Assert.False(options.gameObject.activeInHierarchy);
            Assert.True(Field(fb, "panelLogin").activeSelf);
            Assert.False(Field(fb, "panelLogout").activeSelf);

            fb.LogOut();
            EngineHost.RunFrames(30);
            Assert.Equal("AdventureMap_BC2", EngineHost.CurrentScene);
            Assert.True(fb.gameObject.activeInHierarchy);

            fb.OnLoginClick();
            EngineHost.RunFrames(60);
            Assert.False(fb.gameObject.activeInHierarchy);
            Assert.True(options.IsDisplayed);

            ((uOptionScreen)options).OnFBIconClicked();
            EngineHost.RunFrames(60);
            fb.CloseWindow();
            EngineHost.RunFrames(60);
            Assert.False(fb.gameObject.activeInHierarchy);
            Assert.True(options.IsDisplayed);
            Assert.False(Screen("MapHUD").gameObject.activeInHierarchy);

            ((uOptionScreen)options).OnCloseClicked();
            EngineHost.RunFrames(60);
            Assert.True(Screen("MapHUD").gameObject.activeInHierarchy);
        }

        // The rating box as the map opens it (its level-10 trigger lies beyond the shipped levels): closing it
        // leaves the player unrated; rating opens the store page and is remembered.
        [Fact]
        public void RatingBoxClosedLeavesThePlayerUnratedAndRatingOpensTheStore()
        {
            PlayerProfile.GetInstance().SetPlayerHasRated(false);
            var opened = new List<string>();
            EngineHost.LogSink = (type, text) => { if (text.StartsWith("Application.OpenURL: ")) opened.Add(text.Substring(21)); };

            uGUIScreenManager.GetInstance().AnimationSafeShow("RateGameScreen");
            EngineHost.RunFrames(60);
            var rate = (DCRateUs)Screen("RateGameScreen");
            Assert.True(rate.gameObject.activeInHierarchy);
            rate.OnCloseClick();
            EngineHost.RunFrames(60);
            Assert.False(rate.gameObject.activeInHierarchy);
            Assert.False(PlayerProfile.GetInstance().GetPlayerHasRated());
            Assert.Empty(opened);

            uGUIScreenManager.GetInstance().AnimationSafeShow("RateGameScreen");
            EngineHost.RunFrames(60);
            rate.RateUs();
            EngineHost.RunFrames(60);
            EngineHost.LogSink = (type, text) => { };
            Assert.Equal(new[] { "market://details?id=com.example.cubegame" }, opened);
            Assert.True(PlayerProfile.GetInstance().GetPlayerHasRated());
            Assert.True(Screen("MapHUD").gameObject.activeInHierarchy);
        }
    }
}
