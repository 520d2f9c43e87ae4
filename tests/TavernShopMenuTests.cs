/*
 * Drives the island game through GameManager's public button methods and checks what the UI and
 * the saved PlayerPrefs show: tavern quests and rumours, found items and boosters, achievement
 * levels, store purchases, rewarded ads, the rate prompt, tutorials, the pause menu and starting a
 * new game. Private state is read and written by reflection through Field, SetField and Call, and
 * UI objects are looked up by slash paths through At, Text and On. Travel runs each trip frame by
 * frame and answers every road encounter. Fixed UnityEngine.Random seeds make encounters and
 * offers repeat from run to run. Store outcomes are checked in HostLog lines, which are drained
 * first so that only new lines count.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TavernShopMenuTests : GameTest
{
    [Fact]
    public void TavernQuestsAreDeliveredFoundAndBroughtBackForTheirRewards()
    {
        GameManager gm = Island(1);
        // Both field values are read before anything is accepted, so the later getter calls check
        // the very objects that AcceptQT and AcceptQS take on.
        object qt = Field<object>(gm, "qt"), qs = Field<object>(gm, "qs");
        gm.TavernPanel();
        gm.OpenInnkeeperTalk();
        Assert.True(On("Innkeeper"));
        // The quest name is built from the target town's shown name, not from its object name such
        // as Town2.
        Assert.Equal("Delivery to " + Call(qt, "GetTargetTown"), Text("Innkeeper/Transport/Name"));
        gm.AcceptQT();
        gm.AcceptQS();
        Assert.Equal("Accepted", Text("Innkeeper/Transport/Button"));
        Assert.True(On("ActiveQuest/Search"));
        gm.CloseInnkeeperTalk();
        gm.TavernPanel();
        // The package getter returns a goods index. Buying one unit of that good gives the
        // delivery something to consume, since cargo is back at 0/30 once the quest is done.
        int good = (int)Call(qt, "GetPackageNumber");
        gm.Buy(good);
        // Seeding just before the trip fixes which encounters happen on the road, so the cargo
        // still holds exactly one unit on arrival.
        UnityEngine.Random.InitState(1);
        // TownOf turns the quest's shown town name into the object name that Travel clicks.
        Travel(gm, TownOf(gm, (string)Call(qt, "GetTargetTown")));
        Assert.Equal(1, Field<int[]>(gm, "ownedGoods")[good]);
        int gold = Gold(gm);
        gm.TavernPanel();
        Assert.True(On("QTCompleted"));
        gm.CompleteQuestSuccessfully("QT");
        // The reward is checked as a difference from the gold counted after the trip, so any gold
        // won or lost on the road does not matter.
        Assert.Equal(gold + (int)Call(qt, "GetReward"), Gold(gm));
        Assert.Equal("0/30", Shown("CargoText"));
        // Completing the quest raises the quest counter, and the achievement line shows the new
        // count with its level.
        Assert.Equal("Quests completed: 1 - Helper", Shown("QuestsAchievementText"));
        Assert.False(On("QTCompleted"));
        gm.TavernPanel();

        Travel(gm, TownOf(gm, (string)Call(qs, "GetTargetTown")));
        gm.TavernPanel();
        Assert.True(On("QSMilestone"));
        // Reaching the search target turns the quest around. Its target text now points back to
        // Dimask, the shown name of Town1 where the quest was taken.
        gm.CompleteMilestoneQS();
        Assert.Equal("Bring " + Call(qs, "GetPackage") + " back to Dimask.", Text("ActiveQuest/Search/Target"));
        gm.TavernPanel();
        Travel(gm, "Town1");
        gm.TavernPanel();
        Assert.True(On("QSCompleted"));
        gold = Gold(gm);
        gm.CompleteQuestSuccessfully("QS");
        Assert.Equal(gold + (int)Call(qs, "GetReward"), Gold(gm));
        Assert.Equal("Quests completed: 2 - Helper", Shown("QuestsAchievementText"));
        // Once the search quest is handed in, its entry in the active quest list is hidden.
        Assert.False(On("ActiveQuest/Search"));
    }

    [Fact]
    public void OnlyOneQuestOfEachKindIsActiveUntilItIsAborted()
    {
        GameManager gm = Island(1);
        gm.TavernPanel();
        gm.OpenInnkeeperTalk();
        gm.AcceptQT();
        gm.AcceptQS();
        object first = Field<object>(gm, "activeTransportQuest");
        // A second transport quest is refused with a console notice while one is active, and the
        // held quest object stays the same instance.
        gm.AcceptQT();
        Assert.Equal("Finish or abandon your current quest of this kind first.", Shown("Console"));
        Assert.Same(first, Field<object>(gm, "activeTransportQuest"));
        // Aborting the transport quest leaves the search quest active, because each kind is held
        // separately.
        gm.AbortQuest("QT");
        Assert.False(On("ActiveQuest/Transport"));
        Assert.True(On("ActiveQuest/Search"));
        gm.AcceptQT();
        // After the abort, accepting takes the object currently held in the qt field.
        Assert.Same(Field<object>(gm, "qt"), Field<object>(gm, "activeTransportQuest"));
    }

    [Fact]
    public void NoQuestIsForTheTownWhereItIsOffered()
    {
        // Seed 3 fixes which quests are offered on each arrival. The checks run before each trip,
        // so they cover the start town and the first six arrivals.
        UnityEngine.Random.InitState(3);
        GameManager gm = Island(1);
        foreach (string town in new[] { "Town2", "Town1", "Town3", "Town1", "Town2", "Town1", "Town2" })
        {
            string here = Field<string>(gm, "actualTownToUser");
            Assert.NotEqual(here, Call(Field<object>(gm, "qt"), "GetTargetTown"));
            Assert.NotEqual(here, Call(Field<object>(gm, "qs"), "GetTargetTown"));
            // A search quest always starts where it is offered and must be carried somewhere else.
            Assert.Equal(here, Call(Field<object>(gm, "qs"), "GetOriginTown"));
            Travel(gm, town);
        }
    }

    [Fact]
    public void ARumourCostsTwentyFiveGoldAndTheInnkeeperThanksWhenHeKnowsNoMore()
    {
        GameManager gm = Island(1);
        // The innkeeper has nothing to tell in the start town yet. The 25 gold is taken anyway,
        // leaving 4975.
        gm.TellRumor();
        Assert.Equal(4975, Gold(gm));
        Assert.Equal("Thanks for the drink, but I've told you all I know.", Shown("Console"));
        UnityEngine.Random.InitState(9);
        Travel(gm, "Town2");
        int rumours = Field<int>(gm, "maxRumors"), gold = Gold(gm);
        // With seed 9, arriving in Town2 sets maxRumors to 3. The loop then asks once more than
        // that, so the fourth ask still costs 25 gold but only gets the thanks line. Gold falls by
        // 25, 50, 75 and 100.
        Assert.Equal(3, rumours);
        for (int i = 1; i <= rumours + 1; i++)
        {
            Engine.Wait(4.1f);
            gm.TellRumor();
            Assert.Equal(gold - 25 * i, Gold(gm));
            Assert.Equal(i > rumours, Shown("Console") == "Thanks for the drink, but I've told you all I know.");
            // Only the first rumour is parsed. Later ones just have their price and the thanks
            // line checked.
            if (i > 1) continue;
            // The first rumour names the highest price of a good and the town that pays it.
            Match price = Regex.Match(Shown("Console"), @"^A trader told me: (\w+) sells for (\d+) gold in (\w+)");
            // The regex groups give the good's name, the stated price and the town's shown name.
            // The good's name is turned back into an index with goodsRespectively.
            int good = Array.IndexOf(GameManager.goodsRespectively, price.Groups[1].Value);
            // Collects that good's price in each of the eleven towns, from town1Goods to
            // town11Goods, so index i belongs to the town at index i of townNames.
            int[] prices = Enumerable.Range(1, 11).Select(t => (int)Call(Field<Array>(gm, "town" + t + "Goods").GetValue(good), "GetPrice")).ToArray();
            Assert.Equal(prices.Max(), int.Parse(price.Groups[2].Value));
            // The town named in the rumour must be one that pays the highest price, found through
            // its index in townNames.
            Assert.Equal(prices.Max(), prices[Array.IndexOf(Field<string[]>(gm, "townNames"), price.Groups[3].Value)]);
        }
        Engine.Wait(4.1f);
        // With 24 gold, one short of the price, the rumour is refused and no gold is taken.
        SetField(gm, "gold", 24);
        gm.TellRumor();
        Assert.Equal(24, Gold(gm));
    }

    [Fact]
    public void ASkippedFightOnTheRoadDoesNotSilenceTheInnkeeper()
    {
        GameManager gm = Island(1);
        gm.TellRumor();
        // Seed 73 makes the trip to Town4 meet exactly one fight. Travel answers it with FightA3
        // and then SkipFightA3, and the counters show one fight won or lost.
        UnityEngine.Random.InitState(73);
        Travel(gm, "Town4");
        Stats stats = gm.GetComponent<Stats>();
        Assert.Equal(1, stats.GetFightsWon() + stats.GetFightsLost());
        Engine.Wait(4f);
        int gold = Gold(gm);
        // Even after a skipped fight, a rumour asked 4 seconds later is still sold at 25 gold.
        gm.TellRumor();
        Assert.Equal(gold - 25, Gold(gm));
    }

    [Fact]
    public void FoundItemsAreListedWithTheirBonusAndTheBoughtBoostersTicked()
    {
        GameManager gm = TwoItems();
        GameObject[] slots = Field<GameObject[]>(gm, "UIItemsSlotsBanner");
        // Each filled slot shows the item name and its party bonus, and the third slot stays
        // hidden with only two items found.
        Assert.Equal("King's Cloak: party defense +0.2", Text(slots[0], "Text"));
        Assert.Equal("Crystal Ball: party attack +0.2", Text(slots[1], "Text"));
        Assert.False(slots[2].activeSelf);
        Assert.Equal("0.2", Shown("PartyDefenseText"));
        Assert.Equal("0.2", Shown("PartyAttackText"));
        gm.ShowDiscardItemPanel(0);
        Assert.True(On(slots[0], "DiscardQuestion"));
        // Only one discard question is open at a time. Opening it on slot 1 closes it on slot 0
        // and shows that slot's text again.
        gm.ShowDiscardItemPanel(1);
        Assert.False(On(slots[0], "DiscardQuestion"));
        Assert.True(On(slots[0], "Text"));
        Assert.True(On(slots[1], "DiscardQuestion"));
        gm.NoDiscard(1);
        Assert.False(On(slots[1], "DiscardQuestion"));

        gm.EnchantedItems();
        Assert.True(On("EnchantedItemsPanelBanner"));
        Assert.False(On("ItemsPanelBanner"));
        Transform boosters = At("EnchantedItemsPanelBanner/ScrollPanel").transform;
        // Of the five booster entries, only the third is ticked, which matches the chance-to-find
        // booster bought in TwoItems.
        Assert.Equal(new[] { "no-item", "no-item", "tick", "no-item", "no-item" },
            Enumerable.Range(1, 5).Select(i => boosters.Find("Item (" + i + ")/Image").GetComponent<Image>().sprite.name));
        gm.Items();
        Assert.True(On("ItemsPanelBanner"));
        Assert.False(On("EnchantedItemsPanelBanner"));
    }

    [Fact]
    public void ADiscardedItemShiftsTheNextOnesUp()
    {
        GameManager gm = TwoItems();
        GameObject[] slots = Field<GameObject[]>(gm, "UIItemsSlotsBanner");
        gm.ShowDiscardItemPanel(0);
        // Discarding moves the Crystal Ball up into slot 0 and removes the cloak's defense bonus.
        gm.DiscardItem(0);
        Assert.Equal("Crystal Ball: party attack +0.2", Text(slots[0], "Text"));
        Assert.False(On(slots[0], "DiscardQuestion"));
        Assert.False(slots[1].activeSelf);
        Assert.Equal("0", Shown("PartyDefenseText"));
        Assert.Equal("0.2", Shown("PartyAttackText"));
        gm.DiscardItem(0);
        Assert.False(slots[0].activeSelf);
        // With no items left, the achievements panel shows its NoItem placeholder in the banner
        // scroll view.
        Assert.True(On("AchievementsPanel/ScrollViewRegularBanner/NoItem"));
        Assert.Equal("0", Shown("PartyAttackText"));
    }

    [Fact]
    public void AchievementsShowEachCounterWithItsLevel()
    {
        // The overall counters are saved before the island loads, so the panel shows them as they
        // stand.
        PlayerPrefs.SetInt("OverallProfit", 50000);
        PlayerPrefs.SetInt("OverallTravels", 99);
        PlayerPrefs.SetInt("OverallQuests", 20);
        PlayerPrefs.SetInt("OverallFightsWon", 4);
        PlayerPrefs.SetInt("OverallFightsLost", 100);
        GameManager gm = Island(1);
        gm.AchievementsPanel();
        Assert.True(On("AchievementsPanel"));
        Assert.Equal("Income: 50000 - Merchant", Shown("ProfitAchievementText"));
        Assert.Equal("Travels: 99 - Traveller", Shown("TravelsAchievementText"));
        Assert.Equal("Quests completed: 20 - Adventurer", Shown("QuestsAchievementText"));
        Assert.Equal("Fights won: 4 - Brawler", Shown("FightsWonAchievementText"));
        Assert.Equal("Fights lost: 100 - Bandits' Best Friend", Shown("FightsLostAchievementText"));
        Travel(gm, "Town2");
        // The one trip takes travels from 99 to 100, which moves the level from Traveller to
        // Pathfinder.
        Assert.Equal("Travels: 100 - Pathfinder", Shown("TravelsAchievementText"));
        gm.OpenAchievementsScrollView();
        Assert.True(On("AchievementsScrollViewBanner"));
        gm.CloseAchievementsScrollView();
        Assert.False(On("AchievementsScrollViewBanner"));
    }

    [Fact]
    public void TheGoldShopAsksTheStoreWhichDeclinesUntilATestPays()
    {
        GameManager gm = Island(1);
        gm.SwitchGoldShopPanel();
        Assert.True(On("GoldShopPanel"));
        // The Show Ad label of 400 matches the gold a rewarded ad pays outside the ad offer.
        Assert.Equal(new[] { "12000", "28000", "80000", "200000", "400" },
            new[] { "Tier I", "Tier II", "Tier III", "Tier IV", "Show Ad" }.Select(b => Text("GoldShopPanel/" + b + " Button/Text")));
        string[] buttons = { "IAP_Buy100ChanceToFlee", "IAP_BuyMercenariesBooster50", "IAP_BuyChanceToFindNormalBooster", "IAP_BuyDoubleIncome",
            "IAP_BuyCaravanSpeedBooster", "IAP_BuyGoldTier1", "IAP_BuyGoldTier2", "IAP_BuyGoldTier3", "IAP_BuyGoldTier4" };
        // Drains old log lines so that the count below sees only these purchase attempts.
        HostLog.Drain();
        foreach (string button in buttons) Press(gm, button);
        PurchaseManager.Instance.BuyRemoveBanner();
        Engine.Frame();
        // Ten purchases were tried, the nine buttons plus the banner removal. Each is declined by
        // the store until TestPays is set, and gold stays at 5000.
        Assert.Equal(10, HostLog.Drain().Count(line => line.EndsWith("PurchaseFailureReason: PaymentDeclined")));
        Assert.Equal(5000, Gold(gm));
        Assert.False(On("ThankYouPanel"));

        UnityPurchasing.TestPays = true;
        // With TestPays set, the purchase goes through. The product is marked in PlayerPrefs, the
        // thank-you panel opens and the caravan speed changes. The expected text keeps the float
        // rounding digits exactly.
        gm.IAP_BuyCaravanSpeedBooster();
        Assert.True(PlayerPrefs.HasKey("ProductBoughtCaravanSpeedBooster"));
        Assert.True(On("ThankYouPanel"));
        Assert.Equal("0.90000004", Shown("CaravanSpeedText"));
        gm.CloseThankYouScreen();
        gm.IAP_Buy100ChanceToFlee();
        Assert.Equal("100%", Shown("PartyChanceToFleeText"));
        gm.CloseThankYouScreen();
        // Removing the banner hides the last banner view and switches the layout to the no-banner
        // scroll view.
        PurchaseManager.Instance.BuyRemoveBanner();
        Assert.False(GoogleMobileAds.Api.BannerView.Last.IsShown);
        Assert.False(gm.ShowingBanner);
        Assert.True(On("ScrollViewNoBanner"));

        // Restoring brings back only the product that has a receipt: double income is marked, the
        // mercenaries booster is not.
        UnityPurchasing.TestGiveReceipt("doubleincome");
        gm.RestorePurchases();
        Assert.True(PlayerPrefs.HasKey("ProductBoughtDoubleIncome"));
        Assert.False(PlayerPrefs.HasKey("ProductBoughtMercenariesBooster50"));
    }

    [Fact]
    public void ABoughtBoosterIsRefusedWithItsNotice()
    {
        GameManager gm = Island(1);
        UnityPurchasing.TestPays = true;
        foreach (string booster in new[] { "100ChanceToFlee", "MercenariesBooster50", "ChanceToFindNormalBooster", "DoubleIncome", "CaravanSpeedBooster" })
        {
            Press(gm, "IAP_Buy" + booster);
            gm.CloseThankYouScreen();
            // Waits 3.1 seconds after each purchase before pressing the same booster again.
            Engine.Wait(3.1f);
            HostLog.Drain();
            Press(gm, "IAP_Buy" + booster);
            Engine.Frame();
            Assert.Equal("You already own this.", Shown("Console"));
            Assert.False(On("ThankYouPanel"));
            // The second press is refused before the store is asked. No purchase is logged and no
            // thank-you panel opens.
            Assert.DoesNotContain(HostLog.Drain(), line => line.Contains("Purchasing product"));
        }
    }

    [Fact]
    public void EachGoldTierPaysItsAmountTimesTheUnlockedGoods()
    {
        // A saved profit of 20000 unlocks five goods at load, and each gold tier is multiplied by
        // that count.
        PlayerPrefs.SetInt("OverallProfit", 20000);
        PlayerPrefs.SetInt("FictionalProfit", 20000);
        GameManager gm = Island(1);
        Assert.Equal(5, Field<int>(gm, "unlockedMerchandises"));
        UnityPurchasing.TestPays = true;
        int gold = Gold(gm);
        foreach (int tier in new[] { 1, 2, 3, 4 })
        {
            Press(gm, "IAP_BuyGoldTier" + tier);
            // The tiers pay 3000, 7000, 20000 and 50000 times 5. Gold goes 5000, 20000, 55000,
            // 155000, 405000.
            Assert.Equal(gold += new[] { 3000, 7000, 20000, 50000 }[tier - 1] * 5, Gold(gm));
            Assert.True(On("ThankYouPanel"));
            gm.CloseThankYouScreen();
        }
        // The new gold is saved to Gold1 right away, without quitting.
        Assert.Equal(gold, PlayerPrefs.GetInt("Gold1"));
    }

    [Fact]
    public void ARewardedAdGivesGoldAndAfterSixMinutesTheAdOfferOpens()
    {
        GameManager gm = Island(1);
        gm.ShowRewardedAd();
        // Outside the offer, a rewarded ad pays 400, so gold goes from 5000 to 5400.
        Assert.Equal(5400, Gold(gm));
        Assert.Equal("Thanks for watching! Your gold has been added.", Shown("Console"));
        SetField(gm, "timeSinceLastAd", 359f);
        // timeSinceLastAd starts at 359 seconds. After 0.9 seconds more it is still below 360 and
        // the offer is closed. After another 0.2 seconds it has passed 360 and the offer opens and
        // pauses the game.
        Engine.Wait(0.9f);
        Assert.False(On("AdQuestPanel"));
        Engine.Wait(0.2f);
        Assert.True(On("AdQuestPanel"));
        Assert.Equal("Watch a short ad and get 800 gold?", Text("AdQuestPanel/Text"));
        Assert.Equal(0f, Time.timeScale);
        gm.RejectRewardedAdQuest();
        Assert.False(On("AdQuestPanel"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void TheAdOfferPaysDoubleOnlyWhileItIsOpen()
    {
        GameManager gm = Island(1);
        // Set to exactly 360 seconds, the offer opens after one frame. An ad watched while it is
        // open pays 800, taking 5000 to 5800.
        SetField(gm, "timeSinceLastAd", 360f);
        Engine.Frame();
        gm.ShowRewardedAd();
        Assert.Equal(5800, Gold(gm));
        gm.RejectRewardedAdQuest();
        // The offer is opened again and turned down first, so the ad after it pays the normal 400:
        // 5800 to 6200.
        SetField(gm, "timeSinceLastAd", 360f);
        Engine.Frame();
        gm.RejectRewardedAdQuest();
        gm.ShowRewardedAd();
        Assert.Equal(6200, Gold(gm));
    }

    [Fact]
    public void TheRatePromptOpensFromFiveThousandProfitAndRateOpensTheStorePage()
    {
        GameManager gm = Island(1);
        Stats stats = gm.GetComponent<Stats>();
        // The prompt opens from a profit of 5000: it stays shut at 4999 and opens at 5000.
        stats.SetOverallProfit(4999, false);
        gm.ShowRatePanel();
        Assert.False(On("RatePanel"));
        stats.SetOverallProfit(5000, false);
        gm.ShowRatePanel();
        Assert.True(On("RatePanel"));
        Assert.Equal("You have already earned 5000 gold!\nEnjoying the game? Please take a moment to rate it.", Text("RatePanel/Text"));
        Assert.Equal(0f, Time.timeScale);
        gm.RateRefuse();
        Assert.False(On("RatePanel"));
        Assert.Equal(1f, Time.timeScale);
        gm.ShowRatePanel();
        HostLog.Drain();
        gm.Rate();
        // Rate logs a request to open appstoreLink, closes the panel and saves GameRated as
        // "true".
        Assert.Contains("open URL " + Field<string>(gm, "appstoreLink"), HostLog.Drain());
        Assert.False(On("RatePanel"));
        Assert.Equal("true", PlayerPrefs.GetString("GameRated"));
    }

    [Fact]
    public void TutorialsTypeThemselvesOutAndAreRememberedWhenClosed()
    {
        GameManager gm = Island(1);
        Text map = At("MapPanel/TutorialPanel").GetComponentInChildren<Text>();
        gm.MapTutorial();
        Engine.Wait(0.1f);
        // After 0.1 seconds only the first three letters are typed.
        Assert.Equal("Thi", map.text);
        // Skipping shows the start of the text at once. After another second the text ends with
        // its closing phrase.
        gm.SkipTutorialTextAnimation();
        Assert.StartsWith("This is the island map.", map.text);
        Engine.Wait(1f);
        Assert.EndsWith("wait on the road.", map.text);
        gm.NextMapTutorial();
        Assert.True(On("MapPanel/TutorialPanel2") && !On("MapPanel/TutorialPanel"));
        gm.CloseMapTutorial();
        // Closing keeps the second page's text and saves the MapTutorial key, so the tutorial
        // counts as seen.
        Assert.StartsWith("Prices in green", Text("MapPanel/TutorialPanel2/Text"));
        Assert.False(On("MapPanel/TutorialPanel2"));
        Assert.True(PlayerPrefs.HasKey("MapTutorial"));
        // Each panel's tutorial is opened by name through Press. After 0.2 seconds of typing, a
        // skip must add more than 50 characters. Closing it hides the panel and saves the key
        // named panel plus Tutorial.
        foreach (string panel in new[] { "Achievements", "Caravan", "Mercenaries", "Marketplace", "Tavern" })
        {
            Press(gm, panel + "Panel");
            Press(gm, panel + "Tutorial");
            GameObject tutorial = At(panel + "Panel/TutorialPanel");
            Assert.True(tutorial.activeSelf);
            Engine.Wait(0.2f);
            string typed = tutorial.GetComponentInChildren<Text>().text;
            gm.SkipTutorialTextAnimation();
            Assert.True(tutorial.GetComponentInChildren<Text>().text.Length > typed.Length + 50, panel);
            Press(gm, "Close" + panel + "Tutorial");
            Assert.False(tutorial.activeSelf);
            Assert.True(PlayerPrefs.HasKey(panel + "Tutorial"));
            Press(gm, panel + "Panel");
        }

        // Left while still typing and opened again, a tutorial types out once, from the start.
        gm.MapTutorial();
        Engine.Wait(0.1f);
        gm.NextMapTutorial();
        gm.CloseMapTutorial();
        gm.MapTutorial();
        gm.TavernPanel();
        gm.TavernTutorial();
        Engine.Wait(0.1f);
        gm.CloseTavernTutorial();
        gm.TavernTutorial();
        Engine.Wait(15f);
        Assert.Equal(Field<string>(gm, "STRING_TUTORIAL_MAP"), map.text);
        Assert.Equal(Field<string>(gm, "STRING_TUTORIAL_TAVERN"), At("TavernPanel/TutorialPanel").GetComponentInChildren<Text>().text);
    }

    [Fact]
    public void ThePauseMenuPausesMutesAndQuitsWithASave()
    {
        GameManager gm = Island(1);
        GameMenu menu = gm.GetComponent<GameMenu>();
        // The menu pauses by setting timeScale to 0, and Resume sets it back to 1.
        menu.ShowMenu();
        Assert.True(On("MenuAndroid"));
        Assert.Equal(0f, Time.timeScale);
        menu.MuteMusic();
        menu.MuteSound();
        Assert.True(AudioManager.instance.IsMusicMuted() && AudioManager.instance.IsSoundMuted());
        // A muted music button is drawn at half alpha, and at full alpha once unmuted.
        Assert.Equal(0.5f, At("MenuAndroid/GameMenuBG/Music").GetComponent<Image>().color.a);
        menu.MuteMusic();
        Assert.False(AudioManager.instance.IsMusicMuted());
        Assert.Equal(1f, At("MenuAndroid/GameMenuBG/Music").GetComponent<Image>().color.a);
        menu.ShowCredits();
        Assert.True(On("CreditsPanel"));
        menu.ShowCredits();
        Assert.False(On("CreditsPanel"));
        menu.NewGame();
        Assert.True(On("NewGameWarning"));
        menu.NewGameReject();
        Assert.False(On("NewGameWarning"));
        menu.Resume();
        Assert.False(On("MenuAndroid"));
        Assert.Equal(1f, Time.timeScale);

        // Ten units of good 0 are bought before quitting. The reload then shows 10/30 cargo, so
        // quitting saved cargo as well as gold.
        gm.Buyx10(0);
        menu.ShowMenu();
        menu.QuitQuestion();
        Assert.True(On("QuitD"));
        int gold = Gold(gm);
        menu.Quit();
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        Assert.Equal(gold, PlayerPrefs.GetInt("Gold1"));
        gm = Island(1);
        Assert.Equal(gold, Gold(gm));
        Assert.Equal("10/30", Shown("CargoText"));
    }

    [Fact]
    public void NewGameConfirmClearsOnlyThisIslandsSave()
    {
        GameManager gm = Island(1);
        Travel(gm, "Town2");
        // Keys ending in 2 belong to island 2. They are set here to check that confirming a new
        // game on island 1 removes only keys ending in 1.
        PlayerPrefs.SetInt("Gold2", 1234);
        PlayerPrefs.SetInt("Town1GrainPrice2", 33);
        GameMenu menu = gm.GetComponent<GameMenu>();
        menu.ShowMenu();
        menu.NewGame();
        menu.NewGameConfirm();
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        foreach (string key in new[] { "Gold1", "Cargo1", "ActualTown1", "Town1GrainPrice1", "OwnedGrain1", "Merc01Name1", "Item01Name1", "MaxRumors1" })
            Assert.False(PlayerPrefs.HasKey(key), key);
        Assert.Equal(1234, PlayerPrefs.GetInt("Gold2"));
        Assert.Equal(33, PlayerPrefs.GetInt("Town1GrainPrice2"));
        // Overall counters survive: the single trip before the reset still counts in
        // OverallTravels.
        Assert.Equal(1, PlayerPrefs.GetInt("OverallTravels"));
        Assert.True(PlayerPrefs.HasKey("Island1"));
        gm = Island(1);
        Assert.Equal("5000", Shown("GoldText"));
        Assert.Equal("Dimask", Field<string>(gm, "actualTownToUser"));
    }

    // Two items found in crates on the road, with the chance-to-find booster bought (paid by the test).
    private GameManager TwoItems()
    {
        // Up to 20 trips alternate between Town9 and Town1, opening crates with YesA1, and stop
        // once a second item is held. If none turns up, the last state is returned as it is.
        GameManager gm = Island(1);
        UnityPurchasing.TestPays = true;
        gm.IAP_BuyChanceToFindNormalBooster();
        gm.CloseThankYouScreen();
        UnityEngine.Random.InitState(1);
        for (int trip = 0; trip < 20 && Field<Array>(gm, "ownedItems").GetValue(1) == null; trip++)
            Travel(gm, trip % 2 == 0 ? "Town9" : "Town1", "YesA1");
        return gm;
    }

    /// <summary>
    /// Finds the method by name alone and invokes it with no arguments, so it suits only
    /// parameterless getters.
    /// </summary>
    private static object Call(object owner, string method) => owner.GetType().GetMethod(method).Invoke(owner, null);
    /// <summary>
    /// Type.EmptyTypes selects the parameterless overload, so a button method with overloads still
    /// resolves.
    /// </summary>
    private static void Press(object behaviour, string method) => behaviour.GetType().GetMethod(method, Type.EmptyTypes).Invoke(behaviour, null);

    // The object at that path below the (first) object named by the path's first part.
    private static GameObject At(string path)
    {
        // Splits at the first slash only. Transform.Find then takes the rest as a path, so deeper
        // children resolve in one call.
        string[] parts = path.Split('/', 2);
        return parts.Length == 1 ? Named(path) : Named(parts[0]).transform.Find(parts[1]).gameObject;
    }

    private static string Text(string path) => At(path).GetComponent<Text>().text;
    private static string Text(GameObject owner, string child) => owner.transform.Find(child).GetComponent<Text>().text;
    private static bool On(string path) => At(path).activeSelf;
    private static bool On(GameObject owner, string child) => owner.transform.Find(child).gameObject.activeSelf;
    private static int Gold(GameManager gm) => Field<int>(gm, "gold");
    /// <summary>
    /// Shown names map to object names by position in townNames, plus one: index 0 gives Town1. A
    /// name not in the list gives Town0.
    /// </summary>
    private static string TownOf(GameManager gm, string shownName) => "Town" + (Array.IndexOf(Field<string[]>(gm, "townNames"), shownName) + 1);

    // Sets off to that town and lets the trip run, answering each encounter on the road.
    private static void Travel(GameManager gm, string town, string crates = "NoA1")
    {
        // The town is clicked before TravelTo and its info box is closed after the trip, the same
        // order as a player would follow.
        gm.TownClick(Named(town).GetComponent<Image>());
        gm.TravelTo(town);
        GameObject road = gm.travelPanel;
        // Runs up to 3000 frames while the travel panel stays open, checking after each frame for
        // any encounter that is showing.
        for (int i = 0; i < 3000 && gm.travelPanel.activeSelf; i++)
        {
            Engine.Frame();
            // The crates argument names the GameManager method that answers the crate encounter:
            // NoA1 by default, YesA1 from TwoItems.
            if (On(road, "Accident01")) { Press(gm, crates); gm.CloseA1(); }
            if (On(road, "Accident02")) { gm.LeaveA2(); gm.CloseA2(); }
            if (On(road, "Accident03"))
            {
                gm.FleeA3();
                // If fleeing fails and a fight is forced, the fight is started and then skipped so
                // the trip can go on.
                if (On(road, "Accident03/Second/MustFight")) { gm.FightA3(); gm.SkipFightA3(); }
                gm.CloseA3();
            }
            if (On(road, "Accident04")) gm.CloseA4();
            if (On(road, "Accident05")) { gm.LetA5(); gm.CloseA5(); }
        }
        gm.CloseTownInfo(Named(town).GetComponent<Image>());
    }
}
