/*
 * Tests that drive the caravan trading game through its GameManager: each test loads an island,
 * starts trips between Town1 and Town2 with a seeded UnityEngine.Random so that a known encounter
 * panel opens, answers it through the manager's button handlers, and reads gold, cargo, texts and
 * stats from private fields and UI objects. The helpers at the end all work on the static
 * GameManager.instance and on Random's global state. Travel seeds the trip and Road steps frames
 * until an encounter number or arrival. Every handler whose outcome is drawn gets its own
 * InitState call just before it, so results repeat from run to run. Calls must come in order:
 * after Travel, the encounter is answered and closed, then Arrive confirms that no second
 * encounter interrupts the trip before the next Travel starts.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

/// <summary>
/// The tests alternate Town2 and Town1 destinations, so each trip starts from the town where the
/// last Arrive left the caravan.
/// </summary>
public class RoadCrewCaravanTests : GameTest
{
    [Fact]
    public void CratesOnTheRoadAreLeftOrOpened()
    {
        GameManager gm = Island(1);
        // Travel returns the number of the panel that opened. With seed 4 the crates panel (1)
        // opens, and a timeScale of 0 shows the game is paused while it waits for an answer.
        Assert.Equal(1, Travel("Town2", 4));
        Assert.Equal(0f, Time.timeScale);
        gm.NoA1();
        Assert.Equal(T("TRAVEL_IGNORECRATES"), Said(1));
        gm.CloseA1();
        // Closing the panel resumes time and hides the crates panel, and only then may the road
        // run on.
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Named("Accident01").activeSelf);
        Arrive();

        Assert.Equal(1, Travel("Town1", 4));
        // Opening the crates draws the find, so the seed is set right before YesA1. The found
        // amount, from 1 to 10, all goes into ownedGoods and is shown against the first caravan's
        // cargo limit of 30.
        Random.InitState(0);
        gm.YesA1();
        int found = Field<int>(gm, "cargo");
        Assert.InRange(found, 1, 10);
        Assert.Equal(found + "/30", Shown("CargoText"));
        Assert.Equal(found, Field<int[]>(gm, "ownedGoods").Sum());
        gm.CloseA1();
        Arrive();

        Assert.Equal(1, Travel("Town2", 25));
        // With this seed the crates hold an item rather than goods: the first ownedItems slot is
        // filled and its banner is shown.
        Random.InitState(14);
        gm.YesA1();
        Assert.NotNull(Field<Array>(gm, "ownedItems").GetValue(0));
        Assert.True(Field<GameObject[]>(gm, "UIItemsSlotsBanner")[0].activeSelf);
        gm.CloseA1();
        Arrive();
    }

    [Fact]
    public void AStrangerRobbedOrHelpedIsMetAgainOnArrival()
    {
        GameManager gm = Island(1);
        Assert.Equal(2, Travel("Town2", 14));
        // Gold is read before RobA2 so the loot is the difference, and that difference also
        // appears in the revenge text.
        int gold = Gold();
        Random.InitState(0);
        gm.RobA2();
        int loot = Gold() - gold;
        Assert.Equal(string.Format(T("TRAVEL_STRANGER_ROB_REVENGE"), loot), Said(2));
        gm.CloseA2();
        Arrive();
        // The robbery is punished on arrival: the panel shows 800, which is taken from the gold,
        // so 5000 + loot ends as 5000 + loot − 800 when the gold read was 5000.
        Assert.True(Named("RobbedStrangerPanel").activeSelf);
        Assert.Equal(string.Format(T("TRAVEL_STRANGER_PUNISHMENT"), 800), Shown("RobbedStrangerPanel"));
        Assert.Equal(gold + loot - 800, Gold());
        gm.CloseRobbedPanel();

        Assert.Equal(2, Travel("Town1", 14));
        gold = Gold();
        Random.InitState(1);
        gm.HelpA2();
        // Helping costs 50 at once. The 200 reward only arrives with the panel on arrival, and
        // GoldText then shows gold − 50 + 200.
        Assert.Equal(gold - 50, Gold());
        Assert.Equal(T("TRAVEL_STRANGER_HELP_THANKED"), Said(2));
        gm.CloseA2();
        Arrive();
        Assert.Equal(string.Format(T("TRAVEL_STRANGER_REWARD"), 200), Shown("RobbedStrangerPanel"));
        Assert.Equal((gold - 50 + 200).ToString(), Shown("GoldText"));
        gm.CloseRobbedPanel();

        Assert.Equal(2, Travel("Town2", 13));
        gold = Gold();
        // Leaving draws nothing, so no seed is set. It changes no gold, and no panel follows on
        // arrival.
        gm.LeaveA2();
        Assert.Equal(T("TRAVEL_STRANGER_LEAVE"), Said(2));
        gm.CloseA2();
        Arrive();
        Assert.False(Named("RobbedStrangerPanel").activeSelf);
        Assert.Equal(gold, Gold());
    }

    [Fact]
    public void BanditsAreFledFoughtStepByStepOrSurrenderedTo()
    {
        GameManager gm = Island(1);
        gm.MarketplacePanel();
        // Ten units of the first good are bought so the bandits have cargo to take.
        gm.Buyx10(0);
        gm.MarketplacePanel();
        Assert.Equal(3, Travel("Town2", 37));
        Transform caravan = Field<Image>(gm, "caravanTravelImage").transform;
        Vector3 stopped = caravan.position;
        Engine.Wait(1f);
        // While the bandit panel is open the caravan image keeps its position through a full
        // second of waiting.
        Assert.Equal(stopped, caravan.position);
        Random.InitState(4);
        gm.FleeA3();
        Assert.Equal(T("TRAVEL_FLEE_FALSE"), Said(3));
        // A failed flee leaves only the fight path: MustFight is shown and the ordinary button is
        // hidden.
        Assert.True(On("Accident03", "Second/MustFight"));
        Assert.False(On("Accident03", "Second/Button"));
        // Draining the log first means the following Contains checks only see sound lines written
        // by this fight.
        HostLog.Drain();
        int gold = Gold();
        Random.InitState(0);
        gm.FightA3();
        Assert.Contains("sound: play battleLoop", string.Join("\n", HostLog.Drain()));
        // The played fight runs on the Third panel. Fought steps frames until the fight ends,
        // between the start and stop of the battle loop sound.
        Assert.True(On("Accident03", "Third"));
        Fought(3);
        Assert.Contains("sound: stop battleLoop", string.Join("\n", HostLog.Drain()));
        Assert.Equal(T("TRAVEL_SAVAGES_LOSE"), Said(3));
        // A lost fight costs 5% of gold, rounded up. For example, 4321 gold loses
        // CeilToInt(216.05) = 217.
        Assert.Equal(gold - Mathf.CeilToInt(gold * 0.05f), Gold());
        Assert.Equal("0/30", Shown("CargoText"));
        gm.CloseA3();
        Arrive();

        gm.MarketplacePanel();
        gm.Buyx10(1);
        gm.MarketplacePanel();
        Assert.Equal(3, Travel("Town1", 21));
        gold = Gold();
        Random.InitState(0);
        // Surrendering with seed 0 keeps every coin, because the gold was hidden, but the cargo is
        // still taken, leaving 0/30.
        gm.SurrenderA3();
        Assert.Equal(T("TRAVEL_SAVAGES_SURRENDER_HIDGOLD"), Said(3));
        Assert.Equal(gold, Gold());
        Assert.Equal("0/30", Shown("CargoText"));
        gm.CloseA3();
        Arrive();

        Assert.Equal(3, Travel("Town2", 1));
        Random.InitState(0);
        gm.FleeA3();
        // This trip seeds 1 to meet the bandits, and seed 0 then makes the flee succeed.
        Assert.Equal(T("TRAVEL_FLEE_TRUE"), Said(3));
        gm.CloseA3();
        Arrive();
    }

    [Fact]
    public void AThiefStealsOrRunsOff()
    {
        GameManager gm = Island(1);
        Assert.Equal(4, Travel("Town2", 36));
        // The two-day trip costs 2 × 3 gold.
        int stolen = 5000 - 6 - Gold();
        Assert.Equal(string.Format(T("TRAVEL_THIEF_STOLE"), stolen), In("Accident04", "Result"));
        // The starting gold of 5000, less the travel cost, fixes the amount stolen, which must lie
        // from 4 to 400.
        Assert.InRange(stolen, 4, 400);
        Assert.Equal(0f, Time.timeScale);
        gm.CloseA4();
        Assert.Equal(1f, Time.timeScale);
        Arrive();

        Assert.Equal(4, Travel("Town1", 33));
        // With seed 33 the thief runs off, and the result text says so.
        Assert.Equal(T("TRAVEL_THIEF_RAN"), In("Accident04", "Result"));
        gm.CloseA4();
        Arrive();
    }

    [Fact]
    public void TroopsSearchTheCaravanAndSeizeIllegalGoods()
    {
        // On island 4 the ninth good is the one the guards seize. Ten of the first good plus two
        // of the ninth make 12 cargo.
        GameManager gm = Island(4);
        gm.MarketplacePanel();
        gm.Buyx10(0);
        gm.Buy(9);
        gm.Buy(9);
        gm.MarketplacePanel();
        Assert.Equal("12/30", Shown("CargoText"));
        Assert.Equal(5, Travel("Town2", 10));
        // Letting the guards search removes only the two seized units: cargo drops from 12 to 10,
        // and the market's Owned count for that good reads 0.
        gm.LetA5();
        Assert.Equal(T("TRAVEL_GUARDS_FOUNDILLEGAL"), Said(5));
        Assert.Equal("10/30", Shown("CargoText"));
        Assert.Equal("0", Named("MarketplacePanel").transform.Find("ScrollViewBanner/ScrollPanel/" + GameManager.goodsRespectively[9] + "/Owned").GetComponent<Text>().text);
        gm.CloseA5();
        Arrive();

        gm.MarketplacePanel();
        gm.Buy(9);
        gm.MarketplacePanel();
        Assert.Equal(5, Travel("Town1", 10));
        int gold = Gold();
        Random.InitState(4);
        // Seed 4 makes the flee fail, so the fight is forced. It is played with seed 0 and lost.
        gm.FleeA5();
        Assert.True(On("Accident05", "Second/MustFight"));
        Assert.False(Fight(gm, 5, 0, false, T("TRAVEL_GUARDS_LOSE")));
        Assert.Equal(gold - Mathf.CeilToInt(gold * 0.05f), Gold());
        // After buying one more seized good the cargo was 11. The lost fight takes that unit and
        // 5% of the gold, leaving 10/30, and counts one lost fight.
        Assert.Equal("10/30", Shown("CargoText"));
        Assert.Equal(1, gm.GetComponent<Stats>().GetFightsLost());
        Arrive();

        Assert.Equal(5, Travel("Town2", 18));
        gm.LetA5();
        // With only the first good on board, the search finds nothing.
        Assert.Equal(T("TRAVEL_GUARDS_NOILLEGAL"), Said(5));
        gm.CloseA5();
        Arrive();

        Assert.Equal(5, Travel("Town1", 10));
        Random.InitState(59);
        // Seed 59 makes the flee from the guards succeed.
        gm.FleeA5();
        Assert.Equal(T("TRAVEL_FLEE_TRUE"), Said(5));
        gm.CloseA5();
        Arrive();
    }

    [Fact]
    public void TheSkippedFightEndsAsTheSameFightPlayed()
    {
        GameManager gm = Island(1);
        Crew(gm);
        SkippedAndPlayed(gm, 3, 37, 1, 21, true);
        SkippedAndPlayed(gm, 3, 44, 3, 56, false);
        SkippedAndPlayed(gm, 5, 27, 1, 18, true);
        SkippedAndPlayed(gm, 5, 10, 0, 10, false);
        // Each of the four pairs fights twice with the same result, so two wins and two losses
        // become four of each.
        Assert.Equal(4, gm.GetComponent<Stats>().GetFightsWon());
        Assert.Equal(4, gm.GetComponent<Stats>().GetFightsLost());
    }

    [Fact]
    public void AWonFightPaysGoldAndGoods()
    {
        GameManager gm = Island(1);
        Crew(gm);
        gm.MarketplacePanel();
        gm.Buyx10(0);
        gm.MarketplacePanel();
        Assert.Equal(3, Travel("Town2", 37));
        int gold = Gold();
        int bandits = Field<Array>(gm, "enemies").Length;
        Assert.True(Fight(gm, 3, 1, true, T("TRAVEL_SAVAGES_WIN")));
        // The gold gained is at least 1 and at most 200 for each bandit counted before the fight.
        Assert.InRange(Gold() - gold, 1, 200 * bandits);
        int cargo = Field<int>(gm, "cargo");
        // Winning adds from 1 to 30 goods to the 10 bought, and all of them count against the
        // fourth caravan's limit of 200.
        Assert.InRange(cargo, 11, 40);
        Assert.Equal(cargo, Field<int[]>(gm, "ownedGoods").Sum());
        Assert.Equal(cargo + "/200", Shown("CargoText"));
        Arrive();

        Assert.Equal(5, Travel("Town1", 27));
        gold = Gold();
        Assert.True(Fight(gm, 5, 59, true, T("TRAVEL_GUARDS_WIN")));
        Assert.InRange(Gold() - gold, 1, 200 * Field<Array>(gm, "enemies").Length);
        // The guards give gold but no goods, so the cargo stays as it was after the bandit fight.
        Assert.Equal(cargo + "/200", Shown("CargoText"));
        Arrive();
        // Arrival refreshes the achievement text, which now reports two wins.
        Assert.StartsWith(string.Format(T("STATS_FIGHTSWON"), 2), Shown("FightsWonAchievementText"));
    }

    [Fact]
    public void TheChanceToFleeFallsWithCargoCrewAndASmallCaravanUnlessBought()
    {
        GameManager gm = Island(1);
        // With the first caravan, an empty cargo and no crew, the flee chance starts at 80%.
        Assert.Equal("80%", Shown("PartyChanceToFleeText"));
        gm.MarketplacePanel();
        gm.Buyx10(0);
        gm.Buyx10(0);
        Assert.Equal("78%", Shown("PartyChanceToFleeText"));
        Crew(gm);
        // Twenty sacks take 2, three mercenaries 15 and the fourth caravan 5.
        Assert.Equal("78%", Shown("PartyChanceToFleeText"));
        gm.FireMercenary(Named("Merc03"));
        // Firing one of the three mercenaries raises the chance by 5 points, from 78% to 83%.
        Assert.Equal("83%", Shown("PartyChanceToFleeText"));
        Assert.Equal(3, Travel("Town2", 37));
        Random.InitState(6);
        // At 83%, seed 6 makes the flee fail. The fight is then skipped just to close the trip.
        gm.FleeA3();
        Assert.Equal(T("TRAVEL_FLEE_FALSE"), Said(3));
        gm.FightA3();
        gm.SkipFightA3();
        gm.CloseA3();
        Arrive();

        UnityPurchasing.TestPays = true;
        gm.IAP_Buy100ChanceToFlee();
        // After the bought upgrade the chance shows 100%, and the same seed 6 makes the flee
        // succeed.
        Assert.Equal("100%", Shown("PartyChanceToFleeText"));
        Assert.Equal(3, Travel("Town1", 21));
        Random.InitState(6);
        gm.FleeA3();
        Assert.Equal(T("TRAVEL_FLEE_TRUE"), Said(3));
    }

    [Fact]
    public void AMapInTheCratesPastTheProfitMilestoneUnlocksTheNextIsland()
    {
        GameManager gm = Island(1);
        // Just below the 50000 profit milestone, seed 1 opens empty crates and no map.
        gm.GetComponent<Stats>().SetOverallProfit(49999, true);
        Assert.Equal(1, Travel("Town2", 4));
        Random.InitState(1);
        gm.YesA1();
        Assert.Equal(T("TRAVEL_GOODS_EMPTY"), Said(1));
        gm.CloseA1();
        Arrive();

        // At exactly 50000 the crates hold a map. It unlocks island 2 only, not island 3.
        gm.GetComponent<Stats>().SetOverallProfit(50000, true);
        Assert.Equal(1, Travel("Town1", 4));
        Random.InitState(0);
        gm.YesA1();
        Assert.Equal(T("TRAVEL_MAP_FOUND"), Said(1));
        Assert.True(PlayerPrefs.HasKey("UnlockedIsland2"));
        Assert.False(PlayerPrefs.HasKey("UnlockedIsland3"));
        gm.CloseA1();
        Arrive();

        SceneManager.LoadScene("menu");
        // One frame lets the menu scene load before its MainMenuManager is looked up.
        Engine.Frame();
        UnityEngine.Object.FindObjectOfType<MainMenuManager>().UnlockIsland(2);
        // Because the map already set UnlockedIsland2, unlocking island 2 in the menu grants it
        // without showing the buy panel.
        Assert.True(PlayerPrefs.HasKey("Island2"));
        Assert.False(Named("BuyIslandPanel").activeSelf);
    }

    [Fact]
    public void MercenariesAreOfferedPerTownShownHiredAndFired()
    {
        GameManager gm = Island(1);
        GameObject[] offers = Field<GameObject[]>(gm, "mercenariesToHire");
        // The first town fills three of the five offer slots.
        Assert.Equal(new[] { true, true, true, false, false }, offers.Select(o => o.activeSelf));
        string first = In("Mercenary1", "Name"), name = In("Mercenary3", "Name");
        gm.MercenariesPanel();
        gm.MercenaryInfo(offers[2]);
        Assert.Equal(name, In("Mercenary3Info", "Name"));
        // The info panel opened for the third offer shows that mercenary's name and a defense of
        // 3.
        Assert.Equal("3", In("Mercenary3Info", "Defense"));
        gm.CloseMercenaryInfo(offers[2]);
        Assert.False(Named("Mercenary3Info").activeSelf);

        // The first caravan takes no crew, so gold is bought and caravan 2 is bought before
        // hiring.
        Pay(gm, 1);
        gm.ChangeCaravanType("caravan2");
        gm.ConfirmCaravanBuy(2);
        float speed = Field<float>(gm, "travelSpeed");
        gm.HireMercenary(offers[2]);
        Assert.False(offers[2].activeSelf);
        Assert.Equal(name, In("Merc01", "Name"));
        Assert.Equal("3", Shown("PartyDefenseText"));
        // Hiring shows the mercenary's defense in the party stats and lowers the flee chance to
        // 80%. Firing him restores 85%.
        Assert.Equal("80%", Shown("PartyChanceToFleeText"));
        // Each point of travelling adds 0.01 to the caravan's speed.
        Assert.Equal(speed + int.Parse(In("Mercenary3Info", "Travelling")) / 100f, Field<float>(gm, "travelSpeed"), 4);
        gm.OwnedMercenaryInfo(Named("Merc01"));
        Assert.Equal(name, In("Merc01Info", "Name"));
        Assert.Equal(In("Mercenary3Info", "Wage"), In("Merc01Info", "Wage"));
        gm.CloseOwnedMercenaryInfo(Named("Merc01"));
        Assert.False(Named("Merc01Info").activeSelf);

        gm.FireMercenary(Named("Merc01"));
        Assert.Equal("-----", In("Merc01", "Name"));
        Assert.Equal("0", Shown("PartyDefenseText"));
        Assert.Equal("85%", Shown("PartyChanceToFleeText"));
        // Firing also undoes the speed bonus, returning travelSpeed to its value from before the
        // hire, within 4 decimals.
        Assert.Equal(speed, Field<float>(gm, "travelSpeed"), 4);

        // The next town offers its own mercenaries only.
        Assert.Equal(0, Travel("Town2", 3));
        Assert.Equal(new[] { true, false, false, false, false }, offers.Select(o => o.activeSelf));
        // Travelling to Town2 replaces the offers, so the first offer's name changes.
        Assert.NotEqual(first, In("Mercenary1", "Name"));
    }

    [Fact]
    public void TheCrewLimitRefusesAHirePastItAndAHelpedStrangerWithoutRoom()
    {
        GameManager gm = Island(1);
        GameObject[] offers = Field<GameObject[]>(gm, "mercenariesToHire");
        gm.HireMercenary(offers[0]);
        // With the first caravan the hire is refused: the console shows the crew-limit notice and
        // the offer stays available.
        Assert.Equal(T("NOTIFICATION_PARTYSIZELIMIT"), Shown("Console"));
        Assert.True(offers[0].activeSelf);
        Pay(gm, 1);
        gm.ChangeCaravanType("caravan2");
        gm.ConfirmCaravanBuy(2);
        gm.HireMercenary(offers[0]);
        Assert.False(offers[0].activeSelf);
        string hired = In("Merc01", "Name");
        Engine.Wait(2.1f);
        gm.HireMercenary(offers[1]);
        // Caravan 2 holds one mercenary, so a second hire is refused and Merc01 keeps the first
        // hire.
        Assert.Equal(T("NOTIFICATION_PARTYSIZELIMIT"), Shown("Console"));
        Assert.True(offers[1].activeSelf);
        Assert.Equal(hired, In("Merc01", "Name"));

        Assert.Equal(2, Travel("Town2", 14));
        Random.InitState(0);
        gm.HelpA2();
        // With the crew full, the helped stranger cannot join.
        Assert.Equal(T("TRAVEL_STRANGER_HELP_NOSPACE"), Said(2));
        gm.CloseA2();
        Arrive();
        gm.FireMercenary(Named("Merc01"));
        Assert.Equal(2, Travel("Town1", 14));
        Random.InitState(0);
        gm.HelpA2();
        // After the firing frees the slot, the same seed lets the stranger join, and Merc01 takes
        // his name.
        Assert.Equal(T("TRAVEL_STRANGER_HELP_JOIN"), Said(2));
        Assert.NotEqual("-----", In("Merc01", "Name"));
    }

    [Fact]
    public void ACaravanIsPreviewedRejectedAndBoughtWithEnoughGold()
    {
        GameManager gm = Island(1);
        gm.CaravanPanel();
        gm.ChangeCaravanType("caravan3");
        Assert.True(Named("BuyCaravanPanel3").activeSelf);
        // Choosing caravan 3 previews it: the buy question with price 40000, crew limit, cargo
        // limit 100 and its image.
        Assert.Equal(string.Format(T("CARAVAN_BUYQUESTION"), T("CARAVAN_NAME3"), 40000), In("BuyCaravanPanel3", "Q"));
        Assert.Equal(T("CARAVAN_CREWLIMIT3"), In("CaravanInfo", "CrewLimit"));
        Assert.Equal("100", In("CaravanInfo", "CargoLimit"));
        Assert.Equal("caravan3", Field<Image>(gm, "actualCaravanImage").sprite.name);
        gm.RejectCaravanBuy(3);
        Assert.False(Named("BuyCaravanPanel3").activeSelf);
        Assert.True(Named("ChangeCaravanPanel").activeSelf);
        // Rejecting restores the first caravan's image and limits and returns to the change panel.
        Assert.Equal("caravan1", Field<Image>(gm, "actualCaravanImage").sprite.name);
        Assert.Equal(T("CARAVAN_CREWLIMIT1"), In("CaravanInfo", "CrewLimit"));
        Assert.Equal("30", In("CaravanInfo", "CargoLimit"));

        gm.ChangeCaravanType("caravan2");
        gm.ConfirmCaravanBuy(2);
        // 5000 gold is too little for caravan 2, and nothing is charged.
        Assert.Equal(T("NOTIFICATION_NOTENOUGHGOLD"), Shown("Console"));
        Assert.Equal(5000, Gold());
        Pay(gm, 2);
        gm.ConfirmCaravanBuy(2);
        // After the tier-2 payment, buying caravan 2 leaves 18000. It raises the cargo limit to
        // 50, unlocks the first crew slot and shows 85%.
        Assert.Equal("18000", Shown("GoldText"));
        Assert.Equal(T("CARAVAN_NAME2"), Shown("ActualCaravanName"));
        Assert.Equal("0/50", Shown("CargoText"));
        Assert.False(On("Merc01", "LockedPanel"));
        Assert.Equal("85%", Shown("PartyChanceToFleeText"));
        gm.CaravanPanel();
        gm.MarketplacePanel();
        gm.BuyMax(0);
        // BuyMax stops at the new limit of 50.
        Assert.Equal("50/50", Shown("CargoText"));
    }

    [Fact]
    public void OnlyTheNextCaravanLevelIsSold()
    {
        GameManager gm = Island(1);
        Pay(gm, 3);
        gm.ChangeCaravanType("caravan3");
        gm.ConfirmCaravanBuy(3);
        // Caravan 3 is refused while caravan 2 is not owned. Gold stays at the 85000 held after
        // the tier-3 payment.
        Assert.Equal(T("NOTIFICATION_LOWERCARAVANLVL"), Shown("Console"));
        Assert.Equal(85000, Gold());
        gm.RejectCaravanBuy(3);
        gm.ChangeCaravanType("caravan2");
        gm.ConfirmCaravanBuy(2);
        // Caravan 2 costs 15000 (85000 → 70000). Buying it a second time charges nothing.
        Assert.Equal(70000, Gold());
        gm.ChangeCaravanType("caravan2");
        gm.ConfirmCaravanBuy(2);
        Assert.Equal(70000, Gold());
        gm.RejectCaravanBuy(2);
        gm.ChangeCaravanType("caravan3");
        gm.ConfirmCaravanBuy(3);
        // Now caravan 3 is next in line, and it costs 40000 (70000 → 30000). It brings a cargo
        // limit of 100 and a crew limit of 2.
        Assert.Equal(30000, Gold());
        Assert.Equal(T("CARAVAN_NAME3"), Shown("ActualCaravanName"));
        Assert.Equal("0/100", Shown("CargoText"));
        Assert.Equal(2, Field<int>(gm, "crewLimit"));
    }

    /// <summary>
    /// Expected texts are read from the manager's own STRING_ fields, so they match whatever
    /// language the manager has loaded.
    /// </summary>
    private static string T(string name) => Field<string>(GameManager.instance, "STRING_" + name);

    private static int Gold() => Field<int>(GameManager.instance, "gold");

    private static string In(string name, string child) => Named(name).transform.Find(child).GetComponent<Text>().text;

    private static bool On(string name, string child) => Named(name).transform.Find(child).gameObject.activeSelf;

    /// <summary>
    /// Reads the first Text found under the panel's Second child, where the encounter's outcome is
    /// written.
    /// </summary>
    private static string Said(int n) => Named("Accident0" + n).transform.Find("Second").GetComponentInChildren<Text>().text;

    // Clicks the town, seeds the trip's draws, travels and closes the town's panel; then runs the road.
    private static int Travel(string town, int seed)
    {
        Image image = Named(town).GetComponent<Image>();
        GameManager.instance.TownClick(image);
        // The seed is set between the click and TravelTo, so each seed picks the same encounter in
        // every test.
        Random.InitState(seed);
        GameManager.instance.TravelTo(town);
        GameManager.instance.CloseTownInfo(image);
        return Road();
    }

    // Runs frames until an encounter panel opens (its number) or the caravan arrives (0).
    private static int Road()
    {
        Transform travel = Field<GameObject>(GameManager.instance, "travelPanel").transform;
        // The loop ends when the travel panel hides on arrival, returning 0. It also returns 0
        // after 5000 frames, which Travel's or Arrive's assertion then reports.
        for (int f = 0; f < 5000 && travel.gameObject.activeSelf; f++)
        {
            Engine.Frame();
            // Panels are checked after every frame from 1 to 5, so the lowest-numbered open panel
            // is the one returned.
            for (int n = 1; n <= 5; n++)
                if (travel.Find("Accident0" + n).gameObject.activeSelf) return n;
        }
        return 0;
    }

    /// <summary>
    /// Asserts that the rest of the trip meets no further encounter.
    /// </summary>
    private static void Arrive() => Assert.Equal(0, Road());

    // Lets the fight on panel n play step by step until its result shows.
    private static void Fought(int n)
    {
        // The Third child stays active while the fight plays, and the loop is capped at 20000
        // frames. The result then shows on Second.
        for (int f = 0; f < 20000 && On("Accident0" + n, "Third"); f++) Engine.Frame();
        Assert.True(On("Accident0" + n, "Second"));
    }

    // A gold tier paid through the store's test switch.
    private static void Pay(GameManager gm, int tier)
    {
        UnityPurchasing.TestPays = true;
        // The method name is built from the tier, so only tiers with a matching public
        // IAP_BuyGoldTier method work. The switch is turned off afterwards so later purchases go
        // back to needing gold.
        typeof(GameManager).GetMethod("IAP_BuyGoldTier" + tier).Invoke(gm, null);
        UnityPurchasing.TestPays = false;
    }

    // Buys the fourth caravan and hires the island's first three mercenaries (attack 1, defense 5).
    private static void Crew(GameManager gm)
    {
        // Two tier-4 payments fund caravans 2, 3 and 4, bought in that order because only the next
        // level is sold.
        Pay(gm, 4);
        Pay(gm, 4);
        for (int n = 2; n <= 4; n++)
        {
            gm.ChangeCaravanType("caravan" + n);
            gm.ConfirmCaravanBuy(n);
        }
        // The fourth caravan's crew limit leaves room for all three hires.
        foreach (GameObject offer in Field<GameObject[]>(gm, "mercenariesToHire").Take(3)) gm.HireMercenary(offer);
        Assert.Equal("1", Shown("PartyAttackText"));
        Assert.Equal("5", Shown("PartyDefenseText"));
    }

    // Meets encounter n on the way to Town2 and skips its fight, then meets as many enemies on the
    // way back and lets the fight with the same seed play: both end alike.
    private static void SkippedAndPlayed(GameManager gm, int n, int there, int fight, int back, bool won)
    {
        Assert.Equal(n, Travel("Town2", there));
        // The enemy count is taken on the way out so the trip back can be checked to meet as many
        // enemies.
        int enemies = Field<Array>(gm, "enemies").Length;
        Assert.Equal(won, Fight(gm, n, fight, true));
        if (n == 3 && !won)
        {
            // Neither side can hurt the other: the enemies' attack is within the party's halved
            // defense (2.5), the party's attack (1) within their halved defense.
            Assert.InRange(Enemies(gm, "attack"), 1f, 2.5f);
            Assert.True(Enemies(gm, "defense") >= 2f);
        }
        Arrive();
        Assert.Equal(n, Travel("Town1", back));
        Assert.Equal(enemies, Field<Array>(gm, "enemies").Length);
        // On the way back the same fight seed is used, but the fight is played rather than
        // skipped, and it must end with the same result.
        Assert.Equal(won, Fight(gm, n, fight, false));
        Arrive();
    }

    /// <summary>
    /// Sums one float stat over all current enemies by reading that field from each element of the
    /// enemies array.
    /// </summary>
    private static float Enemies(GameManager gm, string stat) => Field<Array>(gm, "enemies").Cast<object>().Sum(e => Field<float>(e, stat));

    // Fights encounter n, its draws fixed by the seed, skipped or played; closes it and tells if it was won.
    private static bool Fight(GameManager gm, int n, int seed, bool skip, string said = null)
    {
        // The win count is read first. The fight counts as won only if this count has risen by the
        // end.
        int won = gm.GetComponent<Stats>().GetFightsWon();
        Random.InitState(seed);
        if (n == 3) gm.FightA3(); else gm.FightA5();
        // Skip is pressed while the fight shows; one that neither side can win ends at once.
        if (!skip || !On("Accident0" + n, "Third")) Fought(n);
        else if (n == 3) gm.SkipFightA3();
        else gm.SkipFightA5();
        if (said != null) Assert.Equal(said, Said(n));
        // The panel is closed here, so after Fight the caller only has to finish the trip with
        // Arrive.
        if (n == 3) gm.CloseA3(); else gm.CloseA5();
        return gm.GetComponent<Stats>().GetFightsWon() > won;
    }
}
