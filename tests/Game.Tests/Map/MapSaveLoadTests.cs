using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // What one run saves (progress files, the player's save, key/value settings) the next run on the
    // same save folder reads back; another folder is another, new player.
    public class MapSaveLoadTests
    {
        [Fact]
        public void TheNextRunOnTheSameFolderReadsBackTheSave()
        {
            string folder = GameRun.Boot();
            Assert.Equal("GameScene", EngineHost.CurrentScene);
            PlayerProfile.GetInstance().UnlockLevel(2);
            PlayerProfile.GetInstance().UnlockLevel(3);
            PlayerProfile.GetInstance().Pearls = 77;
            PlayerProfile.GetInstance().SFXEnabled = false;
            PlayerProfile.GetInstance().Save();

            GameRun.Boot(folder);
            Assert.Equal("AdventureMap_BC2", EngineHost.CurrentScene);
            Assert.Equal(3, PlayerProfile.GetInstance().GetLastUnlockedLevel());
            Assert.Equal(77, PlayerProfile.GetInstance().Pearls);
            Assert.False(PlayerProfile.GetInstance().SFXEnabled);

            GameRun.Boot();
            Assert.Equal("GameScene", EngineHost.CurrentScene);
            Assert.Equal(1, PlayerProfile.GetInstance().GetLastUnlockedLevel());
        }
    }
}
