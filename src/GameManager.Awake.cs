/*
 * Sets up the GameManager singleton when Unity wakes the object and, for a scene that has no saved
 * gold entry, builds a fresh trading state. Awake first caches the Stats component and the
 * localization manager, then claims or gives up the shared instance slot, then allocates one
 * merchandise array per town plus three int arrays for the player. Only when PlayerPrefs lacks the
 * scene's gold key does it place the player in the first town, set starting gold, roll random
 * prices and stock for eleven towns, and pick a date and a travel speed. When that key exists,
 * this method only allocates the arrays and leaves the remaining fields as they were.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using SmartLocalization;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public partial class GameManager : MonoBehaviour
{

	/// <summary>
	/// Unity calls Awake once, when the object is created or its scene loads, and before Start.
	/// Because of that, code in this class that runs from Start or later can rely on every array
	/// below being allocated.
	/// </summary>
	void Awake()
	{
		// GetComponent searches only this GameObject, so stats is null when no Stats component is
		// attached to the same object.
		stats = GetComponent<Stats>();
		// Reads LanguageManager.Instance once and keeps it in a field, so later code in the class
		// can use languageManager instead of the static accessor.
		languageManager = LanguageManager.Instance;

		// Singleton guard. The first GameManager to wake stores itself in instance. Any later one
		// that finds a different object already stored destroys its own GameObject. Unity defers
		// Destroy until the end of the current frame, so every remaining step of this method still
		// runs on the duplicate before it disappears.
		if (instance == null)
			instance = this;
		else if (instance != this)
			Destroy(gameObject);
		
		// Each town gets its own array of WARES_FOREACH slots. The new-game branch writes indices
		// 0 through 13 of all eleven town arrays, so WARES_FOREACH must be at least 14, or those
		// writes throw IndexOutOfRangeException. The arrays are allocated on every Awake, whether
		// or not a save exists.
		town1Goods = new Merchandise[WARES_FOREACH];
		town2Goods = new Merchandise[WARES_FOREACH];
		town3Goods = new Merchandise[WARES_FOREACH];
		town4Goods = new Merchandise[WARES_FOREACH];
		town5Goods = new Merchandise[WARES_FOREACH];
		town6Goods = new Merchandise[WARES_FOREACH];
		town7Goods = new Merchandise[WARES_FOREACH];
		town8Goods = new Merchandise[WARES_FOREACH];
		town9Goods = new Merchandise[WARES_FOREACH];
		town10Goods = new Merchandise[WARES_FOREACH];
		town11Goods = new Merchandise[WARES_FOREACH];
		// actualTownGoods gets the same length as each town array. Nothing in this method fills
		// it, so its slots stay at their default values here.
		actualTownGoods = new Merchandise[WARES_FOREACH];
		// ownedGoods, purchasePrices and purchaseStock have the same length as the merchandise
		// arrays. C# zero-fills new int arrays, so every slot in all three starts at 0.
		ownedGoods = new int[WARES_FOREACH];
		purchasePrices = new int[WARES_FOREACH];
		purchaseStock = new int[WARES_FOREACH];
		
		// New-game test. The key is "Gold" followed by the active scene's build index, so build
		// index 3 checks "Gold3" and each scene has its own flag. When the key exists, none of the
		// defaults below are applied, and the merchandise arrays just allocated stay unfilled by
		// this method.
		if(!PlayerPrefs.HasKey("Gold" + SceneManager.GetActiveScene().buildIndex.ToString()))
		{
			// The player starts in the town whose internal key is "Town1". The same name is the
			// child looked up on the map a few lines below, so the two must stay in step.
			actualTown = "Town1";
			
			// Chooses the name shown to the player from the first entry of the current scene's
			// town-name array. Only build indices 1 to 5 are handled. Any other index, such as 0,
			// falls through with actualTownToUser unchanged. An empty name array for the matching
			// scene throws IndexOutOfRangeException.
			switch(SceneManager.GetActiveScene().buildIndex)
			{
				case 1:
					actualTownToUser = scene1TownNames[0];
					break;
				case 2:
					actualTownToUser = scene2TownNames[0];
					break;
				case 3:
					actualTownToUser = scene3TownNames[0];
					break;
				case 4:
					actualTownToUser = scene4TownNames[0];
					break;
				case 5:
					actualTownToUser = scene5TownNames[0];
					break;
			}
			
			// Walks mapPanel's hierarchy to its child "Map", then to that child's "Town1".
			// FindChild returns null for a missing child, so a missing "Map" makes the chained
			// .transform throw NullReferenceException. A missing "Town1" just leaves
			// actualTownTransform null.
			actualTownTransform = mapPanel.transform.FindChild("Map").transform.FindChild("Town1");

			// Starting purse for a new game in this scene. For scale, the third constructor
			// argument drawn below is 20 to 30 for FruitsTown1 and 12500 to 14999 for WeaponTown1.
			gold = 5000;
			// cargo, maxRumors and timeSinceLastAd are reset here only, inside the new-game
			// branch, so a scene with a gold key keeps whatever values these fields already hold.
			cargo = 0;
			maxRumors = 0;
			timeSinceLastAd = 0f;
			//Town1 goods
			town1Goods[0] = new Merchandise("GrainTown1", false, UnityEngine.Random.Range(30, 41), UnityEngine.Random.Range(50, 1000), true);
			// UnityEngine.Random.Range with int arguments excludes its upper bound. Here,
			// Range(60, 76) yields 60 to 75, and the last draw, Range(50, 1000), yields 50 to 999.
			// Most third-argument ranges end in a number one past a round value, such as 41 or 76,
			// so the round value itself can be drawn.
			town1Goods[1] = new Merchandise("CoalTown1", false, UnityEngine.Random.Range(60, 76), UnityEngine.Random.Range(50, 1000), true);
			town1Goods[2] = new Merchandise("FruitsTown1", false, UnityEngine.Random.Range(20, 31), UnityEngine.Random.Range(50, 1000), true);
			town1Goods[3] = new Merchandise("FishesTown1", false, UnityEngine.Random.Range(40, 51), UnityEngine.Random.Range(50, 1000), true);
			town1Goods[4] = new Merchandise("SaltTown1", false, UnityEngine.Random.Range(90, 111), UnityEngine.Random.Range(50, 1000), true);
			town1Goods[5] = new Merchandise("WineTown1", false, UnityEngine.Random.Range(120, 141), UnityEngine.Random.Range(50, 1000), true);
			town1Goods[6] = new Merchandise("SpicesTown1", false, UnityEngine.Random.Range(300, 331), UnityEngine.Random.Range(50, 1000), true);
			town1Goods[7] = new Merchandise("MedicinesTown1", false, UnityEngine.Random.Range(350, 401), UnityEngine.Random.Range(50, 1000), true);
			town1Goods[8] = new Merchandise("IronTown1", false, UnityEngine.Random.Range(150, 176), UnityEngine.Random.Range(50, 1000), true);
			// The second constructor argument is true only for the goods in slots 9, 10 and 13,
			// the Narcotics, Poison and Weapon entries. Every other slot passes false, and every
			// entry passes true as the fifth argument.
			town1Goods[9] = new Merchandise("NarcoticsTown1", true, UnityEngine.Random.Range(1000, 1201), UnityEngine.Random.Range(50, 1000), true);
			town1Goods[10] = new Merchandise("PoisonTown1", true, UnityEngine.Random.Range(900, 1051), UnityEngine.Random.Range(50, 1000), true);
			town1Goods[11] = new Merchandise("BronzeTown1", false, UnityEngine.Random.Range(450, 701), UnityEngine.Random.Range(50, 1000), true);
			// Unlike most rows, the bounds here end on a round number, so Range(4500, 5500) yields
			// 4500 to 5499 and can never produce 5500. The same holds for the weapon row, which
			// yields 12500 to 14999.
			town1Goods[12] = new Merchandise("RubiesTown1", false, UnityEngine.Random.Range(4500, 5500), UnityEngine.Random.Range(50, 1000), true);
			town1Goods[13] = new Merchandise("WeaponTown1", true, UnityEngine.Random.Range(12500, 15000), UnityEngine.Random.Range(50, 1000), true);
			//Town2 goods
			town2Goods[0] = new Merchandise("GrainTown2", false, UnityEngine.Random.Range(30, 41), UnityEngine.Random.Range(50, 1000), true);
			// Town2 uses the same slot order and ranges as Town1, but every value is drawn again.
			// The same good can therefore differ between towns: grain might be 31 in Town2 and 40
			// in Town1, and its last value anything from 50 to 999 in each.
			town2Goods[1] = new Merchandise("CoalTown2", false, UnityEngine.Random.Range(60, 76), UnityEngine.Random.Range(50, 1000), true);
			town2Goods[2] = new Merchandise("FruitsTown2", false, UnityEngine.Random.Range(20, 31), UnityEngine.Random.Range(50, 1000), true);
			town2Goods[3] = new Merchandise("FishesTown2", false, UnityEngine.Random.Range(40, 51), UnityEngine.Random.Range(50, 1000), true);
			town2Goods[4] = new Merchandise("SaltTown2", false, UnityEngine.Random.Range(90, 111), UnityEngine.Random.Range(50, 1000), true);
			town2Goods[5] = new Merchandise("WineTown2", false, UnityEngine.Random.Range(120, 141), UnityEngine.Random.Range(50, 1000), true);
			town2Goods[6] = new Merchandise("SpicesTown2", false, UnityEngine.Random.Range(300, 331), UnityEngine.Random.Range(50, 1000), true);
			town2Goods[7] = new Merchandise("MedicinesTown2", false, UnityEngine.Random.Range(350, 401), UnityEngine.Random.Range(50, 1000), true);
			town2Goods[8] = new Merchandise("IronTown2", false, UnityEngine.Random.Range(150, 176), UnityEngine.Random.Range(50, 1000), true);
			town2Goods[9] = new Merchandise("NarcoticsTown2", true, UnityEngine.Random.Range(1000, 1201), UnityEngine.Random.Range(50, 1000), true);
			town2Goods[10] = new Merchandise("PoisonTown2", true, UnityEngine.Random.Range(900, 1051), UnityEngine.Random.Range(50, 1000), true);
			town2Goods[11] = new Merchandise("BronzeTown2", false, UnityEngine.Random.Range(450, 701), UnityEngine.Random.Range(50, 1000), true);
			town2Goods[12] = new Merchandise("RubiesTown2", false, UnityEngine.Random.Range(4500, 5500), UnityEngine.Random.Range(50, 1000), true);
			town2Goods[13] = new Merchandise("WeaponTown2", true, UnityEngine.Random.Range(12500, 15000), UnityEngine.Random.Range(50, 1000), true);
			//Town3 goods
			town3Goods[0] = new Merchandise("GrainTown3", false, UnityEngine.Random.Range(30, 41), UnityEngine.Random.Range(50, 1000), true);
			// Each name string ends in its town number, such as "CoalTown3". Equal goods in
			// different towns therefore carry distinct names, while slot k holds the same kind of
			// good in every town.
			town3Goods[1] = new Merchandise("CoalTown3", false, UnityEngine.Random.Range(60, 76), UnityEngine.Random.Range(50, 1000), true);
			town3Goods[2] = new Merchandise("FruitsTown3", false, UnityEngine.Random.Range(20, 31), UnityEngine.Random.Range(50, 1000), true);
			town3Goods[3] = new Merchandise("FishesTown3", false, UnityEngine.Random.Range(40, 51), UnityEngine.Random.Range(50, 1000), true);
			town3Goods[4] = new Merchandise("SaltTown3", false, UnityEngine.Random.Range(90, 111), UnityEngine.Random.Range(50, 1000), true);
			town3Goods[5] = new Merchandise("WineTown3", false, UnityEngine.Random.Range(120, 141), UnityEngine.Random.Range(50, 1000), true);
			town3Goods[6] = new Merchandise("SpicesTown3", false, UnityEngine.Random.Range(300, 331), UnityEngine.Random.Range(50, 1000), true);
			town3Goods[7] = new Merchandise("MedicinesTown3", false, UnityEngine.Random.Range(350, 401), UnityEngine.Random.Range(50, 1000), true);
			town3Goods[8] = new Merchandise("IronTown3", false, UnityEngine.Random.Range(150, 176), UnityEngine.Random.Range(50, 1000), true);
			town3Goods[9] = new Merchandise("NarcoticsTown3", true, UnityEngine.Random.Range(1000, 1201), UnityEngine.Random.Range(50, 1000), true);
			town3Goods[10] = new Merchandise("PoisonTown3", true, UnityEngine.Random.Range(900, 1051), UnityEngine.Random.Range(50, 1000), true);
			town3Goods[11] = new Merchandise("BronzeTown3", false, UnityEngine.Random.Range(450, 701), UnityEngine.Random.Range(50, 1000), true);
			town3Goods[12] = new Merchandise("RubiesTown3", false, UnityEngine.Random.Range(4500, 5500), UnityEngine.Random.Range(50, 1000), true);
			town3Goods[13] = new Merchandise("WeaponTown3", true, UnityEngine.Random.Range(12500, 15000), UnityEngine.Random.Range(50, 1000), true);
			//Town4 goods
			town4Goods[0] = new Merchandise("GrainTown4", false, UnityEngine.Random.Range(30, 41), UnityEngine.Random.Range(50, 1000), true);
			town4Goods[1] = new Merchandise("CoalTown4", false, UnityEngine.Random.Range(60, 76), UnityEngine.Random.Range(50, 1000), true);
			town4Goods[2] = new Merchandise("FruitsTown4", false, UnityEngine.Random.Range(20, 31), UnityEngine.Random.Range(50, 1000), true);
			town4Goods[3] = new Merchandise("FishesTown4", false, UnityEngine.Random.Range(40, 51), UnityEngine.Random.Range(50, 1000), true);
			town4Goods[4] = new Merchandise("SaltTown4", false, UnityEngine.Random.Range(90, 111), UnityEngine.Random.Range(50, 1000), true);
			town4Goods[5] = new Merchandise("WineTown4", false, UnityEngine.Random.Range(120, 141), UnityEngine.Random.Range(50, 1000), true);
			town4Goods[6] = new Merchandise("SpicesTown4", false, UnityEngine.Random.Range(300, 331), UnityEngine.Random.Range(50, 1000), true);
			town4Goods[7] = new Merchandise("MedicinesTown4", false, UnityEngine.Random.Range(350, 401), UnityEngine.Random.Range(50, 1000), true);
			town4Goods[8] = new Merchandise("IronTown4", false, UnityEngine.Random.Range(150, 176), UnityEngine.Random.Range(50, 1000), true);
			town4Goods[9] = new Merchandise("NarcoticsTown4", true, UnityEngine.Random.Range(1000, 1201), UnityEngine.Random.Range(50, 1000), true);
			town4Goods[10] = new Merchandise("PoisonTown4", true, UnityEngine.Random.Range(900, 1051), UnityEngine.Random.Range(50, 1000), true);
			town4Goods[11] = new Merchandise("BronzeTown4", false, UnityEngine.Random.Range(450, 701), UnityEngine.Random.Range(50, 1000), true);
			town4Goods[12] = new Merchandise("RubiesTown4", false, UnityEngine.Random.Range(4500, 5500), UnityEngine.Random.Range(50, 1000), true);
			town4Goods[13] = new Merchandise("WeaponTown4", true, UnityEngine.Random.Range(12500, 15000), UnityEngine.Random.Range(50, 1000), true);
			//Town5 goods
			town5Goods[0] = new Merchandise("GrainTown5", false, UnityEngine.Random.Range(30, 41), UnityEngine.Random.Range(50, 1000), true);
			// Town5 repeats the fourteen rows with the suffix changed. Adding a new good means
			// adding a row with the next free index to every town block, and WARES_FOREACH must
			// cover that index.
			town5Goods[1] = new Merchandise("CoalTown5", false, UnityEngine.Random.Range(60, 76), UnityEngine.Random.Range(50, 1000), true);
			town5Goods[2] = new Merchandise("FruitsTown5", false, UnityEngine.Random.Range(20, 31), UnityEngine.Random.Range(50, 1000), true);
			town5Goods[3] = new Merchandise("FishesTown5", false, UnityEngine.Random.Range(40, 51), UnityEngine.Random.Range(50, 1000), true);
			town5Goods[4] = new Merchandise("SaltTown5", false, UnityEngine.Random.Range(90, 111), UnityEngine.Random.Range(50, 1000), true);
			town5Goods[5] = new Merchandise("WineTown5", false, UnityEngine.Random.Range(120, 141), UnityEngine.Random.Range(50, 1000), true);
			town5Goods[6] = new Merchandise("SpicesTown5", false, UnityEngine.Random.Range(300, 331), UnityEngine.Random.Range(50, 1000), true);
			town5Goods[7] = new Merchandise("MedicinesTown5", false, UnityEngine.Random.Range(350, 401), UnityEngine.Random.Range(50, 1000), true);
			town5Goods[8] = new Merchandise("IronTown5", false, UnityEngine.Random.Range(150, 176), UnityEngine.Random.Range(50, 1000), true);
			town5Goods[9] = new Merchandise("NarcoticsTown5", true, UnityEngine.Random.Range(1000, 1201), UnityEngine.Random.Range(50, 1000), true);
			town5Goods[10] = new Merchandise("PoisonTown5", true, UnityEngine.Random.Range(900, 1051), UnityEngine.Random.Range(50, 1000), true);
			town5Goods[11] = new Merchandise("BronzeTown5", false, UnityEngine.Random.Range(450, 701), UnityEngine.Random.Range(50, 1000), true);
			town5Goods[12] = new Merchandise("RubiesTown5", false, UnityEngine.Random.Range(4500, 5500), UnityEngine.Random.Range(50, 1000), true);
			town5Goods[13] = new Merchandise("WeaponTown5", true, UnityEngine.Random.Range(12500, 15000), UnityEngine.Random.Range(50, 1000), true);
			//Town6 goods
			town6Goods[0] = new Merchandise("GrainTown6", false, UnityEngine.Random.Range(30, 41), UnityEngine.Random.Range(50, 1000), true);
			// Town6 to Town11 follow the same pattern. Each row calls Random.Range twice, so a new
			// game makes 11 × 14 × 2 = 308 draws, and their results depend on the state of Unity's
			// global random generator at this point.
			town6Goods[1] = new Merchandise("CoalTown6", false, UnityEngine.Random.Range(60, 76), UnityEngine.Random.Range(50, 1000), true);
			town6Goods[2] = new Merchandise("FruitsTown6", false, UnityEngine.Random.Range(20, 31), UnityEngine.Random.Range(50, 1000), true);
			town6Goods[3] = new Merchandise("FishesTown6", false, UnityEngine.Random.Range(40, 51), UnityEngine.Random.Range(50, 1000), true);
			town6Goods[4] = new Merchandise("SaltTown6", false, UnityEngine.Random.Range(90, 111), UnityEngine.Random.Range(50, 1000), true);
			town6Goods[5] = new Merchandise("WineTown6", false, UnityEngine.Random.Range(120, 141), UnityEngine.Random.Range(50, 1000), true);
			town6Goods[6] = new Merchandise("SpicesTown6", false, UnityEngine.Random.Range(300, 331), UnityEngine.Random.Range(50, 1000), true);
			town6Goods[7] = new Merchandise("MedicinesTown6", false, UnityEngine.Random.Range(350, 401), UnityEngine.Random.Range(50, 1000), true);
			town6Goods[8] = new Merchandise("IronTown6", false, UnityEngine.Random.Range(150, 176), UnityEngine.Random.Range(50, 1000), true);
			town6Goods[9] = new Merchandise("NarcoticsTown6", true, UnityEngine.Random.Range(1000, 1201), UnityEngine.Random.Range(50, 1000), true);
			town6Goods[10] = new Merchandise("PoisonTown6", true, UnityEngine.Random.Range(900, 1051), UnityEngine.Random.Range(50, 1000), true);
			town6Goods[11] = new Merchandise("BronzeTown6", false, UnityEngine.Random.Range(450, 701), UnityEngine.Random.Range(50, 1000), true);
			town6Goods[12] = new Merchandise("RubiesTown6", false, UnityEngine.Random.Range(4500, 5500), UnityEngine.Random.Range(50, 1000), true);
			town6Goods[13] = new Merchandise("WeaponTown6", true, UnityEngine.Random.Range(12500, 15000), UnityEngine.Random.Range(50, 1000), true);
			//Town7 goods
			town7Goods[0] = new Merchandise("GrainTown7", false, UnityEngine.Random.Range(30, 41), UnityEngine.Random.Range(50, 1000), true);
			town7Goods[1] = new Merchandise("CoalTown7", false, UnityEngine.Random.Range(60, 76), UnityEngine.Random.Range(50, 1000), true);
			town7Goods[2] = new Merchandise("FruitsTown7", false, UnityEngine.Random.Range(20, 31), UnityEngine.Random.Range(50, 1000), true);
			town7Goods[3] = new Merchandise("FishesTown7", false, UnityEngine.Random.Range(40, 51), UnityEngine.Random.Range(50, 1000), true);
			town7Goods[4] = new Merchandise("SaltTown7", false, UnityEngine.Random.Range(90, 111), UnityEngine.Random.Range(50, 1000), true);
			town7Goods[5] = new Merchandise("WineTown7", false, UnityEngine.Random.Range(120, 141), UnityEngine.Random.Range(50, 1000), true);
			town7Goods[6] = new Merchandise("SpicesTown7", false, UnityEngine.Random.Range(300, 331), UnityEngine.Random.Range(50, 1000), true);
			town7Goods[7] = new Merchandise("MedicinesTown7", false, UnityEngine.Random.Range(350, 401), UnityEngine.Random.Range(50, 1000), true);
			town7Goods[8] = new Merchandise("IronTown7", false, UnityEngine.Random.Range(150, 176), UnityEngine.Random.Range(50, 1000), true);
			town7Goods[9] = new Merchandise("NarcoticsTown7", true, UnityEngine.Random.Range(1000, 1201), UnityEngine.Random.Range(50, 1000), true);
			town7Goods[10] = new Merchandise("PoisonTown7", true, UnityEngine.Random.Range(900, 1051), UnityEngine.Random.Range(50, 1000), true);
			town7Goods[11] = new Merchandise("BronzeTown7", false, UnityEngine.Random.Range(450, 701), UnityEngine.Random.Range(50, 1000), true);
			town7Goods[12] = new Merchandise("RubiesTown7", false, UnityEngine.Random.Range(4500, 5500), UnityEngine.Random.Range(50, 1000), true);
			town7Goods[13] = new Merchandise("WeaponTown7", true, UnityEngine.Random.Range(12500, 15000), UnityEngine.Random.Range(50, 1000), true);
			//Town8 goods
			town8Goods[0] = new Merchandise("GrainTown8", false, UnityEngine.Random.Range(30, 41), UnityEngine.Random.Range(50, 1000), true);
			town8Goods[1] = new Merchandise("CoalTown8", false, UnityEngine.Random.Range(60, 76), UnityEngine.Random.Range(50, 1000), true);
			town8Goods[2] = new Merchandise("FruitsTown8", false, UnityEngine.Random.Range(20, 31), UnityEngine.Random.Range(50, 1000), true);
			town8Goods[3] = new Merchandise("FishesTown8", false, UnityEngine.Random.Range(40, 51), UnityEngine.Random.Range(50, 1000), true);
			town8Goods[4] = new Merchandise("SaltTown8", false, UnityEngine.Random.Range(90, 111), UnityEngine.Random.Range(50, 1000), true);
			town8Goods[5] = new Merchandise("WineTown8", false, UnityEngine.Random.Range(120, 141), UnityEngine.Random.Range(50, 1000), true);
			town8Goods[6] = new Merchandise("SpicesTown8", false, UnityEngine.Random.Range(300, 331), UnityEngine.Random.Range(50, 1000), true);
			town8Goods[7] = new Merchandise("MedicinesTown8", false, UnityEngine.Random.Range(350, 401), UnityEngine.Random.Range(50, 1000), true);
			town8Goods[8] = new Merchandise("IronTown8", false, UnityEngine.Random.Range(150, 176), UnityEngine.Random.Range(50, 1000), true);
			town8Goods[9] = new Merchandise("NarcoticsTown8", true, UnityEngine.Random.Range(1000, 1201), UnityEngine.Random.Range(50, 1000), true);
			town8Goods[10] = new Merchandise("PoisonTown8", true, UnityEngine.Random.Range(900, 1051), UnityEngine.Random.Range(50, 1000), true);
			town8Goods[11] = new Merchandise("BronzeTown8", false, UnityEngine.Random.Range(450, 701), UnityEngine.Random.Range(50, 1000), true);
			town8Goods[12] = new Merchandise("RubiesTown8", false, UnityEngine.Random.Range(4500, 5500), UnityEngine.Random.Range(50, 1000), true);
			town8Goods[13] = new Merchandise("WeaponTown8", true, UnityEngine.Random.Range(12500, 15000), UnityEngine.Random.Range(50, 1000), true);
			//Town9 goods
			town9Goods[0] = new Merchandise("GrainTown9", false, UnityEngine.Random.Range(30, 41), UnityEngine.Random.Range(50, 1000), true);
			// Town9 draws from the same fixed ranges as every other town. No town has a price band
			// of its own, so any difference between towns comes only from the random draws.
			town9Goods[1] = new Merchandise("CoalTown9", false, UnityEngine.Random.Range(60, 76), UnityEngine.Random.Range(50, 1000), true);
			town9Goods[2] = new Merchandise("FruitsTown9", false, UnityEngine.Random.Range(20, 31), UnityEngine.Random.Range(50, 1000), true);
			town9Goods[3] = new Merchandise("FishesTown9", false, UnityEngine.Random.Range(40, 51), UnityEngine.Random.Range(50, 1000), true);
			town9Goods[4] = new Merchandise("SaltTown9", false, UnityEngine.Random.Range(90, 111), UnityEngine.Random.Range(50, 1000), true);
			town9Goods[5] = new Merchandise("WineTown9", false, UnityEngine.Random.Range(120, 141), UnityEngine.Random.Range(50, 1000), true);
			town9Goods[6] = new Merchandise("SpicesTown9", false, UnityEngine.Random.Range(300, 331), UnityEngine.Random.Range(50, 1000), true);
			town9Goods[7] = new Merchandise("MedicinesTown9", false, UnityEngine.Random.Range(350, 401), UnityEngine.Random.Range(50, 1000), true);
			town9Goods[8] = new Merchandise("IronTown9", false, UnityEngine.Random.Range(150, 176), UnityEngine.Random.Range(50, 1000), true);
			town9Goods[9] = new Merchandise("NarcoticsTown9", true, UnityEngine.Random.Range(1000, 1201), UnityEngine.Random.Range(50, 1000), true);
			town9Goods[10] = new Merchandise("PoisonTown9", true, UnityEngine.Random.Range(900, 1051), UnityEngine.Random.Range(50, 1000), true);
			town9Goods[11] = new Merchandise("BronzeTown9", false, UnityEngine.Random.Range(450, 701), UnityEngine.Random.Range(50, 1000), true);
			town9Goods[12] = new Merchandise("RubiesTown9", false, UnityEngine.Random.Range(4500, 5500), UnityEngine.Random.Range(50, 1000), true);
			town9Goods[13] = new Merchandise("WeaponTown9", true, UnityEngine.Random.Range(12500, 15000), UnityEngine.Random.Range(50, 1000), true);
			//Town10 goods
			town10Goods[0] = new Merchandise("GrainTown10", false, UnityEngine.Random.Range(30, 41), UnityEngine.Random.Range(50, 1000), true);
			town10Goods[1] = new Merchandise("CoalTown10", false, UnityEngine.Random.Range(60, 76), UnityEngine.Random.Range(50, 1000), true);
			town10Goods[2] = new Merchandise("FruitsTown10", false, UnityEngine.Random.Range(20, 31), UnityEngine.Random.Range(50, 1000), true);
			town10Goods[3] = new Merchandise("FishesTown10", false, UnityEngine.Random.Range(40, 51), UnityEngine.Random.Range(50, 1000), true);
			town10Goods[4] = new Merchandise("SaltTown10", false, UnityEngine.Random.Range(90, 111), UnityEngine.Random.Range(50, 1000), true);
			town10Goods[5] = new Merchandise("WineTown10", false, UnityEngine.Random.Range(120, 141), UnityEngine.Random.Range(50, 1000), true);
			town10Goods[6] = new Merchandise("SpicesTown10", false, UnityEngine.Random.Range(300, 331), UnityEngine.Random.Range(50, 1000), true);
			town10Goods[7] = new Merchandise("MedicinesTown10", false, UnityEngine.Random.Range(350, 401), UnityEngine.Random.Range(50, 1000), true);
			town10Goods[8] = new Merchandise("IronTown10", false, UnityEngine.Random.Range(150, 176), UnityEngine.Random.Range(50, 1000), true);
			town10Goods[9] = new Merchandise("NarcoticsTown10", true, UnityEngine.Random.Range(1000, 1201), UnityEngine.Random.Range(50, 1000), true);
			town10Goods[10] = new Merchandise("PoisonTown10", true, UnityEngine.Random.Range(900, 1051), UnityEngine.Random.Range(50, 1000), true);
			town10Goods[11] = new Merchandise("BronzeTown10", false, UnityEngine.Random.Range(450, 701), UnityEngine.Random.Range(50, 1000), true);
			town10Goods[12] = new Merchandise("RubiesTown10", false, UnityEngine.Random.Range(4500, 5500), UnityEngine.Random.Range(50, 1000), true);
			town10Goods[13] = new Merchandise("WeaponTown10", true, UnityEngine.Random.Range(12500, 15000), UnityEngine.Random.Range(50, 1000), true);
			//Town11 goods
			town11Goods[0] = new Merchandise("GrainTown11", false, UnityEngine.Random.Range(30, 41), UnityEngine.Random.Range(50, 1000), true);
			// Town11 is the last block. All eleven towns are filled the same way whatever scene is
			// active, even though only build indices 1 to 5 chose a display name above.
			town11Goods[1] = new Merchandise("CoalTown11", false, UnityEngine.Random.Range(60, 76), UnityEngine.Random.Range(50, 1000), true);
			town11Goods[2] = new Merchandise("FruitsTown11", false, UnityEngine.Random.Range(20, 31), UnityEngine.Random.Range(50, 1000), true);
			town11Goods[3] = new Merchandise("FishesTown11", false, UnityEngine.Random.Range(40, 51), UnityEngine.Random.Range(50, 1000), true);
			town11Goods[4] = new Merchandise("SaltTown11", false, UnityEngine.Random.Range(90, 111), UnityEngine.Random.Range(50, 1000), true);
			town11Goods[5] = new Merchandise("WineTown11", false, UnityEngine.Random.Range(120, 141), UnityEngine.Random.Range(50, 1000), true);
			town11Goods[6] = new Merchandise("SpicesTown11", false, UnityEngine.Random.Range(300, 331), UnityEngine.Random.Range(50, 1000), true);
			town11Goods[7] = new Merchandise("MedicinesTown11", false, UnityEngine.Random.Range(350, 401), UnityEngine.Random.Range(50, 1000), true);
			town11Goods[8] = new Merchandise("IronTown11", false, UnityEngine.Random.Range(150, 176), UnityEngine.Random.Range(50, 1000), true);
			town11Goods[9] = new Merchandise("NarcoticsTown11", true, UnityEngine.Random.Range(1000, 1201), UnityEngine.Random.Range(50, 1000), true);
			town11Goods[10] = new Merchandise("PoisonTown11", true, UnityEngine.Random.Range(900, 1051), UnityEngine.Random.Range(50, 1000), true);
			town11Goods[11] = new Merchandise("BronzeTown11", false, UnityEngine.Random.Range(450, 701), UnityEngine.Random.Range(50, 1000), true);
			town11Goods[12] = new Merchandise("RubiesTown11", false, UnityEngine.Random.Range(4500, 5500), UnityEngine.Random.Range(50, 1000), true);
			// After this row, each of the eleven town arrays holds fourteen entries, at indices 0
			// to 13. Slots at 14 and above, if WARES_FOREACH allows any, are left at their default
			// value.
			town11Goods[13] = new Merchandise("WeaponTown11", true, UnityEngine.Random.Range(12500, 15000), UnityEngine.Random.Range(50, 1000), true);

			//Initialize owned goods array
			for(int i = 0; i < ownedGoods.Length; i++)
				ownedGoods[i] = 0;

			// crewLimit also starts at 0, and like gold it is set only when the scene's gold key
			// is missing.
			crewLimit = 0;

			// The calendar keys "Year", "Month" and "Day" carry no scene index, unlike the gold
			// key, so a stored date is shared by every scene. PlayerPrefs.GetInt returns 0 for a
			// missing key, and DateTime throws ArgumentOutOfRangeException for month or day 0.
			// Month and Day must therefore be present and valid whenever Year is. Without Year,
			// date becomes 1 January of year 1, the smallest value DateTime allows.
			if(PlayerPrefs.HasKey("Year"))
				date = new DateTime(PlayerPrefs.GetInt("Year"), PlayerPrefs.GetInt("Month"), PlayerPrefs.GetInt("Day"));
			else
				date = new DateTime(1, 1, 1);

			// An enum's ToString returns the member name, so season holds the string "Winter". The
			// switch below compares against these exact, case-sensitive names, so renaming a
			// Season member would stop its case from matching.
			season = Season.Winter.ToString();

			// With season set to "Winter" just above, this switch gives travelSpeed 0.6. The full
			// table is Spring 0.9, Summer 1.2, Autumn 1.0 and Winter 0.6. Any other string matches
			// no case and leaves travelSpeed unchanged.
			switch (season)
			{
				case "Spring":
					travelSpeed = 0.9f;
					break;
				case "Summer":
					travelSpeed = 1.2f;
					break;
				case "Autumn":
					travelSpeed = 1f;
					break;
				case "Winter":
					travelSpeed = 0.6f;
					break;
			}
		}
	}
}
