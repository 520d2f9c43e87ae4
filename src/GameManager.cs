/*
 * Declares the state that one Unity MonoBehaviour keeps for a game of goods, towns, caravans and
 * travel. This covers inspector-wired panels, buttons, images and text for the interface; fixed
 * tables of goods, town names, caravan prices and income milestones; and runtime fields for gold,
 * cargo, party strength, the calendar, quests and purchases. Fixed-size arrays are allocated when
 * the component is constructed, while fields with no initializer start as null, zero or false. The
 * only behaviour is the scene-load hook that restores normal time flow. System and UnityEngine
 * both define Random, so the alias binds that name to Unity's generator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using Random = UnityEngine.Random;

public partial class GameManager : MonoBehaviour
{
	// Class members

	private const int WARES_FOREACH = 14;
	private const int ACCIDENT_TYPES = 6;
	/// <summary>
	/// Sizes lost, accidents and accidentFlags alike, so all three have five entries and share one
	/// index range, 0 to 4. It also matches the five STRING_LOST fields.
	/// </summary>
	private const int ACCIDENTS_NUMBER = 5;
	/// <summary>
	/// Equals the length of every sceneNTownNames table (eleven names each) and the number of
	/// per-town goods fields, town1Goods through town11Goods.
	/// </summary>
	private const int TOWNS_NUMBER = 11;

	/// <summary>
	/// Static, so one reference is shared across all GameManager components and survives scene
	/// loads; it starts null.
	/// </summary>
	public static GameManager instance = null;

	/// <summary>
	/// SerializeField lets Unity save these private references and show them in the inspector; a
	/// reference left unassigned in the scene stays null.
	/// </summary>
	[SerializeField]
	private GameObject achievementsPanel;
	[SerializeField]
	private GameObject mapPanel;
	[SerializeField]
	private GameObject caravanPanel;
	[SerializeField]
	private GameObject marketplacePanel;
	[SerializeField]
	private GameObject mercenariesPanel;
	[SerializeField]
	private GameObject tavernPanel;
	/// <summary>
	/// Unlike the panels around it, this one is public, so other classes can read or replace it;
	/// Unity serializes public fields regardless of the attribute.
	/// </summary>
	[SerializeField]
	public GameObject travelPanel;
	[SerializeField]
	private Button achievementsButton;
	[SerializeField]
	private Button caravanButton;
	[SerializeField]
	private Button marketplaceButton;
	[SerializeField]
	private Button mercenariesButton;
	[SerializeField]
	private Button tavernButton;
	/// <summary>
	/// Each of the five tab buttons above has a Banner twin. The town panels, merchandises, item
	/// slots, item panels, achievements scroll view and tab roots are paired the same way, so both
	/// sets need wiring in the scene.
	/// </summary>
	[SerializeField]
	private Button achievementsButtonBanner;
	[SerializeField]
	private Button caravanButtonBanner;
	[SerializeField]
	private Button marketplaceButtonBanner;
	[SerializeField]
	private Button mercenariesButtonBanner;
	[SerializeField]
	private Button tavernButtonBanner;
	[SerializeField]
	private GameObject[] townPanels;
	[SerializeField]
	private GameObject[] townPanelsBanner;
	[SerializeField]
	private GameObject[] mercenariesToHire;
	[SerializeField]
	private GameObject[] merchandises;
	[SerializeField]
	private GameObject[] merchandisesBanner;
	[SerializeField]
	private Text actualCaravanName;
	[SerializeField]
	private Image actualCaravanImage;
	[SerializeField]
	private Image caravanTravelImage;
	[SerializeField]
	private Text goldText;
	[SerializeField]
	private Text cargoText;
	[SerializeField]
	private GameObject console;
	[SerializeField]
	private Text dateText;
	[SerializeField]
	private GameObject robbedStrangerPanel;
	[SerializeField]
	private GameObject[] UIItemsSlots;
	[SerializeField]
	private GameObject[] UIItemsSlotsBanner;
	[SerializeField]
	private GameObject achievementsScrollView;
	[SerializeField]
	private GameObject achievementsScrollViewBanner;
	[SerializeField]
	private Button items;
	[SerializeField]
	private Button enchantedItems;
	[SerializeField]
	private GameObject itemsPanel;
	[SerializeField]
	private GameObject enchantedItemsPanel;
	[SerializeField]
	private GameObject itemsPanelBanner;
	[SerializeField]
	private GameObject enchantedItemsPanelBanner;
	[SerializeField]
	private GameObject thankyouScreen;
	[SerializeField]
	private GameObject goldShopPanel;
	[SerializeField]
	private Transform tabsNoBanner;
	[SerializeField]
	private Transform tabsBanner;
	[SerializeField]
	private GameObject adQuestPanel;
	[SerializeField]
	private GameObject ratePanel;

	private Stats stats;
	private LanguageManager languageManager;
	private bool gameInitialized=false;

	private GameObject activePanel;
	private Button activeButton;

	private string appstoreLink = "https://play.google.com/store/apps/details?id=com.zentanex.pockettrader";

	private string [] names = {"Drogo" , "Sandro" , "Beringer" , "Thomlin" , "Nostrid" , "Stir" , "Nauld" , "Vostmaur" , "Braum" , "Jaden" , "Lytton" , "Geffery" , "Ivan" , "Cassius" , "Hubard" , "Serlo"};
	private Mercenary [] mercenaries = new Mercenary[5];    //if mercenariesToHire gameobject's length changes, edit this number as well!
	private Mercenary [] ownedMercenaries = new Mercenary[4];  // (+player)
	private Item [] ownedItems = new Item[10];

	/// <summary>
	/// The .0 literals force floating-point division: 50.0 / 255 is about 0.196 and 200.0 / 255
	/// about 0.784, whereas integer 50 / 255 would give 0 and zero out the channel.
	/// </summary>
	private Color pGreen = new Color((float)(50.0 / 255), (float)(200.0 / 255), (float)(50.0 / 255));
	/// <summary>
	/// Full red channel with green and blue at 100.0 / 255, about 0.392, giving a light red.
	/// </summary>
	private Color pRed = new Color(1f,(float)(100.0 / 255),(float)(100.0 / 255));
	private Color pGrey = new Color((float)(50.0 / 255), (float)(50.0 / 255), (float)(50.0 / 255));


	//string constants loc

	private string[] goodsRespectivelyToUser = new string[WARES_FOREACH];
	/// <summary>
	/// Six slots, the same count as itemsImageFileNames and the STRING_ITEM_NAME1 to
	/// STRING_ITEM_NAME6 fields.
	/// </summary>
	private string[] itemNames = new string[6];
	/// <summary>
	/// Four slots, one per STRING_TOMODIFY field: caravan speed, chance to flee, party attack and
	/// party defense.
	/// </summary>
	private string[] whatToModifyLocalized = new string[4];

	/// <summary>
	/// Fourteen entries, equal to WARES_FOREACH, so its length matches goodsRespectivelyToUser and
	/// the fourteen STRING_GOODS fields, which are declared in the same order from Grain to Weapon.
	/// </summary>
	public static readonly string[] goodsRespectively = { "Grain", "Coal", "Fruits", "Fishes", "Salt", "Wine", "Spices", "Medicines", "Iron", "Narcotics", "Poison", "Bronze", "Rubies", "Weapon" };

	private static readonly int[] AVAILABLE_WARES_FOREACH = { 0, 2, 5, 7, 9, 10 };
	private string [] lost = new string[ACCIDENTS_NUMBER];
	private float [] accidents = new float[ACCIDENTS_NUMBER];

	private bool [] accidentFlags = new bool[ACCIDENTS_NUMBER];

	private string actualTown;
	private string actualTownToUser;
	private Transform actualTownTransform;
	private Mercenary [] enemies;

	int gold;
	int cargo;
	int cargoLimit;
	int oneTimeProfit;
	int unlockedMerchandises;
	Sprite oldSprite;

	string [] townNames;
	/// <summary>
	/// static readonly fixes only the array reference, so its six elements can still be
	/// overwritten; the same holds for the town name tables, goodsRespectively and the price and
	/// milestone tables.
	/// </summary>
	static readonly string[] itemsImageFileNames = { "Golden Bracelet" , "Clover" , "Rabbit's Foot" , "Crystal Ball" , "King's Cloak" , "Hermit's Book" };
	GameObject [] townsGameObjects;
	float travellingDistance;
	/// <summary>
	/// Five tables of eleven town names each, one per scene number in the field name.
	/// </summary>
	private static readonly string[] scene1TownNames = { "Dimask" , "Thummah" , "Harrakine" , "Antines" , "Umme" , "Poyula" , "Soyate" , "Falkirk", "Redwater" , "Bellenau" , "Sanlow"};
	private static readonly string[] scene2TownNames = { "Eldham", "Aramore", "Linemell" , "Hirane" , "Chabert" , "Bleakburn" , "Caelfall" , "Galssop" , "Keld" , "Panshaw" , "Panbu"};
	private static readonly string[] scene3TownNames = { "Hwen" , "Caershire" , "Hillfar" , "Azmar" , "Beldell" , "Venzor" , "Ashfield" , "Viosey" , "Haran" , "Taewe" , "Bellwyn" };
	private static readonly string[] scene4TownNames = { "Bagat" , "Aspra" , "Aldecoa" , "Hova" , "Nassope" , "Chugur" , "Atexane" , "Yagel" , "Goka" , "Galtviken" , "Igriso"};
	private static readonly string[] scene5TownNames = { "Laguneta" , "Kurangiri" , "Bowlam" , "Zortepa" , "Gwotori" , "Eylou" , "Falga" , "Gouassem" , "Saraspur" , "Djaarir" , "Batna"};

	/// <summary>
	/// Four prices in ascending order, from 15000 to 1000000, all well within int range.
	/// </summary>
	private static readonly int[] CARAVAN_PRICES = new int[] {15000, 40000 , 200000 , 1000000};
	/// <summary>
	/// Ten ascending thresholds from 20000 to 1000000; a separate four-entry ascending table
	/// follows.
	/// </summary>
	private static readonly int[] INCOME_MILESTONES = new int[] { 20000 , 40000 , 60000 , 120000 , 200000 , 300000 , 450000 , 600000 , 800000 , 1000000 };
	private static readonly int[] NEW_ISLAND_INCOME_MILESTONES = new int[] {50000 , 225000 , 500000 , 850000};

	int accidentCount;

	bool robbedStranger;
	bool helpedStranger;

	int travelCosts;

	int crewLimit;

	bool showAchNotification;

	Vector3 to;

	DateTime date;
	double dateStep;
	double[] dayChangePoints;
	bool [] dayChangeFlags;
	string season;

	float travelSpeed;
	float overallTravelling;

	float partyAttack;
	float partyDefense;
	float chanceToFlee;

	Image mapImage;

	float mapAlphaColor;

	int maxRumors;

	string safeRoute;

	ScrollRect mapScrollRect;


	//QUESTS AND ADS
	public bool ProductBought_MercenariesBooster50 { get; set; } 
	/// <summary>
	/// These auto-properties start false and have public setters, so any class can set them.
	/// </summary>
	public bool ProductBought_ChanceToFlee100 { get; set; }
	public bool ProductBought_ChanceToFindNormalItem { get; set; }
	public bool ProductBought_DoubleIncome { get; set; }

	private TransportQuest activeTransportQuest;
	private SearchingQuest activeSearchingQuest;
	private TransportQuest qt;
	private SearchingQuest qs;

	private float timeSinceLastAd;
	private bool questAd;

	public bool ShowingBanner { get; set; }

	private string dateSystemLanguage;
	private int caravanNumber;
	private double priceMultiplier;
	private bool tmp_winState;

	/// <summary>
	/// Eleven per-town goods fields, one per TOWNS_NUMBER entry, each null until an array is
	/// assigned.
	/// </summary>
	private Merchandise[] town1Goods;
	private Merchandise[] town2Goods;
	private Merchandise[] town3Goods;
	private Merchandise[] town4Goods;
	private Merchandise[] town5Goods;
	private Merchandise[] town6Goods;
	private Merchandise[] town7Goods;
	private Merchandise[] town8Goods;
	private Merchandise[] town9Goods;
	private Merchandise[] town10Goods;
	private Merchandise[] town11Goods;
	private Merchandise[] actualTownGoods;

	private int[] ownedGoods;
	private int[] purchasePrices;
	private int[] purchaseStock;

	//STRING CONSTANTS
	string STRING_TUTORIAL_ACHIEVEMENTS;
	/// <summary>
	/// None of these text fields has an initializer, so each holds null until assigned, and reading
	/// one earlier yields null rather than text.
	/// </summary>
	string STRING_TUTORIAL_CARAVAN;
	string STRING_TUTORIAL_MAINMENU;
	string STRING_TUTORIAL_MAP;
	string STRING_TUTORIAL_MARKETPLACE;
	string STRING_TUTORIAL_MERCENARIES;
	string STRING_TUTORIAL_TAVERN;
	string STRING_TUTORIAL_MAP2;
	string STRING_ADQUEST_QUESTION;
	string STRING_ROBBED_INFO;
	string STRING_SEASON_AUTUMN;
	string STRING_SEASON_WINTER;
	string STRING_SEASON_SPRING;
	string STRING_SEASON_SUMMER;
	string STRING_QUEST_COMPLETED;
	string STRING_IAP_ALREADYBOUGHT;

	string STRING_NOTIFICATION_NOTENOUGHGOLD;
	string STRING_NOTIFICATION_NOTENOUGHSTOCK;
	string STRING_NOTIFICATION_NOTENOUGHCARGO;
	string STRING_NOTOFICATION_NOTENOUGHGOLDORCARGO;

	string STRING_NOTIFICATION_LOWERCARAVANLVL;
	string STRING_NOTIFICATION_PARTYSIZELIMIT;
	string STRING_NOTIFICATION_TAVERNTHANKS;
	string STRING_TAVERN_C1A1;
	string STRING_TAVERN_C1A2;
	string STRING_TAVERN_C2A1;
	string STRING_TAVERN_C2A2;
	string STRING_TAVERN_C2A3;
	string STRING_TAVERN_ROUTE;
	string STRING_TAVERN_FINISHORABORT;
	string STRING_TAVERN_SEARCHMILESTONE;
	string STRING_AD_NOTREADY;
	string STRING_AD_THANKS;
	string STRING_CARAVAN_NAME1;
	string STRING_CARAVAN_NAME2;
	string STRING_CARAVAN_NAME3;
	string STRING_CARAVAN_NAME4;
	string STRING_CARAVAN_NAME5;
	string STRING_CARAVAN_CREWLIMIT1;
	string STRING_CARAVAN_CREWLIMIT2;
	string STRING_CARAVAN_CREWLIMIT3;
	string STRING_CARAVAN_CREWLIMIT4;
	string STRING_CARAVAN_CREWLIMIT5;
	string STRING_CARAVAN_BUYQUESTION;
	string STRING_MERCENARIES_ATTACK;
	string STRING_MERCENARIES_DEFENSE;
	string STRING_MERCENARIES_TRAVELLING;
	string STRING_MERCHANDISE_UNLOCKGOAL;
	string STRING_MERCHANDISE_UNAVAILABLE;
	string STRING_TOWNPANEL_COSTS;
	string STRING_TOWNPANEL_DISTANCE;
	string STRING_TRAVEL_ORDERTROOPS;
	string STRING_TRAVEL_SAVAGES;
	string STRING_TRAVEL_GOODS_CARGOFULL;
	string STRING_TRAVEL_GOODS_EMPTY;
	string STRING_TRAVEL_GOODS_FOUND;
	string STRING_TRAVEL_ITEM_FOUND;
	string STRING_TRAVEL_ITEM_FOUND_FULL;
	string STRING_TRAVEL_MAP_FOUND;
	string STRING_TRAVEL_IGNORECRATES;
	string STRING_TRAVEL_STRANGER_HELP_JOIN;
	string STRING_TRAVEL_STRANGER_HELP_NOSPACE;
	string STRING_TRAVEL_STRANGER_HELP_THANKED;
	string STRING_TRAVEL_STRANGER_ROB_NOGOLD;
	string STRING_TRAVEL_STRANGER_ROB_REVENGE;
	string STRING_TRAVEL_STRANGER_ROB_ROB;
	string STRING_TRAVEL_STRANGER_LEAVE;
	string STRING_TRAVEL_FLEE_FALSE;
	string STRING_TRAVEL_FLEE_TRUE;
	string STRING_TRAVEL_FIGHT_HEALTH;
	string STRING_TRAVEL_SAVAGES_WIN;
	string STRING_TRAVEL_SAVAGES_LOSE;
	string STRING_TRAVEL_GUARDS_WIN;
	string STRING_TRAVEL_GUARDS_LOSE;
	string STRING_TRAVEL_SAVAGES_SURRENDER_HIDGOLD;
	string STRING_TRAVEL_SAVAGES_SURRENDER;
	string STRING_TRAVEL_THIEF_RAN;
	string STRING_TRAVEL_THIEF_STOLE;
	string STRING_TRAVEL_GUARDS_FOUNDILLEGAL;
	string STRING_TRAVEL_GUARDS_NOILLEGAL;
	string STRING_QUEST_ACCEPTED;
	string STRING_QUEST_MILESTONE;
	string STRING_TRAVEL_STRANGER_PUNISHMENT;
	string STRING_TRAVEL_STRANGER_REWARD;
	string STRING_QUEST_QS_NAME;
	string STRING_QUEST_QS_TARGET;
	string STRING_QUEST_QTQS_REWARD;
	string STRING_QUEST_QT_TARGET;
	string STRING_QUEST_QT_NAME;
	string STRING_QUEST_QT_TARGET_SHORT;
	string STRING_GOODS_GRAIN;
	string STRING_GOODS_COAL;
	string STRING_GOODS_FRUITS;
	string STRING_GOODS_FISHES;
	string STRING_GOODS_SALT;
	string STRING_GOODS_WINE;
	string STRING_GOODS_SPICES;
	string STRING_GOODS_MEDICINES;
	string STRING_GOODS_IRON;
	string STRING_GOODS_NARCOTICS;
	string STRING_GOODS_POISON;
	string STRING_GOODS_BRONZE;
	string STRING_GOODS_RUBIES;
	string STRING_GOODS_WEAPON;
	string STRING_LOST1;
	string STRING_LOST2;
	string STRING_LOST3;
	string STRING_LOST4;
	string STRING_LOST5;
	string STRING_ITEM_NAME1;
	string STRING_ITEM_NAME2;
	string STRING_ITEM_NAME3;
	string STRING_ITEM_NAME4;
	string STRING_ITEM_NAME5;
	string STRING_ITEM_NAME6;
	string STRING_TOMODIFY_CARAVANSPEED;
	string STRING_TOMODIFY_CHANCETOFLEE;
	string STRING_TOMODIFY_PARTYATTACK;
	string STRING_TOMODIFY_PARTYDEFENSE;
	string STRING_RATE_TEXT;
	string EDITOR_QUEST_ACCEPT;

	/// <summary>
	/// HideInInspector keeps these public strings out of the inspector but leaves them public for
	/// other classes to read; Unity still serializes them because they are public.
	/// </summary>
	[HideInInspector]
	public string STRING_STATS_OVERALLINCOME;
	[HideInInspector]
	public string STRING_STATS_INCOMELVL1;
	[HideInInspector]
	public string STRING_STATS_INCOMELVL2;
	[HideInInspector]
	public string STRING_STATS_INCOMELVL3;
	[HideInInspector]
	public string STRING_STATS_INCOMELVL4;
	[HideInInspector]
	public string STRING_STATS_TRAVELSLVL1;
	[HideInInspector]
	public string STRING_STATS_TRAVELSLVL2;
	[HideInInspector]
	public string STRING_STATS_TRAVELSLVL3;
	[HideInInspector]
	public string STRING_STATS_TRAVELSLVL4;
	[HideInInspector]
	public string STRING_STATS_QUESTSLVL1;
	[HideInInspector]
	public string STRING_STATS_QUESTSLVL2;
	[HideInInspector]
	public string STRING_STATS_QUESTSLVL3;
	[HideInInspector]
	public string STRING_STATS_QUESTSLVL4;
	[HideInInspector]
	public string STRING_STATS_FIGHTSWONLVL1;
	[HideInInspector]
	public string STRING_STATS_FIGHTSWONLVL2;
	[HideInInspector]
	public string STRING_STATS_FIGHTSWONLVL3;
	[HideInInspector]
	public string STRING_STATS_FIGHTSWONLVL4;
	[HideInInspector]
	public string STRING_STATS_FIGHTSLOSTLVL1;
	[HideInInspector]
	public string STRING_STATS_FIGHTSLOSTLVL2;
	[HideInInspector]
	public string STRING_STATS_FIGHTSLOSTLVL3;
	[HideInInspector]
	public string STRING_STATS_FIGHTSLOSTLVL4;
	[HideInInspector]
	public string STRING_STATS_INCOME;
	[HideInInspector]
	public string STRING_STATS_TRAVELS;
	[HideInInspector]
	public string STRING_STATS_QUESTS;
	[HideInInspector]
	public string STRING_STATS_FIGHTSWON;
	[HideInInspector]
	public string STRING_STATS_FIGHTSLOST;
	[HideInInspector]
	public string STRING_STATS_INFO_INCOME;
	[HideInInspector]
	public string STRING_STATS_INFO_TRAVELS;
	[HideInInspector]
	public string STRING_STATS_INFO_QUESTS;
	[HideInInspector]
	public string STRING_STATS_INFO_FIGHTSWON;
	[HideInInspector]
	public string STRING_STATS_INFO_FIGHTSLOST;


	IEnumerator tutorialCoroutine;

	/// <summary>
	/// Unity calls this message on the component after a scene finishes loading.
	/// </summary>
	void OnLevelWasLoaded()
	{
		// Sets time back to normal speed; if timeScale was left at 0 before the load, movement
		// driven by Time.deltaTime and scaled waits would otherwise stay frozen.
		Time.timeScale = 1;
	}


}
