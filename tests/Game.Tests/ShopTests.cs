/*
 * Checks the shop: gem spending, duplicate summons, paid packs through a test store, the
 * collection screens with their counts and badges, and the class pool for each crown threshold.
 * Leader builds a saved leader at full life from a LeaderData row, and AllLeaders reads the leader
 * table from the Resources prefab. Tests start from a crafted save in-process, or run a click
 * script in a new folder, then read back the saved GlobalSave.
 */
using System.Linq;
using com.pelnerix.dts;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class ShopTests
    {
        static void Click(string line)
        {
            Example.Clicks.Run(line);
        }

        /// <summary>
        /// Life starts at LifeMax. Level and XP default to 1 and 0.
        /// </summary>
        static GlobalSave.Types.LeaderGenerated Leader(LeaderData data, int level = 1, int xp = 0)
        {
            return new GlobalSave.Types.LeaderGenerated
            {
                Type = data.LeaderType, HeroClass = (int)data.Class, Name = data.Name, Capacity = (int)data.Capacity,
                LifeMax = data.LifeMax, Life = data.LifeMax, Attack = data.Attack, Level = level, Xp = xp,
            };
        }

        static LeaderData[] AllLeaders()
        {
            return Resources.Load<GameObject>("Managers/LeaderInformations").GetComponent<LeaderInformations>().LeadersInfos.ToArray();
        }

        [Fact]
        public void ShopSpendsGemsOnLeadersRefusesBelowThePriceAndGrantsNoUnpaidPack()
        {
            string folder = GameHost.NewSaveFolder();
            // The folder starts with no save. ClickCheat adds the 1000 gems that the final balance
            // is computed from.
            string output = GameHost.Run(folder,
                "wait 3",
                "call MainMenuScene.ClickCheat",
                "call MainMenuScene.OnClickShowShop",
                "call ShopCanvas.ShowSummon",
                "call ShopCanvas.BuyLootBoxLeader 0",
                "wait 2",
                "call LeaderLootCanvas.Close",
                "wait 0.2",
                "call ShopCanvas.BuyLootBoxLeader 1",
                "call CanvasConfirmation.OkButton.onClick.Invoke",
                "call ShopCanvas.HideSummon",
                "call ShopCanvas.ClickBuyStarterPack",
                "call ShopCanvas.OnClickBuyDailyLeader",
                "call GemButton.OnClickBuy",
                "call ShopPanel.OnClickBuy",
                "call ShopCanvas.Close");

            // Output lines starting with "! " are not allowed anywhere in the run.
            Assert.DoesNotContain("! ", output);
            Assert.DoesNotContain("Exception", output);
            Assert.Contains("Analytics BuyLeader 0", output);
            // Box 1 is refused when the gems fall short of its price, so no purchase event is
            // logged for it.
            Assert.DoesNotContain("Analytics BuyLeader 1", output);
            // Without a store, each paid product fails with PurchasingUnavailable, and none of the
            // pack flags are set.
            Assert.Contains("Purchase of starter_pack failed: PurchasingUnavailable", output);
            Assert.Contains("Purchase of daily_leader failed: PurchasingUnavailable", output);
            Assert.Contains("Purchase of gems_pack_1 failed: PurchasingUnavailable", output);
            GlobalSave save = GameHost.GlobalOf(folder);
            // The expected balance is 1000 - 300 - 100 = 600.
            Assert.Equal(1000 - 300 - 100, save.Gems);
            Assert.Equal(2, save.LeadersUnlocked.Count);
            Assert.Contains(save.LeadersUnlocked, l => l.HeroClass == (int)HeroClass.Warrior);
            Assert.False(save.StarterPackBought || save.DailyHeroBought || save.NoAds);
        }

        [Fact]
        public void DuplicateSummonSharesItsXPAmongTheLeadersAndLevelsThemUp()
        {
            HeroClass[] firstClasses = { HeroClass.Warrior, HeroClass.FireMagician, HeroClass.Archer, HeroClass.Healer, HeroClass.Barbarian, HeroClass.Merchant };
            LeaderData[] baseClasses = AllLeaders().Where(l => firstClasses.Contains(l.Class)).ToArray();
            var save = new GlobalSave { GameVersion = 104, TutorialStep = int.MaxValue, Gems = 300 };
            // The first leader starts at level 1 with 99 XP and is expected to reach level 2 from
            // its share.
            save.LeadersUnlocked.Add(Leader(baseClasses[0], 1, 99));
            // A leader at MaxLevel is expected to keep its 5000 XP unchanged.
            save.LeadersUnlocked.Add(Leader(baseClasses[1], LeadersGenerator.MaxLevel, 5000));
            save.LeadersUnlocked.AddRange(baseClasses.Skip(2).Select(l => Leader(l)));
            // 300 gems pay for exactly one box, leaving 0. Every class the box can roll is already
            // owned, so it gives a duplicate.
            GameHost.StartGame(save);

            Click("call MainMenuScene.OnClickShowShop");
            Click("call ShopCanvas.BuyLootBoxLeader 0");
            Engine.Wait(5f);

            string message = Object.FindObjectOfType<CanvasConfirmation>().Description.text;
            // The XP amount is taken as all the digits in the confirmation text.
            int shown = int.Parse(new string(message.Where(char.IsDigit).ToArray()));
            Assert.Contains(shown, new[] { 50, 100, 200 });
            GlobalSave after = GameHost.GlobalOf(Application.persistentDataPath);
            Assert.Equal(0, after.Gems);
            Assert.Equal(baseClasses.Length, after.LeadersUnlocked.Count);
            // The shown XP is split over all leaders but one. Example: 100 / (6 - 1) = 20 for
            // each.
            int share = shown / (baseClasses.Length - 1);
            var byType = after.LeadersUnlocked.ToDictionary(l => l.Type);
            Assert.Equal(2, byType[baseClasses[0].LeaderType].Level);
            Assert.Equal(baseClasses[0].LifeMax + baseClasses[0].LifePerLevel, byType[baseClasses[0].LeaderType].LifeMax);
            Assert.Equal(5000, byType[baseClasses[1].LeaderType].Xp);
            Assert.All(baseClasses.Skip(2), l => Assert.Equal(share, byType[l.LeaderType].Xp));
        }

        [Fact]
        public void PaidPacksGrantTheirLeadersAndGemsAndAreRevealedInTurn()
        {
            GameHost.StartGame(new GlobalSave { GameVersion = 104, TutorialStep = int.MaxValue });
            Click("call MainMenuScene.OnClickShowShop");
            ShopCanvas shop = Object.FindObjectOfType<ShopCanvas>();
            Assert.Equal("-", shop.StarterPackPriceText.TextPrice.text);
            int dailyHero = PlayerGameplay.Instance.DailyHeroType;

            // The test store answers paid only inside the try. The finally resets it so later
            // tests see an unpaid store.
            TestStore.AnswerPaid = true;
            try
            {
                Click("call ShopCanvas.ClickBuyStarterPack");
                int revealed = 0;
                // Each pass waits up to three seconds for a loot screen and closes it. The loop
                // ends when no loot screen appears, which counts the revealed leaders.
                while (Engine.WaitFor(() => Object.FindObjectOfType<LeaderLootCanvas>() != null, 3f))
                {
                    revealed++;
                    Click("call LeaderLootCanvas.Close");
                }
                Click("call ShopCanvas.OnClickBuyDailyLeader");
                Click("call GemButton#2.OnClickBuy");
                Assert.Equal(3, revealed);
            }
            finally
            {
                TestStore.AnswerPaid = false;
            }

            GlobalSave save = GameHost.GlobalOf(Application.persistentDataPath);
            // The expected gems are 5000 + 6000.
            Assert.Equal(5000 + 6000, save.Gems);
            Assert.Equal(4, save.LeadersUnlocked.Select(l => l.Type).Distinct().Count());
            Assert.Contains(save.LeadersUnlocked, l => l.Type == dailyHero);
            Assert.True(save.StarterPackBought && save.NoAds && save.DailyHeroBought);
            // Once bought, the starter pack section is hidden.
            Assert.False(shop.ParentStarterPack.activeSelf);
        }

        [Fact]
        public void CollectionsShowCountsAndTilesAndClearTheirBadges()
        {
            var save = new GlobalSave { GameVersion = 104, TutorialStep = int.MaxValue, Gems = 300 };
            save.LeadersUnlocked.Add(Leader(AllLeaders().First(l => l.Class == HeroClass.Archer)));
            save.CollectionEnemies.Add(new GlobalSave.Types.CollectionEnemy { Type = (int)EnemyType.Snake, KillCount = 3 });
            GameHost.StartGame(save);
            Click("call MainMenuScene.OnClickShowShop");
            Click("call ShopCanvas.BuyLootBoxLeader 0");
            Assert.True(Engine.WaitFor(() => Object.FindObjectOfType<LeaderLootCanvas>() != null, 3f));
            Click("call LeaderLootCanvas.Close");
            Click("call ShopCanvas.Close");
            // The summon is recorded as exactly one new leader class.
            HeroClass summoned = Assert.Single(PlayerGameplay.Instance.NewLeader);
            PlayerGameplay.Instance.AddEncounter(Encounter.EncounterType.NormalFight, EnemyType.Gobelin);
            PlayerGameplay.Instance.IncreaseCollectionItemGetCount(ItemsManager.Instance.ItemTypes.First(i => i.IsRelic));
            Click("call MainMenuScene.RefreshPastille");
            // Inactive badges are included, so a hidden badge can still be looked up by its type.
            var badges = MainMenuScene.Instance.MainCanvas.GetComponentsInChildren<PastilleBtnIndicator>(true).ToDictionary(b => b.PastilleType, b => b.Visual);
            Assert.True(badges[PastilleType.HEROES].activeSelf && badges[PastilleType.COLLECTION].activeSelf);

            Click("call MainMenuScene.OnClickShowLeader");
            ClassInventoryCanvas heroes = Object.FindObjectOfType<ClassInventoryCanvas>();
            // Two leaders are owned: the Archer from the save and the summoned one.
            Assert.Equal("2 / " + LeaderInformations.Instance.LeadersInfos.Count, heroes.TextCount.text);
            Assert.Equal(HeroesTranslation.GetClassName(summoned), heroes.TextClassName.text);
            Assert.Equal(6, heroes.ParentLeaders.childCount);
            // Opening the leader screen clears the new-leader list, and the heroes badge is hidden
            // afterwards.
            Assert.Empty(PlayerGameplay.Instance.NewLeader);
            // Exactly one leader tile button is expected to have a non-black image. Clicking it
            // opens the summoned leader's details.
            heroes.ParentLeaders.GetComponentsInChildren<UnityEngine.UI.Button>().Single(b => b.GetComponent<UnityEngine.UI.Image>().color != Color.black).onClick.Invoke();
            Assert.Equal(PlayerGameplay.Instance.LeadersUnlocked.Single(l => l.HeroClass == summoned).Name, heroes.LeaderInfo.TextName.text);
            Click("call ClassInventoryCanvas.HideLeader");
            Assert.False(heroes.LeaderInfo.gameObject.activeSelf);
            Click("call ClassInventoryCanvas.OnClickBack");

            Click("call MainMenuScene.OnClickCollection");
            Assert.True(badges[PastilleType.BESTIAIRE].activeSelf && badges[PastilleType.ITEMS].activeSelf);
            Click("call MainMenuScene.OnClickBestiary");
            Engine.Wait(0.3f);
            EnemiesInventory bestiary = Object.FindObjectOfType<EnemiesInventory>();
            // Two enemies are known: the Snake from the save and the Gobelin from the added
            // encounter.
            Assert.Equal("2 / " + bestiary.ParentContent.childCount, bestiary.TextCount.text);
            Click("call EnemiesInventory.OnClickBack");
            Engine.Wait(0.3f);

            Click("call MainMenuScene.OnClickArmory");
            Engine.Wait(0.3f);
            ItemsInventory armory = Object.FindObjectOfType<ItemsInventory>();
            // One item is known, the relic that was counted above.
            Assert.Equal("1 / " + armory.ParentContent.childCount, armory.TextCount.text);
            Click("call ItemsInventory.OnClickBack");
            Engine.Wait(0.3f);
            Click("call MainMenuScene.OnClickCollectionBack");

            // All three screens are destroyed, the UI accepts input again, and the collection
            // badges are cleared.
            Assert.True(bestiary == null && armory == null && heroes == null);
            Assert.True(UIManager.Instance.IsInteractable);
            Assert.False(badges[PastilleType.HEROES].activeSelf || badges[PastilleType.BESTIAIRE].activeSelf || badges[PastilleType.ITEMS].activeSelf);
        }

        [Fact]
        public void ClassPoolGrowsWithTheCrownsOfEachChapter()
        {
            GameHost.StartGame(new GlobalSave { GameVersion = 104 });
            var counts = new System.Collections.Generic.List<int>();
            // Crowns are set at zero and at the first two chapter thresholds, and the size of the
            // class pool is recorded after each.
            foreach (int crowns in new[] { 0, AdventureManager.Instance.CrownsWanted[1], AdventureManager.Instance.CrownsWanted[2] })
            {
                PlayerGameplay.Instance.SetCrowns(crowns);
                counts.Add(ShopCanvas.GetClassPoolAvailable().Count);
            }

            // The pool grows from 6 classes to 10 and then to 12.
            Assert.Equal(new[] { 6, 10, 12 }, counts);
        }
    }
}
