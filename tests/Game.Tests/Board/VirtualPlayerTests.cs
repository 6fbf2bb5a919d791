using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The virtual player (auto-play and statistics files), started as from the host: `load VirtualPlayer`, then the
    // director's Play.
    public class VirtualPlayerTests
    {
        [Fact]
        public void PlaysTwoLevelsAndMarksEachGamesWinAsTheRunCountsIt()
        {
            string folder = GameRun.Boot();
            EngineHost.LoadScene("VirtualPlayer");
            Host.Scenes.Run(60);
            UnityEngine.Random.InitState(1);
            var log = GameRun.CaptureLog(() =>
            {
                GameRun.Click("VPlayerDirector", "Play", 0);
                var director = Object.FindObjectOfType<VirtualPlayer.VPlayerDirector>();
                Host.Scenes.RunUntil(() => director.CurrentIndex == 2, 12000);
            });

            // Level 2 collects cubes: a won game's objectives are all complete (the collected ones were left out).
            foreach (string name in new[] { "statrun_0_1.json", "statrun_1_2.json" })
            {
                var games = JObject.Parse(File.ReadAllText(Path.Combine(folder, "Project", name)))["Main"]["Games"];
                var wins = games.Children<JProperty>().Where(g => g.Name.StartsWith("Game_")).Select(g => (bool)g.Value["Win"]).ToList();
                Assert.Equal(2, wins.Count);
                Assert.Equal((float)games["OveralStats"]["Win"], wins.Count(w => w) / 2f);
                Assert.Contains(true, wins);
            }
            // The in-scene restart between games stops the cleared game's delayed effects.
            Assert.DoesNotContain(log, e => e.Contains("Exception"));
        }
    }
}
