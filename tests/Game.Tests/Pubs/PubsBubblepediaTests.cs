using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The Bubblepedia. A returning player who owns PUFFER_FISH (level 1 of 3: the upgrade costs 10 pearls,
    // takes 60 s and needs 5 mana bubbles) opens it from the map, upgrades it, speeds the upgrade up and evolves it;
    // then the rules each step rests on.
    public class PubsBubblepediaTests
    {
        const string Pub = "PUFFER_FISH";

        // The player's PUFFER_FISH at level 1, idle or upgrading until the given time, with these mana bubbles,
        // pearls and gold.
        static void SetPlayer(int maxMana, int pearls, int gold, DateTime? upgradeEnd = null)
        {
            var p = PubRun.Profile;
            var pub = p.GetPlayerSavedData().Data.pubInventory.First(i => i.pubId == Pub);
            pub.pubLevel = 1;
            pub.isAvailable = upgradeEnd == null;
            pub.upgradeEndDate = upgradeEnd == null ? string.Empty : upgradeEnd.Value.ToString(PlayerProfile.TimeFormat);
            p.SetMaxMana(maxMana);
            p.Pearls = pearls;
            p.SpendGold(p.GetGold());
            p.AddGold(gold, "test");
        }

        static void OpenBubblepedia()
        {
            EngineHost.LoadScene("Bubblepedia");
            Host.Scenes.Run(30);
        }

        // Upgrade for pearls (the PUB leaves its slot while it upgrades), speed it up for gold, evolve it: the
        // evolution screen shows level 2, back in the Bubblepedia its next level asks for a sixth mana bubble, and
        // the next run of the game has it.
        [Fact]
        public void APubIsUpgradedForPearlsSpedUpForGoldAndEvolved()
        {
            string folder = PubRun.OnMap(Pub);
            SetPlayer(5, 25, 10);
            GameRun.Click("MapHUD", "OpenBubblePedia");
            Assert.Equal("Bubblepedia", EngineHost.CurrentScene);
            Assert.Contains("PUFFER_FISH/pubLevelLabel: LV. 1", EngineHost.Screen().Select(s => s.ToString()).First(s => s.Contains("PUFFER_FISH/pubLevelLabel")));
            Assert.True(GameRun.IsActive("goUpgradeButt"));

            GameRun.Click("Canvas", "Upgrade");
            Assert.Equal(15, PubRun.Profile.Pearls);
            Assert.InRange(PubRun.Profile.GetRemainingPubUpgdradeTimeInSeconds(Pub), 50, 60);
            Assert.DoesNotContain(Pub, PubRun.Profile.GetCurrentlyEquippedPubs());
            Assert.True(GameRun.IsActive("goSpeedUpButt"));

            GameRun.Click("Canvas", "SpeedUp");
            Assert.True(PubRun.Profile.GetGold() < 10);
            Assert.True(GameRun.IsActive("goCompleteEvolutionButt"));
            Assert.False(GameRun.IsActive("pubUpgradeTimer"));

            GameRun.Click("Canvas", "Evolve", 0);
            Host.Scenes.RunUntil(() => EngineHost.CurrentScene == "EvolutionScreen", 600);
            Host.Scenes.Run(300);
            Assert.True(PubRun.Shows("Puffer Fish\nLEVEL 2!"));
            Assert.Contains(Pub, PubRun.Profile.GetCurrentlyEquippedPubs());

            GameRun.Click("EvolutionScreen", "BackToMap", 0);
            Host.Scenes.RunUntil(() => EngineHost.CurrentScene == "Bubblepedia", 600);
            Host.Scenes.Run(30);
            Assert.True(PubRun.Shows("YOU NEED 1 MORE BUBBLE TO UPGRADE."));
            Assert.False(GameRun.IsActive("goUpgradeButt"));

            GameRun.Boot(folder);
            Assert.Equal(2, PubRun.Profile.GetGachaponLevel(Pub));
            Assert.True(PubRun.Profile.IsPubAvailable(Pub));
        }

        // The evolution is saved as it is made: a game stopped on the evolution screen starts again with the PUB at
        // level 2, not at level 1 with its evolution to make again.
        [Fact]
        public void AnEvolvedPubIsAtLevel2InTheNextRunEvenIfTheGameStopsOnTheEvolutionScreen()
        {
            string folder = PubRun.OnMap(Pub);
            SetPlayer(5, 0, 0, DateTime.Now.AddSeconds(-30));
            OpenBubblepedia();

            GameRun.Click("Canvas", "Evolve", 0);
            Host.Scenes.RunUntil(() => EngineHost.CurrentScene == "EvolutionScreen", 600);
            GameRun.Boot(folder);

            Assert.Equal(2, PubRun.Profile.GetGachaponLevel(Pub));
            Assert.True(PubRun.Profile.IsPubAvailable(Pub));
        }

        // Short of pearls the upgrade does not start: the "not enough pearls" screen offers the rest for gold.
        [Fact]
        public void AnUpgradeShortOfPearlsOpensTheNotEnoughPearlsScreen()
        {
            PubRun.OnMap(Pub);
            SetPlayer(5, 4, 0);
            OpenBubblepedia();

            GameRun.Click("Canvas", "Upgrade");

            Assert.True(GameRun.IsActive("NotEnoughPearls"));
            Assert.Equal(4, PubRun.Profile.Pearls);
            Assert.True(PubRun.Profile.IsPubAvailable(Pub));
            Assert.Equal(-1, PubRun.Profile.GetRemainingPubUpgdradeTimeInSeconds(Pub));
        }

        // Level 2 costs the puffer fish 5 mana bubbles and the ninja squid 6: with 5, the squid picked asks for one
        // more instead of offering the upgrade, and the puffer fish picked again offers it with no warning.
        [Fact]
        public void WithTooFewManaBubblesTheUpgradeIsNotOffered()
        {
            PubRun.OnMap(Pub, "NINJA_SQUID");
            SetPlayer(5, 25, 0);
            OpenBubblepedia();
            GameRun.Click("NINJA_SQUID", "Select");

            Assert.True(PubRun.Shows("YOU NEED 1 MORE BUBBLE TO UPGRADE."));
            Assert.False(GameRun.IsActive("goUpgradeButt"));
            GameRun.Click(Pub, "Select");
            Assert.True(GameRun.IsActive("goUpgradeButt"));
            Assert.False(PubRun.Shows("MORE BUBBLE"));
        }

        // An upgrade timer runs out while the Bubblepedia is open (the PUB's countdown, as the clock moves on), or ran
        // out while the player was away (read from the saved end time on opening): either way the PUB is ready to
        // evolve.
        [Theory]
        [InlineData(2)]
        [InlineData(-30)]
        public void AnUpgradeWhoseTimeIsUpIsReadyToEvolve(int secondsLeft)
        {
            PubRun.OnMap(Pub);
            SetPlayer(5, 0, 0, DateTime.Now.AddSeconds(secondsLeft));
            OpenBubblepedia();
            Assert.Equal(secondsLeft > 0, GameRun.IsActive("goSpeedUpButt"));

            if (secondsLeft > 0) System.Threading.Thread.Sleep(secondsLeft * 1000 + 100);
            Host.Scenes.Run(Math.Max(secondsLeft, 0) * 60 + 60);

            Assert.True(GameRun.IsActive("goCompleteEvolutionButt"));
            Assert.False(GameRun.IsActive("goSpeedUpButt"));
            Assert.Equal(1, PubRun.Profile.GetGachaponLevel(Pub));
        }

        // Short of gold the speed-up opens the gold store and the upgrade keeps running.
        [Fact]
        public void ASpeedUpShortOfGoldOpensTheGoldStore()
        {
            PubRun.OnMap(Pub);
            SetPlayer(5, 0, 0, DateTime.Now.AddSeconds(60));
            OpenBubblepedia();

            GameRun.Click("Canvas", "SpeedUp");

            Assert.True(GameRun.IsActive("GetGold"));
            Assert.True(PubRun.Profile.GetRemainingPubUpgdradeTimeInSeconds(Pub) > 30);
            Assert.True(GameRun.IsActive("goSpeedUpButt"));
        }
    }
}
