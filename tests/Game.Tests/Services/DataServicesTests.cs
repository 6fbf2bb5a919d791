using System;
using System.Collections.Generic;
using System.Linq;
using NorneRel;
using NorneRel.Data;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // JSON through the game's own serializer and the rules the start rests on: the data center's
    // revision (-1 offline, the server's after a pull, pushes raise it) and the init sequence chain; stored counts
    // bottom out at zero.
    public class DataServicesTests
    {
        [Fact]
        public void SaveDataRoundTripsThroughTheGamesSerializerWithItsTypeHint()
        {
            var save = new DCPlayerSaveData
            {
                equippedPubs = new[] { "PUFFER_FISH", "NINJA_SQUID" },
                pubInventory = new[] { new DCPubInventorySaveData("PUFFER_FISH") { pubLevel = 3, isAvailable = false, upgradeEndDate = "12/31/2030 10:00:00" } },
                structureSaveData = new[] { new DCStructureSaveData { structureId = "SHIPWRECK_AREA", buildEndDate = "", isBuilt = true } },
                redeemedMysteryBoxes = new string[0],
                pearls = 17,
                extraPUBSlot = 1,
                maxMana = 5,
                timeStamp = "ünï 01/02/2031",
            };
            IDataSerializer serializer = DataSerializer.GetSerializer();
            string json = serializer.Serialize(save);
            Assert.Contains("\"__type\"", json);

            // Read back untyped, the hint alone gives the save's own type.
            var back = Assert.IsType<DCPlayerSaveData>(serializer.Deserialize(json));
            Assert.Equal(save.equippedPubs, back.equippedPubs);
            DCPubInventorySaveData pub = Assert.Single(back.pubInventory);
            Assert.Equal(("PUFFER_FISH", 3, false, "12/31/2030 10:00:00"), (pub.pubId, pub.pubLevel, pub.isAvailable, pub.upgradeEndDate));
            Assert.True(Assert.Single(back.structureSaveData).isBuilt);
            Assert.Empty(back.redeemedMysteryBoxes);
            Assert.Equal((17, 1, 5, "ünï 01/02/2031"), (back.pearls, back.extraPUBSlot, back.maxMana, back.timeStamp));
            Assert.Equal(json, serializer.Serialize(back));
        }

        [Fact]
        public void DecreasingAStoredCountBelowZeroStoresZeroAndSaysSo()
        {
            GameRun.Fresh();
            PersistentStorage.SetInt("StoredCount", 3);
            Assert.False(PersistentStorage.DecreaseIntMinZero("StoredCount", 5));
            Assert.Equal(0, PersistentStorage.GetInt("StoredCount"));
        }

        [Fact]
        public void DataCenterWithoutAServerStaysAtRevisionMinusOneAndRefusesToPush()
        {
            GameRun.Fresh();
            var center = new DataCenter();
            bool? pushed = null;
            center.OnPushFinishEvent += ok => pushed = ok;
            center.Initialize().WithSyncController(new SyncController(new DataStorage("offline"), null)).ProcessInit(false);

            Assert.True(center.HasInitialized);
            Assert.Equal(-1, center.GetRevision());
            center.Push();
            Assert.False(pushed);
        }

        [Fact]
        public void DataCenterPullsTheServersRevisionAndASavePushesTheChange()
        {
            GameRun.Boot();
            var center = Services.GetService<IDataCenter>();
            GameServer.Account onServer = ServicesRun.Account(Services.GetService<NorneRel.Account.IAccountManager>().AccountId);
            int revision = center.GetRevision();
            Assert.Equal(onServer.Revision, revision);

            PlayerProfile.GetInstance().Pearls = 23;
            PlayerProfile.GetInstance().Save();
            Assert.True(center.GetOperationCount() > 0);
            bool? pushed = null;
            center.OnPushFinishEvent += ok => pushed = ok;
            center.Push();
            Assert.True(EngineHost.RunUntil(() => pushed.HasValue, 600));

            Assert.True(pushed.Value);
            Assert.Equal(revision + 1, center.GetRevision());
            Assert.Equal(0, center.GetOperationCount());
            lock (GameRun.Server.State.Sync) Assert.Equal("23", onServer.Data["DCPlayerSaveData-pearls"]);
        }

        // A named sequence runs its handlers in order; a handler that fails ends it with false and its
        // successors do not run; a name never registered answers false.
        class Step : SequenceHandler
        {
            readonly bool succeeds;
            readonly List<string> ran;
            public Step(string id, bool succeeds, List<string> ran) { SequenceID = id; this.succeeds = succeeds; this.ran = ran; }
            public override void HandleSequence(SequenceInfo info) { base.HandleSequence(info); ran.Add(SequenceID); EndSequence(succeeds); }
        }

        [Theory]
        [InlineData(true, true, "a b", true)]
        [InlineData(false, true, "a", false)]
        public void SequenceRunsItsHandlersInOrderUntilOneFails(bool first, bool second, string ran, bool result)
        {
            var steps = new List<string>();
            var manager = new InitSequenceManager();
            manager.AddInitSequence("chain", new List<ISequenceHandler> { new Step("a", first, steps), new Step("b", second, steps) });
            bool? done = null;
            manager.Start("chain", ok => done = ok);
            Assert.Equal(ran, string.Join(" ", steps));
            Assert.Equal(result, done);

            done = null;
            manager.Start("never registered", ok => done = ok);
            Assert.False(done);
        }
    }
}
