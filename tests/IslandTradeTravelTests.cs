/*
 * Drives an island's GameManager through the same public methods its buttons call (buy, sell,
 * panels, town clicks, travel) and checks the results by reading the marketplace and town-info
 * Text components, and private fields through GameTest's reflection helpers. Each test starts from
 * GameTest's fresh engine and empty save file and opens an island with Island(n). Several tests
 * set a UnityEngine.Random seed before opening the island or before TravelTo, so that prices,
 * stock and the road's draws repeat from run to run. Saves are checked through PlayerPrefs keys
 * that end in the island number and are written on pause, on quit and on arrival.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The purchase state in UnityPurchasing (TestPays and the receipt set) is static, and the assembly
/// turns off parallel tests, so these tests run one at a time on that shared state.
/// </summary>
public class IslandTradeTravelTests : GameTest
{
    // A new or saved island, its panels, trade, merchandise unlocks, town info and travel.

    [Fact]
    public void ANewIslandStartsInWinterAtTown1AndIsSavedOnPauseAndQuit()
    {
        // A new island with no save starts with 5000 gold and an empty cargo of 30.
        GameManager gm = Island(1);
        Assert.Equal(5000, Field<int>(gm, "gold"));
        Assert.Equal("0/30", Shown("CargoText"));
        Assert.Equal("Winter", Field<string>(gm, "season"));
        Assert.Equal("Town1", Field<string>(gm, "actualTown"));
        // The starting prices come from the seed GameTest sets (7), so only the accepted span of
        // each price is checked.
        Assert.InRange(Price("Grain"), 28, 42);
        Assert.InRange(Price("Rubies"), 4275, 5774);
        // Opening an island writes no save; the first keys appear on pause.
        Assert.False(PlayerPrefs.HasKey("Gold1"));

        // Slot indices follow GameManager.goodsRespectively: 0 is Grain, 1 Coal, 2 Fruits, 3
        // Fishes.
        gm.Buyx10(0);
        Engine.Pause();
        // For example, with Grain at 35 the saved gold is 5000 - 350 = 4650.
        Assert.Equal(5000 - 10 * Price("Grain"), PlayerPrefs.GetInt("Gold1"));
        Assert.Equal(10, PlayerPrefs.GetInt("OwnedGrain1"));

        gm.Buy(2);
        // The gold is read after buying one fruit, so the check after Quit shows that Quit saves
        // again.
        int gold = Field<int>(gm, "gold");
        gm.GetComponent<GameMenu>().Quit();
        Engine.Frame();
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        Assert.Equal(gold, PlayerPrefs.GetInt("Gold1"));

        gm = Island(1);
        Assert.Equal(gold, Field<int>(gm, "gold"));
        // The save restores 10 grain plus 1 fruit, which is 11 of the 30 cargo slots.
        Assert.Equal("11/30", Shown("CargoText"));
        Assert.Equal("10", Market("Grain", "Owned").text);
        Assert.Equal("1", Market("Fruits", "Owned").text);
    }

    [Fact]
    public void EachPanelOpensAndClosesWithItsTabHighlighted()
    {
        GameManager gm = Island(1);
        var panels = new (Action click, string panel)[] { (gm.MarketplacePanel, "Marketplace"), (gm.CaravanPanel, "Caravan"),
            (gm.MercenariesPanel, "Mercenaries"), (gm.TavernPanel, "Tavern"), (gm.AchievementsPanel, "Achievements") };
        // Each tab opens its panel and hides the map and the date, and only the open panel's
        // banner turns black.
        foreach (var (click, panel) in panels)
        {
            click();
            Assert.True(Named(panel + "Panel").activeSelf);
            Assert.False(Named("MapPanel").activeSelf);
            Assert.False(Named("DateText").activeSelf);
            foreach (var (_, other) in panels)
                Assert.Equal(other == panel ? Color.black : Color.white, Named(other + "ButtonBanner").GetComponent<Image>().color);
        }
        // Pressing the open tab again closes its panel and brings back the map and the date.
        gm.AchievementsPanel();
        Assert.True(Named("MapPanel").activeSelf);
        Assert.False(Named("AchievementsPanel").activeSelf);
        Assert.True(Named("DateText").activeSelf);
        Assert.Equal(Color.white, Named("AchievementsButtonBanner").GetComponent<Image>().color);
        gm.MarketplacePanel();
        Assert.Equal("Dimask", Shown("ActualTownName"));
    }

    [Fact]
    public void BuyingAndSellingMoveGoldCargoAndOwnedGoods()
    {
        GameManager gm = Island(1);
        // The price and stock are read before buying, because both are random at the start.
        int coal = Price("Coal"), stock = int.Parse(Market("Coal", "Stock").text);
        gm.Buy(1);
        gm.Buyx10(1);
        Assert.Equal(5000 - 11 * coal, Field<int>(gm, "gold"));
        Assert.Equal("11", Market("Coal", "Owned").text);
        Assert.Equal((stock - 11).ToString(), Market("Coal", "Stock").text);
        // BuyMax fills the cargo that is left: 30 - 11 coal = 19 fishes.
        gm.BuyMax(3);
        Assert.Equal("30/30", Shown("CargoText"));
        Assert.Equal("19", Market("Fishes", "Owned").text);
        gm.Sell(1);
        gm.SellAll(3);
        // Selling in the same town returns what was paid: 5000 - 11*coal - 19*fish + coal +
        // 19*fish = 5000 - 10*coal, and the profit stays 0.
        Assert.Equal(5000 - 10 * coal, Field<int>(gm, "gold"));
        Assert.Equal("10/30", Shown("CargoText"));
        Assert.Equal("0", Market("Fishes", "Owned").text);
        Assert.Equal(0, gm.GetComponent<Stats>().GetOverallProfit());
    }

    [Fact]
    public void MerchandiseSlotsUnlockAtIncomeMilestonesUpToTheIslandsCount()
    {
        GameManager gm = Island(1);
        gm.MarketplacePanel();
        // On island 1 the slots after the first four show the income they unlock at, and the slots
        // from index 6 on are not traded in this town.
        Assert.Equal("Unlocks at 20000 gold of overall income", Locked("Salt"));
        Assert.Equal("Unlocks at 40000 gold of overall income", Locked("Wine"));
        foreach (string good in GameManager.goodsRespectively.Skip(6))
            Assert.Equal("Not traded in this town", Locked(good));
        Assert.Equal(4, Field<int>(gm, "unlockedMerchandises"));

        // Reaching the first milestone alone does not change the open panel. Closing the
        // marketplace and opening it again shows the slots with the new income.
        gm.GetComponent<Stats>().SetFictionalProfit(20000);
        gm.MarketplacePanel();
        gm.MarketplacePanel();
        Assert.Null(Locked("Salt"));
        Assert.NotNull(Locked("Wine"));
        // Another town's info panel shows the same lock state as the marketplace: Salt open, Wine
        // locked.
        gm.TownClick(Town("Town2"));
        Transform info = Named("Town2InfoBanner").transform.Find("ScrollView/ScrollRect");
        Assert.False(info.Find("Salt/LockedPanel").gameObject.activeSelf);
        Assert.True(info.Find("Wine/LockedPanel").gameObject.activeSelf);

        gm.GetComponent<GameMenu>().Quit();
        Engine.Frame();
        // Island 2 opens with six slots, Salt and Wine among them, and its later slots list higher
        // milestones.
        gm = Island(2);
        gm.MarketplacePanel();
        Assert.Null(Locked("Salt"));
        Assert.Null(Locked("Wine"));
        Assert.Equal("Unlocks at 60000 gold of overall income", Locked("Spices"));
        Assert.Equal("Unlocks at 200000 gold of overall income", Locked("Iron"));
        Assert.Equal("Not traded in this town", Locked("Narcotics"));
        Assert.Equal(6, Field<int>(gm, "unlockedMerchandises"));
    }

    [Fact]
    public void TownClickShowsAnotherTownAndTravelToTakesTheCaravanThereOverItsDays()
    {
        // The saved date is set before the island opens, so the trip starts on 15/03 of year 1.
        PlayerPrefs.SetInt("Year", 1);
        PlayerPrefs.SetInt("Month", 3);
        PlayerPrefs.SetInt("Day", 15);
        GameManager gm = Island(1);
        gm.TownClick(Town("Town7"));
        Transform panel = Named("Town7InfoBanner").transform;
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal("Soyate", panel.Find("Text").GetComponent<Text>().text);
        // The trip to Town7 takes 9 days and costs 3 gold a day: 9 * 3 = 27.
        Assert.Equal("Days of travel: 9", panel.Find("Info4").GetComponent<Text>().text);
        Assert.Equal("Travel cost: 27 gold", panel.Find("Info5").GetComponent<Text>().text);
        foreach (string good in GameManager.goodsRespectively)
        {
            Text price = panel.Find("ScrollView/ScrollRect/" + good + "/Price").GetComponent<Text>();
            int there = int.Parse(price.text.Split(' ')[0]), here = Price(good);
            // The colour compares the price there with the price here: green when it is higher
            // there, red when lower, grey when equal.
            Assert.Equal(there > here ? Field<Color>(gm, "pGreen") : there < here ? Field<Color>(gm, "pRed") : Field<Color>(gm, "pGrey"), price.color);
            // For example, 40 there against 35 here shows "40 (+5)", and 30 there shows "30 (-5)";
            // the minus comes from the number itself.
            Assert.Equal(there == here ? there.ToString() : string.Format("{0} ({1}{2})", there, there > here ? "+" : "", there - here), price.text);
        }
        gm.CloseTownInfo(Town("Town7"));
        Assert.False(panel.gameObject.activeSelf);
        // Clicking the town the caravan is in opens its marketplace instead of an info panel.
        gm.TownClick(Town("Town1"));
        Assert.True(Named("MarketplacePanel").activeSelf);
        gm.MarketplacePanel();

        // The current quest object is kept so the test can check that travel replaces it.
        object quest = Field<object>(gm, "qt");
        Assert.Equal(3, Enumerable.Range(1, 5).Count(i => Named("Mercenary" + i).activeSelf));
        // Seed 1 fixes the road's draws. After 300 frames the trip is still under way.
        Travel(gm, "Town7", 1, 300);
        Assert.Equal(0, Enumerable.Range(1, 5).Count(i => Named("Mercenary" + i).activeSelf));
        // The 27 gold fare is paid when the trip starts: 5000 - 27 = 4973.
        Assert.Equal(4973, Field<int>(gm, "gold"));
        Assert.NotSame(quest, Field<object>(gm, "qt"));
        float x = Named("CaravanTravelImage").transform.position.x;
        Assert.InRange(x, 1f, 8f);
        // Three days have passed since 15/03, and the town is not saved until arrival.
        Assert.Equal("Sunday, 18/03", Shown("DateText"));
        Assert.False(PlayerPrefs.HasKey("ActualTown1"));

        // With no town given, the trip already under way runs on until the travel panel closes.
        Travel(gm, null, 0, 1000);
        Assert.False(gm.travelPanel.activeSelf);
        // Arrival comes nine days after 15/03, matching the days shown in the info panel.
        Assert.Equal("Saturday, 24/03", Shown("DateText"));
        Assert.Equal("Spring", Field<string>(gm, "season"));
        Assert.Equal(0.9f, Field<float>(gm, "travelSpeed"), 3);
        Assert.Equal(Town("Town7").transform.position, Named("CaravanTravelImage").transform.position);
        Assert.Equal("Town7", PlayerPrefs.GetString("ActualTown1"));
        Assert.Equal(4973, PlayerPrefs.GetInt("Gold1"));
        gm.MarketplacePanel();
        Assert.Equal("Soyate", Shown("ActualTownName"));
    }

    // The rules that trade and travel rest on.

    [Fact]
    public void BuyingIsRefusedWithItsNoticeWhenStockCargoOrGoldIsShort()
    {
        // Seed 16 leaves Town1 with 15 coal, so BuyMax(1) empties the stock.
        UnityEngine.Random.InitState(16); // Town1 holds 15 coal
        GameManager gm = Island(1);
        gm.BuyMax(1);
        Assert.Equal("0", Market("Coal", "Stock").text);
        // With the stock at zero, all three ways of buying are refused with the same notice.
        Assert.Equal("Not enough goods in stock!", Refused(gm, () => gm.Buy(1)));
        Assert.Equal("Not enough goods in stock!", Refused(gm, () => gm.Buyx10(1)));
        Assert.Equal("Not enough goods in stock!", Refused(gm, () => gm.BuyMax(1)));

        // BuyMax on fruits fills the 15 free slots.
        gm.BuyMax(2);
        Assert.Equal("30/30", Shown("CargoText"));
        int gold = Field<int>(gm, "gold");
        Assert.Equal("Not enough cargo space!", Refused(gm, () => gm.Buy(0)));
        Assert.Equal("Not enough cargo space!", Refused(gm, () => gm.Buyx10(0)));
        // BuyMax reports gold and cargo together, while Buy and Buyx10 name cargo alone; the gold
        // does not change.
        Assert.Equal("Not enough gold or cargo space!", Refused(gm, () => gm.BuyMax(0)));
        Assert.Equal(gold, Field<int>(gm, "gold"));

        gm.SellAll(2);
        // The gold is set one below the grain price, so not even one grain is affordable.
        SetField(gm, "gold", Price("Grain") - 1);
        Assert.Equal("Not enough gold!", Refused(gm, () => gm.Buy(0)));
        Assert.Equal("Not enough gold!", Refused(gm, () => gm.Buyx10(0)));
        Assert.Equal("Not enough gold or cargo space!", Refused(gm, () => gm.BuyMax(0)));
        Assert.Equal("15/30", Shown("CargoText"));
        Assert.Equal("0", Market("Grain", "Owned").text);
    }

    /// <summary>
    /// With seed 16 the first BuyMax is capped by stock (15 coal). With 2*grain + 1 gold it is
    /// capped by gold (2 grain, 1 gold left). With 5000 gold it is capped by cargo: 30 - 15 - 2 =
    /// 13 fruits.
    /// </summary>
    [Fact]
    public void BuyMaxIsCappedByGoldThenCargoThenStock()
    {
        UnityEngine.Random.InitState(16);
        GameManager gm = Island(1);
        gm.BuyMax(1);
        Assert.Equal("15", Market("Coal", "Owned").text);
        SetField(gm, "gold", 2 * Price("Grain") + 1);
        gm.BuyMax(0);
        Assert.Equal("2", Market("Grain", "Owned").text);
        Assert.Equal(1, Field<int>(gm, "gold"));
        SetField(gm, "gold", 5000);
        gm.BuyMax(2);
        Assert.Equal("13", Market("Fruits", "Owned").text);
        Assert.Equal("30/30", Shown("CargoText"));
    }

    [Fact]
    public void ProfitCountsOnlyForGoodsBroughtFromAnotherTownAndDoublesWithDoubleIncome()
    {
        GameManager gm = Island(1);
        Stats stats = gm.GetComponent<Stats>();
        int here = Price("Fruits");
        // 20 fruits are bought in Town1. Selling one there adds no profit.
        gm.Buyx10(2);
        gm.Buyx10(2);
        gm.Sell(2);
        Assert.Equal(0, stats.GetOverallProfit());

        Travel(gm, "Town2", 1, 1000);
        Assert.False(gm.travelPanel.activeSelf);
        // In Town2 fruit sells 3 gold above its Town1 price, and profit is that difference for
        // each unit.
        int there = Price("Fruits"), gold = Field<int>(gm, "gold");
        Assert.Equal(3, there - here);
        gm.Sell(2);
        Assert.Equal(3, stats.GetOverallProfit());
        Assert.Equal(3, stats.GetFictionalProfit());
        // The gold rises by the sale price alone; profit is tracked apart from it.
        Assert.Equal(gold + there, Field<int>(gm, "gold"));

        // With TestPays on, the purchase succeeds, and the double-income product is then recorded
        // in PlayerPrefs.
        UnityPurchasing.TestPays = true;
        gm.IAP_BuyDoubleIncome();
        Assert.True(PlayerPrefs.HasKey("ProductBoughtDoubleIncome"));
        gold = Field<int>(gm, "gold");
        gm.SellAll(2);
        // The 18 fruits left earn 18 * 3 = 54 profit, which counts twice: 3 + 108 = 111. The gold
        // also gets an extra 54 on top of the sale.
        Assert.Equal(3 + 2 * 18 * 3, stats.GetOverallProfit());
        Assert.Equal(gold + 18 * there + 18 * 3, Field<int>(gm, "gold"));

        // Fruits bought in Town2 and sold there add no profit, doubled or not.
        gm.Buyx10(2);
        gm.SellAll(2);
        Assert.Equal(3 + 2 * 18 * 3, stats.GetOverallProfit());
    }

    [Fact]
    public void SaveThenLoadRestoresAnIslandAndEachIslandKeepsItsOwnSave()
    {
        GameManager gm = Island(1);
        gm.Buyx10(1);
        Travel(gm, "Town2", 1, 1000);
        gm.Buy(3);
        // Each good's price and stock in Town2 are recorded before Quit, to compare after loading.
        string[] prices = GameManager.goodsRespectively.Select(good => Market(good, "Price").text + "/" + Market(good, "Stock").text).ToArray();
        int gold = Field<int>(gm, "gold");
        string date = Shown("DateText");
        gm.GetComponent<GameMenu>().Quit();
        Engine.Frame();

        // Island 2 has its own keys, so it starts new despite island 1's save.
        gm = Island(2);
        Assert.Equal(5000, Field<int>(gm, "gold"));
        Assert.Equal("0/30", Shown("CargoText"));
        Assert.Equal("Town1", Field<string>(gm, "actualTown"));
        gm.Buy(0);
        gm.GetComponent<GameMenu>().Quit();
        Engine.Frame();
        // Island 2's town prices are saved under keys with suffix 2, so the gold matches 5000
        // minus its own grain price.
        Assert.Equal(5000 - PlayerPrefs.GetInt("Town1GrainPrice2"), PlayerPrefs.GetInt("Gold2"));

        gm = Island(1);
        // Island 1 comes back with its gold, 10 coal plus 1 fish (11/30), Town2's market, the
        // date, the caravan and its position.
        Assert.Equal(gold, Field<int>(gm, "gold"));
        Assert.Equal("11/30", Shown("CargoText"));
        Assert.Equal("10", Market("Coal", "Owned").text);
        Assert.Equal("1", Market("Fishes", "Owned").text);
        Assert.Equal("0", Market("Grain", "Owned").text);
        Assert.Equal("Town2", Field<string>(gm, "actualTown"));
        Assert.Equal(prices, GameManager.goodsRespectively.Select(good => Market(good, "Price").text + "/" + Market(good, "Stock").text).ToArray());
        Assert.Equal(date, Shown("DateText"));
        Assert.Equal("caravan1", Field<Image>(gm, "actualCaravanImage").sprite.name);
        Assert.Equal("Pack Mule", Shown("ActualCaravanName"));
        Assert.Equal(Town("Town2").transform.position, Named("CaravanTravelImage").transform.position);
    }

    [Fact]
    public void ASavedTransportQuestFindsItsGoodAgainInPolish()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // The culture is switched before the island loads, so the good names are shown in Polish.
        CultureInfo.CurrentCulture = new CultureInfo("pl-PL");
        try
        {
            // Seed 2 fixes which transport quest the innkeeper offers.
            UnityEngine.Random.InitState(2);
            GameManager gm = Island(1);
            gm.TavernPanel();
            gm.OpenInnkeeperTalk();
            gm.AcceptQT();
            Assert.Equal("Towar: Ryby, cel: Bellenau", Named("ActiveQuest").transform.Find("Transport/Target").GetComponent<Text>().text);
            gm.GetComponent<GameMenu>().Quit();
            Engine.Frame();
            // The quest's good is saved under its shown, translated name.
            Assert.Equal("Ryby", PlayerPrefs.GetString("QTPackage1"));

            gm = Island(1);
            object quest = Field<object>(gm, "activeTransportQuest");
            // Loading maps the saved translated name back to slot 3, the fishes slot.
            Assert.Equal(3, quest.GetType().GetMethod("GetPackageNumber").Invoke(quest, null));
        }
        finally
        {
            // The culture is put back so later tests see the original one.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void TravelCostAndDaysFollowTheDistanceAndShortGoldIsRefused()
    {
        GameManager gm = Island(1);
        for (int n = 2; n <= 11; n++)
        {
            gm.TownClick(Town("Town" + n));
            // The days are the distance between the two town images rounded up; for example, a
            // distance of 3.2 gives 4 days and a fare of 12 gold.
            int days = Mathf.CeilToInt(Vector3.Distance(Town("Town1").transform.position, Town("Town" + n).transform.position));
            Transform panel = Named("Town" + n + "InfoBanner").transform;
            Assert.Equal("Days of travel: " + days, panel.Find("Info4").GetComponent<Text>().text);
            Assert.Equal("Travel cost: " + 3 * days + " gold", panel.Find("Info5").GetComponent<Text>().text);
            gm.CloseTownInfo(Town("Town" + n));
        }
        // Opening and closing the tavern before reopening Town3 leaves its fare at 12 gold.
        gm.TownClick(Town("Town3"));
        gm.TavernPanel();
        gm.TavernPanel();
        gm.TownClick(Town("Town3"));
        Assert.Equal("Travel cost: 12 gold", Named("Town3InfoBanner").transform.Find("Info5").GetComponent<Text>().text);
        gm.CloseTownInfo(Town("Town3"));

        // 32 gold is short of Town11's fare, so TravelTo is refused with a notice and the gold,
        // the town and the travel panel stay as they were.
        SetField(gm, "gold", 32);
        gm.TownClick(Town("Town11"));
        Assert.Equal("Not enough gold!", Refused(gm, () => gm.TravelTo("Town11")));
        Assert.Equal(32, Field<int>(gm, "gold"));
        Assert.Equal("Town1", Field<string>(gm, "actualTown"));
        Assert.False(gm.travelPanel.activeSelf);
        gm.CloseTownInfo(Town("Town11"));

        SetField(gm, "gold", 5000);
        Travel(gm, "Town3", 1, 1000);
        // Town3 is 4 days away (12 / 3), so the date is four days after the new save's start. The
        // gold is 5000 - 12 = 4988.
        Assert.Equal("Friday, 05/01", Shown("DateText"));
        Assert.Equal(4988, Field<int>(gm, "gold"));
    }

    private static Text Market(string good, string field)
    {
        // Reads the slot under ScrollViewBanner, the layout that is active while the banner shows.
        return Named("MarketplacePanel").transform.Find("ScrollViewBanner/ScrollPanel/" + good + "/" + field).GetComponent<Text>();
    }

    private static int Price(string good)
    {
        // The price text must be a plain integer, or int.Parse throws.
        return int.Parse(Market(good, "Price").text);
    }

    /// <summary>The marketplace slot's locked text, or null when the slot is open.</summary>
    private static string Locked(string good)
    {
        Transform slot = Named("MarketplacePanel").transform.Find("ScrollViewBanner/ScrollPanel/" + good);
        bool locked = slot.Find("LockedPanel").gameObject.activeSelf;
        // A slot shows its good's image exactly when its lock panel is hidden.
        Assert.Equal(!locked, slot.Find("Image").gameObject.activeSelf);
        return locked ? slot.Find("LockedPanel").GetComponent<Text>().text : null;
    }

    private static Image Town(string name)
    {
        // TownClick and CloseTownInfo take the town's Image component.
        return Named(name).GetComponent<Image>();
    }

    /// <summary>Presses the button, returns the notice it raised, and waits until the notice is gone.</summary>
    private static string Refused(GameManager gm, Action press)
    {
        press();
        // Each refused press raises the notice flag.
        Assert.True(Field<bool>(gm, "showAchNotification"));
        string notice = Named("Console").GetComponent<Text>().text;
        while (Field<bool>(gm, "showAchNotification")) Engine.Frame();
        return notice;
    }

    /// <summary>Sets off for the town (with the seed fixing the road's draws), closes its info panel and
    /// runs up to that many frames of the trip; with no town, runs on the trip under way.</summary>
    private static void Travel(GameManager gm, string town, int seed, int frames)
    {
        if (town != null)
        {
            gm.TownClick(Town(town));
            // The seed is set after TownClick and right before TravelTo, so the trip's draws do
            // not depend on what the click drew.
            UnityEngine.Random.InitState(seed);
            gm.TravelTo(town);
            gm.CloseTownInfo(Town(town));
        }
        // Stops at the frame limit or as soon as the travel panel closes, that is, on arrival.
        for (int i = 0; i < frames && gm.travelPanel.activeSelf; i++) Engine.Frame();
    }
}
