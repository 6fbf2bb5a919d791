using System.Linq;
using NorneRel.Account;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // A returning player on the map (level 3 reached, no pearls).
    public class OnTheMap
    {
        public OnTheMap() { GameRun.Returning(3); }
    }

    // Map options, ads, notifications and cheats from the map a returning player lands on.
    public class MapServicesTests : IClassFixture<OnTheMap>
    {
        static object Screen(string name) { return uGUIScreenManager.GetInstance().GetLoadedScreenInstance(name); }

        [Fact]
        public void OptionsToggleMusicAndEffectsInTheProfileAndTheMapMusic()
        {
            Assert.Equal("AdventureMap_BC2", EngineHost.CurrentScene);
            var hud = (uMapHUDView)Screen("MapHUD");
            hud.OnSettingsClick();
            EngineHost.RunFrames(60);
            var options = (uOptionScreen)Screen("OptionScreen");
            Assert.NotNull(options);
            AudioSource music = SoundManager.Instance.GetSound(DCSoundManager.MAP_BGM).source;
            Assert.True(PlayerProfile.GetInstance().MusicEnabled);
            Assert.True(music.isPlaying);

            options.OnToggleBGM();
            Assert.False(PlayerProfile.GetInstance().MusicEnabled);
            Assert.Equal(-1, PlayerPrefs.GetInt(PlayerProfile.BGM_SETTING_KEY, 1));
            Assert.False(music.isPlaying);

            options.OnToggleBGM();
            Assert.True(PlayerProfile.GetInstance().MusicEnabled);
            Assert.True(music.isPlaying);

            options.OnToggleSFX();
            Assert.False(PlayerProfile.GetInstance().SFXEnabled);
            Assert.Equal(-1, PlayerPrefs.GetInt(PlayerProfile.SFX_SETTING_KEY, 1));
            options.OnToggleSFX();
            Assert.True(PlayerProfile.GetInstance().SFXEnabled);
        }

        [Fact]
        public void CheatsWindowAddsGold()
        {
            Assert.True(Debug.isDebugBuild);
            var hud = (uMapHUDView)Screen("MapHUD");
            hud.OpenCheatsScreen();
            EngineHost.RunFrames(60);
            var cheats = (CheatsWindow)Screen("CheatsScreen");
            int gold = PlayerProfile.GetInstance().GetGold();
            cheats.OnGoldAdd();
            Assert.Equal(gold + GameConstants.CHEATS_PLUS_GOLD, PlayerProfile.GetInstance().GetGold());
        }

        [Fact]
        public void WatchingAnAdForAHeartGivesNoHeartWhenNoAdIsShown()
        {
            PlayerProfile.GetInstance().DebugSetHearts(2);
            ((uMapHUDView)Screen("MapHUD")).OnGetHeartsClick();
            EngineHost.RunFrames(60);
            var hearts = (uGetHeartScreen)Screen("GetMoreHearts");
            hearts.WatchAdVideo();
            EngineHost.RunFrames(10);
            Assert.Equal(2, PlayerProfile.GetInstance().GetHearts());
        }

        [Fact]
        public void LeavingTheGameSchedulesRemindersAndComingBackCancelsThem()
        {
            PersistentStorage.SetString("NotiIdList", "");
            EngineHost.Pause(true);
            string[] scheduled = PersistentStorage.GetString("NotiIdList").Split(';');
            Assert.True(scheduled.Length >= 4, "reminders scheduled: " + scheduled.Length);
            var cancelled = new System.Collections.Generic.List<string>();
            EngineHost.LogSink = (type, text) => { if (text.Contains("cancel notification")) cancelled.Add(text.Substring(text.LastIndexOf(' ') + 1)); };
            EngineHost.Pause(false);
            EngineHost.LogSink = (type, text) => { };
            Assert.Equal(scheduled.OrderBy(x => x), cancelled.OrderBy(x => x));
        }
    }
}
