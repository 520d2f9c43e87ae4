using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The overall counters (kept across islands; GameManager saves and loads them) and the texts that
/// show them: the caravan and party info texts and the achievements panel. Sits beside GameManager
/// on the same object.
/// </summary>
public class Stats : MonoBehaviour
{
	// Lower bound of each level, LVL1 to LVL4; a counter is at the highest bound it has reached.
	private static readonly int[] PROFIT_LEVELS = { 0, 50000, 250000, 1000000 };
	private static readonly int[] TRAVELS_LEVELS = { 0, 25, 100, 300 };
	private static readonly int[] QUESTS_LEVELS = { 0, 5, 20, 50 };
	private static readonly int[] FIGHTSWON_LEVELS = { 0, 5, 25, 100 };
	private static readonly int[] FIGHTSLOST_LEVELS = { 0, 5, 25, 100 };

	// Caravan and party info
	[SerializeField] private Text caravanSpeedText;
	[SerializeField] private Text partyAttackText;
	[SerializeField] private Text partyDefenseText;
	[SerializeField] private Text partyChanceToFleeText;

	// Achievements panel
	[SerializeField] private Text profitAchievementText;
	[SerializeField] private Text travelsAchievementText;
	[SerializeField] private Text questsAchievementText;
	[SerializeField] private Text fightsWonAchievementText;
	[SerializeField] private Text fightsLostAchievementText;

	private int overallProfit;
	// Profit that unlocks merchandise; a new island raises it to at least its milestone.
	private int fictionalProfit;
	private int travels;
	private int questsDone;
	private int fightsWon;
	private int fightsLost;

	// Holds the localized labels and level texts.
	private GameManager gameManager;

	void Awake()
	{
		gameManager = GetComponent<GameManager>();
	}

	#region Counters

	/// <summary>
	/// load true: a saved value; false: the profit after a sale. Both are stored and shown alike.
	/// </summary>
	public void SetOverallProfit(int value, bool load)
	{
		overallProfit = value;
		RefreshProfitAchievement();
	}

	public int GetOverallProfit() { return overallProfit; }

	public void SetFictionalProfit(int value) { fictionalProfit = value; }

	public int GetFictionalProfit() { return fictionalProfit; }

	public void SetTravels(int value) { travels = value; RefreshTravelsAchievement(); }

	public int GetTravels() { return travels; }

	public void IncrementTravels() { SetTravels(travels + 1); }

	public void SetQuestsDone(int value) { questsDone = value; RefreshQuestsAchievement(); }

	public int GetQuestsDone() { return questsDone; }

	public void IncrementQuestsDone() { SetQuestsDone(questsDone + 1); }

	public void SetFightsWon(int value) { fightsWon = value; RefreshFightsWonAchievement(); }

	public int GetFightsWon() { return fightsWon; }

	public void IncrementFightsWon() { SetFightsWon(fightsWon + 1); }

	public void SetFightsLost(int value) { fightsLost = value; RefreshFightsLostAchievement(); }

	public int GetFightsLost() { return fightsLost; }

	public void IncrementFightsLost() { SetFightsLost(fightsLost + 1); }

	#endregion

	#region Caravan and party info

	public void RefreshCaravanSpeedText(string text) { caravanSpeedText.text = text; }

	public void RefreshPartyAttackText(string text) { partyAttackText.text = text; }

	public void RefreshPartyDefenseText(string text) { partyDefenseText.text = text; }

	public void RefreshPartyChanceToFlee(string text) { partyChanceToFleeText.text = text; }

	#endregion

	#region Achievements

	public void RefreshProfitAchievement()
	{
		ShowAchievement(profitAchievementText, gameManager.STRING_STATS_INCOME, overallProfit, PROFIT_LEVELS,
			gameManager.STRING_STATS_INCOMELVL1, gameManager.STRING_STATS_INCOMELVL2, gameManager.STRING_STATS_INCOMELVL3, gameManager.STRING_STATS_INCOMELVL4);
	}

	public void RefreshTravelsAchievement()
	{
		ShowAchievement(travelsAchievementText, gameManager.STRING_STATS_TRAVELS, travels, TRAVELS_LEVELS,
			gameManager.STRING_STATS_TRAVELSLVL1, gameManager.STRING_STATS_TRAVELSLVL2, gameManager.STRING_STATS_TRAVELSLVL3, gameManager.STRING_STATS_TRAVELSLVL4);
	}

	public void RefreshQuestsAchievement()
	{
		ShowAchievement(questsAchievementText, gameManager.STRING_STATS_QUESTS, questsDone, QUESTS_LEVELS,
			gameManager.STRING_STATS_QUESTSLVL1, gameManager.STRING_STATS_QUESTSLVL2, gameManager.STRING_STATS_QUESTSLVL3, gameManager.STRING_STATS_QUESTSLVL4);
	}

	public void RefreshFightsWonAchievement()
	{
		ShowAchievement(fightsWonAchievementText, gameManager.STRING_STATS_FIGHTSWON, fightsWon, FIGHTSWON_LEVELS,
			gameManager.STRING_STATS_FIGHTSWONLVL1, gameManager.STRING_STATS_FIGHTSWONLVL2, gameManager.STRING_STATS_FIGHTSWONLVL3, gameManager.STRING_STATS_FIGHTSWONLVL4);
	}

	public void RefreshFightsLostAchievement()
	{
		ShowAchievement(fightsLostAchievementText, gameManager.STRING_STATS_FIGHTSLOST, fightsLost, FIGHTSLOST_LEVELS,
			gameManager.STRING_STATS_FIGHTSLOSTLVL1, gameManager.STRING_STATS_FIGHTSLOSTLVL2, gameManager.STRING_STATS_FIGHTSLOSTLVL3, gameManager.STRING_STATS_FIGHTSLOSTLVL4);
	}

	// E.g. "Travels: 30 - Wanderer": the level text is the one of the highest bound reached.
	private static void ShowAchievement(Text text, string label, int value, int[] bounds, params string[] levelTexts)
	{
		int level = 0;
		for (int i = 1; i < bounds.Length; i++)
		{
			if (value >= bounds[i]) level = i;
		}
		text.text = string.Format("{0}: {1} - {2}", label, value, levelTexts[level]);
	}

	#endregion
}
