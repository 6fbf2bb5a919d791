using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The chest on chapter 2's map, beside level 6 (where the map introduces it): once level 5 is passed it
    // gives its gold and pearls and is gone; at a start the map first pans to an open chest it has not shown yet.
    public class MapMysteryBoxTests
    {
        // A player who has won level 5 (level 6 open) in chapter 2, on the map again in a new run of the game, with
        // the map's tutorials done or not.
        internal static void BackInChapter2AtLevel6(bool tutorialsDone = true)
        {
            GameRun.Returning(5, () =>
            {
                if (tutorialsDone) MapRun.SkipMapTutorials();
                PlayerProfile.GetInstance().ChapterWhereThePlayerCurrentlyIs = 2;
                MapRun.WonPastTheGate(5);
            });
            EngineHost.RunFrames(600);
        }

        [Fact]
        public void AnUnlockedBoxIsShownOnceAndGivesItsRewardOnce()
        {
            BackInChapter2AtLevel6();
            var box = GameObject.Find("BOX_1");
            Assert.Equal("map_ch2(Clone)/BOX_1", EngineHost.PathOf(box));
            // The start's focus has panned the map's camera to the chest and given the map back to the player.
            Assert.Equal(box.transform.position.x, GameObject.Find("cam_mapCam").transform.position.x, 2);
            Assert.True(PlayerProfile.GetInstance().IsFocusCompleted("BOX_1"));
            Assert.True(Object.FindObjectOfType<DCMapCameraPan>().enabled);
            int gold = PlayerProfile.GetInstance().GetGold();
            int pearls = PlayerProfile.GetInstance().Pearls;
            Assert.True(GameRun.IsActive("BOX_1/collectButton"));

            GameRun.Click("BOX_1", "Redeem", 120);

            Assert.Equal(gold + 2, PlayerProfile.GetInstance().GetGold());
            Assert.Equal(pearls + 3, PlayerProfile.GetInstance().Pearls);
            Assert.True(PlayerProfile.GetInstance().IsMysteryBoxRedeemed("BOX_1"));
            Assert.False(GameRun.IsActive("BOX_1/collectButton"));
        }
    }
}
