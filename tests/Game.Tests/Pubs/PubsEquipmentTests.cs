using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // PUB equipment before a level, and buying a slot. A returning player owns PUFFER_FISH (equipped) and
    // NINJA_SQUID (not), with the first 2 slots; Play on a level's briefing opens the equipment screen.
    public class PubsEquipmentTests
    {
        static void OpenEquipment(int gold = 0)
        {
            PubRun.OnMap("PUFFER_FISH");
            PubRun.Profile.AddPUBToInventory("NINJA_SQUID", 1);
            PubRun.Profile.SpendGold(PubRun.Profile.GetGold());
            PubRun.Profile.AddGold(gold, "test");
            GameRun.Click("Level2", "OnCubeClicked");
            GameRun.Click("MapLevelBriefingScreen", "OnPlayClicked");
            Assert.True(GameRun.IsActive("PubEquipmentScreen"));
            Assert.True(PubRun.Shows("SLOTS: 1/2"));
        }

        // The player looks at the second PUB's information (its window closes with its texts), equips it and plays:
        // the level starts with both PUBs in the HUD's slots.
        [Fact]
        public void PubsEquippedBeforeALevelAreInItsSlots()
        {
            OpenEquipment();
            GameRun.Click("pets/NINJA_SQUID", "ShowInfo");
            Assert.True(PubRun.Shows("Throws stars at random cubes."));
            GameRun.Click("pets/NINJA_SQUID", "UnshowInfo");
            Assert.False(PubRun.Shows("Ninja Squid"));

            GameRun.Click("NINJA_SQUID", "OnToggleEquip");
            Assert.True(PubRun.Shows("SLOTS: 2/2"));
            GameRun.Click("PubEquipmentScreen", "OnPlayButton", 0);
            Assert.True(PubRun.RunUntilState(DiggyCubesFlow.GameState.WaitForUserInput));

            var inLevel = Enumerable.Range(0, PubRun.Scene.UGuiHUD.GachaponViewCount())
                .Select(i => PubRun.View(i).Gachapon).Where(g => g != null).Select(g => g.GachaponId).ToArray();
            Assert.Equal(new[] { "PUFFER_FISH", "NINJA_SQUID" }, inLevel);
        }

        // The information is opened again while its window is still closing: the window stays shown.
        [Fact]
        public void PubInfoReopenedWhileClosingStaysShown()
        {
            OpenEquipment();
            GameRun.Click("pets/NINJA_SQUID", "ShowInfo");
            GameRun.Click("pets/NINJA_SQUID", "UnshowInfo", 2);
            GameRun.Click("pets/NINJA_SQUID", "ShowInfo");

            Assert.True(PubRun.Shows("Throws stars at random cubes."));
        }

        // Taken off its slot, a PUB stays home: the choice is saved when the screen is closed.
        [Fact]
        public void APubTakenOffItsSlotIsSavedUnequipped()
        {
            OpenEquipment();
            GameRun.Click("NINJA_SQUID", "OnToggleEquip");

            GameRun.Click("Slot0", "OnUnequipClicked");
            Assert.True(PubRun.Shows("SLOTS: 1/2"));
            GameRun.Click("PubEquipmentScreen", "OnCloseClicked");

            Assert.Equal(new[] { "NINJA_SQUID" }, PubRun.Profile.GetCurrentlyEquippedPubs());
        }

        // The buy-slot button opens the gold store's items: the first extra slot costs 2 gold, and the equipment
        // screen then counts 3 slots.
        [Fact]
        public void AThirdSlotIsBoughtForGold()
        {
            OpenEquipment(10);

            GameRun.Click("PubEquipmentScreen", "OnBuySlot");
            Assert.True(GameRun.IsActive("GetGold/itemShop"));
            GameRun.Click("GetGold", "BuyExtraSlot");

            Assert.Equal(3, PubRun.Profile.GetNumberOfPubSlots());
            Assert.Equal(8, PubRun.Profile.GetGold());
            Assert.True(PubRun.Shows("(3 / 5)"));
            GameRun.Click("GetGold", "CloseWindow");
            GameRun.Click("Level2", "OnCubeClicked");
            GameRun.Click("MapLevelBriefingScreen", "OnPlayClicked");
            Assert.True(PubRun.Shows("SLOTS: 1/3"));
        }

        // Short of gold no slot is bought: the store turns to its gold panel and shows the gold missing.
        [Fact]
        public void ASlotShortOfGoldIsNotBought()
        {
            OpenEquipment(1);
            GameRun.Click("PubEquipmentScreen", "OnBuySlot");

            GameRun.Click("GetGold", "BuyExtraSlot");

            Assert.Equal(2, PubRun.Profile.GetNumberOfPubSlots());
            Assert.Equal(1, PubRun.Profile.GetGold());
            Assert.False(GameRun.IsActive("GetGold/itemShop"));
            Assert.Contains(EngineHost.Screen(), s => s.ToString().EndsWith("goldNeeded: 1"));
        }
    }
}
