/*
 * Saves the game state to Unity PlayerPrefs and loads it back, for the GameManager. Most keys end
 * with the active scene's build index, so each scene keeps its own save. The date, the ad timer,
 * the stats and the purchase flags use keys without that suffix, so every scene shares them.
 * SavePrefs writes scalars, quests, town goods, mercenaries and items, then flushes with
 * PlayerPrefs.Save. LoadPrefs reads the same key strings back and rebuilds the objects from them,
 * so any key renamed in one method must be renamed in the other.
 */
using SmartLocalization;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
public partial class GameManager : MonoBehaviour
{
    #region Functions
    /// <summary>
    /// Saves all the prefs that are used to remember everything else
    /// I didn't model class w/ function to turn them into prefs
    /// </summary>
    public void SavePrefs()
    {
        // Each key is a name plus the scene's build index. In the scene with build index 2, for
        // example, gold is stored as "Gold2", so moving a scene in the build order points it at a
        // different save.
        PlayerPrefs.SetInt("Gold" + SceneManager.GetActiveScene().buildIndex, gold);
        PlayerPrefs.SetInt("Cargo" + SceneManager.GetActiveScene().buildIndex, cargo);
        // caravanNumber 1 to 5 becomes "caravan1" to "caravan5", the resource name LoadPrefs
        // passes to Resources.Load. Any other value writes nothing, so the key keeps whatever it
        // held before or stays absent.
        if (caravanNumber == 1)
            PlayerPrefs.SetString("CaravanSpriteName" + SceneManager.GetActiveScene().buildIndex, "caravan1");

        else if (caravanNumber == 2)
            PlayerPrefs.SetString("CaravanSpriteName" + SceneManager.GetActiveScene().buildIndex, "caravan2");

        else if (caravanNumber == 3)
            PlayerPrefs.SetString("CaravanSpriteName" + SceneManager.GetActiveScene().buildIndex, "caravan3");

        else if (caravanNumber == 4)
            PlayerPrefs.SetString("CaravanSpriteName" + SceneManager.GetActiveScene().buildIndex, "caravan4");

        else if (caravanNumber == 5)
            PlayerPrefs.SetString("CaravanSpriteName" + SceneManager.GetActiveScene().buildIndex, "caravan5");

        // actualTown has to match a child GameObject name under the map, because LoadPrefs looks
        // up the town transform by this saved string. actualTownToUser is stored separately and
        // only restored as text.
        PlayerPrefs.SetString("ActualTown" + SceneManager.GetActiveScene().buildIndex, actualTown);
        PlayerPrefs.SetString("ActualTownToUser" + SceneManager.GetActiveScene().buildIndex, actualTownToUser);
        // crewLimit and travelSpeed are saved as plain values, not recomputed, so LoadPrefs
        // restores them exactly as they were.
        PlayerPrefs.SetInt("CrewLimit" + SceneManager.GetActiveScene().buildIndex, crewLimit);
        PlayerPrefs.SetFloat("TravelSpeed" + SceneManager.GetActiveScene().buildIndex, travelSpeed);
        // The date is split into three unsuffixed int keys shared by all scenes. LoadPrefs
        // rebuilds a DateTime from them and needs them to hold a valid date, because the DateTime
        // constructor rejects 0 for year, month or day.
        PlayerPrefs.SetInt("Day", date.Day);
        PlayerPrefs.SetInt("Month", date.Month);
        PlayerPrefs.SetInt("Year", date.Year);
        PlayerPrefs.SetString("Season" + SceneManager.GetActiveScene().buildIndex, season);
        PlayerPrefs.SetInt("MaxRumors" + SceneManager.GetActiveScene().buildIndex, maxRumors);
        // The ad timer has no scene suffix, so the time since the last ad carries over when
        // another scene is loaded.
        PlayerPrefs.SetFloat("TimeSinceLastAd", timeSinceLastAd);

        // Stats are global keys with no scene suffix, so every scene reads and overwrites the same
        // totals.
        PlayerPrefs.SetInt("OverallProfit", stats.GetOverallProfit());
        PlayerPrefs.SetInt("FictionalProfit", stats.GetFictionalProfit());
        PlayerPrefs.SetInt("OverallTravels", stats.GetTravels());
        PlayerPrefs.SetInt("OverallQuests", stats.GetQuestsDone());
        PlayerPrefs.SetInt("OverallFightsWon", stats.GetFightsWon());
        PlayerPrefs.SetInt("OverallFightsLost", stats.GetFightsLost());

        // A transport quest writes three keys. When there is none, the keys are deleted, because
        // LoadPrefs decides whether a quest exists by HasKey on QTTargetTown, and a leftover key
        // would bring a finished quest back.
        if (activeTransportQuest != null)
        {
            PlayerPrefs.SetString("QTTargetTown" + SceneManager.GetActiveScene().buildIndex, activeTransportQuest.GetTargetTown());
            PlayerPrefs.SetString("QTPackage" + SceneManager.GetActiveScene().buildIndex, activeTransportQuest.GetPackage());
            PlayerPrefs.SetInt("QTReward" + SceneManager.GetActiveScene().buildIndex, activeTransportQuest.GetReward());
        }

        else
        {
            PlayerPrefs.DeleteKey("QTTargetTown" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("QTPackage" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("QTReward" + SceneManager.GetActiveScene().buildIndex);
        }


        // Same pattern for the searching quest. QSFound is a presence flag: it is written as
        // "true" when found and deleted otherwise, and LoadPrefs only checks whether it exists,
        // never its value.
        if (activeSearchingQuest != null)
        {
            PlayerPrefs.SetString("QSTargetTown" + SceneManager.GetActiveScene().buildIndex, activeSearchingQuest.GetTargetTown());
            PlayerPrefs.SetString("QSOriginTown" + SceneManager.GetActiveScene().buildIndex, activeSearchingQuest.GetOriginTown());
            PlayerPrefs.SetString("QSPackage" + SceneManager.GetActiveScene().buildIndex, activeSearchingQuest.GetPackage());
            PlayerPrefs.SetInt("QSReward" + SceneManager.GetActiveScene().buildIndex, activeSearchingQuest.GetReward());
            if (activeSearchingQuest.GetFound() == true)
                PlayerPrefs.SetString("QSFound" + SceneManager.GetActiveScene().buildIndex, "true");

            else
                PlayerPrefs.DeleteKey("QSFound" + SceneManager.GetActiveScene().buildIndex);
        }

        else
        {
            PlayerPrefs.DeleteKey("QSTargetTown" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("QSOriginTown" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("QSPackage" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("QSReward" + SceneManager.GetActiveScene().buildIndex);
        }

        // town1Goods to town11Goods, ownedGoods, purchasePrices and purchaseStock are all indexed
        // by the same i, so each must be at least as long as goodsRespectively. For a good named G
        // at index i in scene 1, town 3's price goes under "Town3" + G + "Price1".
        for (int i = 0; i < goodsRespectively.Length; i++)
        {
            PlayerPrefs.SetInt("Town1" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex, town1Goods[i].GetPrice());
            PlayerPrefs.SetInt("Town1" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex, town1Goods[i].GetStock());
            PlayerPrefs.SetInt("Town2" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex, town2Goods[i].GetPrice());
            PlayerPrefs.SetInt("Town2" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex, town2Goods[i].GetStock());
            PlayerPrefs.SetInt("Town3" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex, town3Goods[i].GetPrice());
            PlayerPrefs.SetInt("Town3" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex, town3Goods[i].GetStock());
            PlayerPrefs.SetInt("Town4" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex, town4Goods[i].GetPrice());
            PlayerPrefs.SetInt("Town4" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex, town4Goods[i].GetStock());
            PlayerPrefs.SetInt("Town5" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex, town5Goods[i].GetPrice());
            PlayerPrefs.SetInt("Town5" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex, town5Goods[i].GetStock());
            PlayerPrefs.SetInt("Town6" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex, town6Goods[i].GetPrice());
            PlayerPrefs.SetInt("Town6" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex, town6Goods[i].GetStock());
            PlayerPrefs.SetInt("Town7" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex, town7Goods[i].GetPrice());
            PlayerPrefs.SetInt("Town7" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex, town7Goods[i].GetStock());
            PlayerPrefs.SetInt("Town8" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex, town8Goods[i].GetPrice());
            PlayerPrefs.SetInt("Town8" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex, town8Goods[i].GetStock());
            PlayerPrefs.SetInt("Town9" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex, town9Goods[i].GetPrice());
            PlayerPrefs.SetInt("Town9" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex, town9Goods[i].GetStock());
            PlayerPrefs.SetInt("Town10" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex, town10Goods[i].GetPrice());
            PlayerPrefs.SetInt("Town10" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex, town10Goods[i].GetStock());
            PlayerPrefs.SetInt("Town11" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex, town11Goods[i].GetPrice());
            PlayerPrefs.SetInt("Town11" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex, town11Goods[i].GetStock());

            // These three arrays hold the player's own goods, saved per good name. The key puts
            // the good name before the scene index, unlike the town keys.
            PlayerPrefs.SetInt("Owned" + goodsRespectively[i] + SceneManager.GetActiveScene().buildIndex, ownedGoods[i]);
            PlayerPrefs.SetInt("PurchasePrice" + goodsRespectively[i] + SceneManager.GetActiveScene().buildIndex, purchasePrices[i]);
            PlayerPrefs.SetInt("PurchaseStock" + goodsRespectively[i] + SceneManager.GetActiveScene().buildIndex, purchaseStock[i]);
        }

        // Slot i uses the prefix "Merc0" + (i + 1): slot 0 gives "Merc01" and slot 9 gives
        // "Merc010". An empty slot still writes zeros and an empty name, and LoadPrefs treats the
        // empty name as a slot with no mercenary.
        for (int i = 0; i < ownedMercenaries.Length; i++)
        {
            PlayerPrefs.SetFloat("Merc0" + (i + 1) + "Attack" + SceneManager.GetActiveScene().buildIndex, ownedMercenaries[i] == null ? 0 : ownedMercenaries[i].GetAttack());
            PlayerPrefs.SetFloat("Merc0" + (i + 1) + "Defense" + SceneManager.GetActiveScene().buildIndex, ownedMercenaries[i] == null ? 0 : ownedMercenaries[i].GetDefense());
            PlayerPrefs.SetFloat("Merc0" + (i + 1) + "Travelling" + SceneManager.GetActiveScene().buildIndex, ownedMercenaries[i] == null ? 0 : ownedMercenaries[i].GetTravelling());
            PlayerPrefs.SetString("Merc0" + (i + 1) + "Name" + SceneManager.GetActiveScene().buildIndex, ownedMercenaries[i] == null ? string.Empty : ownedMercenaries[i].GetName());
            PlayerPrefs.SetFloat("Merc0" + (i + 1) + "Wage" + SceneManager.GetActiveScene().buildIndex, ownedMercenaries[i] == null ? 0 : ownedMercenaries[i].GetWage());

            // Premium is a presence flag, written only for a premium mercenary and deleted
            // otherwise, so an emptied or downgraded slot does not keep an old flag.
            if (ownedMercenaries[i] != null && ownedMercenaries[i].GetPremiumStatus() == true)
                PlayerPrefs.SetString("Merc0" + (i + 1) + "Premium" + SceneManager.GetActiveScene().buildIndex, "true");

            else
                PlayerPrefs.DeleteKey("Merc0" + (i + 1) + "Premium" + SceneManager.GetActiveScene().buildIndex);
        }

        // Items use the same slot scheme, with an empty name marking an empty slot. WhatToModify
        // is stored with ToString on the enum and parsed back by name in LoadPrefs, so renaming an
        // enum member makes older saves fail to parse.
        for (int i = 0; i < ownedItems.Length; i++)
        {
            PlayerPrefs.SetString("Item0" + (i + 1) + "Name" + SceneManager.GetActiveScene().buildIndex, ownedItems[i] == null ? string.Empty : ownedItems[i].GetName());
            PlayerPrefs.SetString("Item0" + (i + 1) + "WhatToModify" + SceneManager.GetActiveScene().buildIndex, ownedItems[i] == null ? string.Empty : ownedItems[i].WhatToModify().ToString());
            PlayerPrefs.SetFloat("Item0" + (i + 1) + "Multiplier" + SceneManager.GetActiveScene().buildIndex, ownedItems[i] == null ? 0 : ownedItems[i].GetModifier());
            PlayerPrefs.SetString("Item0" + (i + 1) + "ToModifyLocalized" + SceneManager.GetActiveScene().buildIndex, ownedItems[i] == null ? string.Empty : ownedItems[i].GetToModifyLocalized());
            PlayerPrefs.SetString("Item0" + (i + 1) + "ImageFileName" + SceneManager.GetActiveScene().buildIndex, ownedItems[i] == null ? string.Empty : ownedItems[i].GetImageFileName());
        }

        // Flushes the values to disk now instead of waiting for Unity to write them when the
        // application quits.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Loads all of the prefs that compose "Save and Load"
    /// </summary>
    public void LoadPrefs()
    {
        // Keys that were never saved come back as 0, 0f or an empty string, because these Get
        // calls pass no default value.
        gold = PlayerPrefs.GetInt("Gold" + SceneManager.GetActiveScene().buildIndex);
        cargo = PlayerPrefs.GetInt("Cargo" + SceneManager.GetActiveScene().buildIndex);
        actualTown = PlayerPrefs.GetString("ActualTown" + SceneManager.GetActiveScene().buildIndex);
        actualTownToUser = PlayerPrefs.GetString("ActualTownToUser" + SceneManager.GetActiveScene().buildIndex);
        // Finds the "Map" child of mapPanel, then the town child named by the saved ActualTown
        // string. If no child has that name, FindChild returns null and actualTownTransform
        // becomes null.
        actualTownTransform = mapPanel.transform.FindChild("Map").transform.FindChild(PlayerPrefs.GetString("ActualTown" + SceneManager.GetActiveScene().buildIndex));

        // Resources.Load returns null when no resource has that name, for example when the sprite
        // key was never written, and the caravan image then gets a null sprite.
        Sprite actualCaravanSprite = Resources.Load(PlayerPrefs.GetString("CaravanSpriteName" + SceneManager.GetActiveScene().buildIndex), typeof(Sprite)) as Sprite;
        actualCaravanImage.GetComponent<Image>().sprite = actualCaravanSprite;

        crewLimit = PlayerPrefs.GetInt("CrewLimit" + SceneManager.GetActiveScene().buildIndex);
        travelSpeed = PlayerPrefs.GetFloat("TravelSpeed" + SceneManager.GetActiveScene().buildIndex);
        // Arguments are in year, month, day order, the reverse of how the keys are written in
        // SavePrefs.
        date = new DateTime(PlayerPrefs.GetInt("Year"), PlayerPrefs.GetInt("Month"), PlayerPrefs.GetInt("Day"));
        season = PlayerPrefs.GetString("Season" + SceneManager.GetActiveScene().buildIndex);
        maxRumors = PlayerPrefs.GetInt("MaxRumors" + SceneManager.GetActiveScene().buildIndex);
        timeSinceLastAd = PlayerPrefs.GetFloat("TimeSinceLastAd");

        // Restores the shared stats totals from the same unsuffixed keys that SavePrefs writes.
        stats.SetOverallProfit(PlayerPrefs.GetInt("OverallProfit"), true);
        stats.SetFictionalProfit(PlayerPrefs.GetInt("FictionalProfit"));
        stats.SetTravels(PlayerPrefs.GetInt("OverallTravels"));
        stats.SetQuestsDone(PlayerPrefs.GetInt("OverallQuests"));
        stats.SetFightsWon(PlayerPrefs.GetInt("OverallFightsWon"));
        stats.SetFightsLost(PlayerPrefs.GetInt("OverallFightsLost"));

        // The quest is rebuilt only when its target town key exists, which matches the delete done
        // in SavePrefs. If the key is absent, activeTransportQuest is left as it was rather than
        // set to null.
        if (PlayerPrefs.HasKey("QTTargetTown" + SceneManager.GetActiveScene().buildIndex))
        {
            activeTransportQuest = new TransportQuest(PlayerPrefs.GetString("QTTargetTown" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetString("QTPackage" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetInt("QTReward" + SceneManager.GetActiveScene().buildIndex));
            // The package number is recovered by matching the package name against
            // goodsRespectivelyToUser, the shown names it was saved with. If no name matches,
            // SetPackageNumber is never called.
            for (int i = 0; i < goodsRespectively.Length; i++)
            {
                // The loop runs to goodsRespectively.Length but indexes goodsRespectivelyToUser,
                // so that array must be at least as long. The first match wins because of the
                // break.
                if (activeTransportQuest.GetPackage() == goodsRespectivelyToUser[i])
                {
                    activeTransportQuest.SetPackageNumber(i);
                    break;
                }
            }
        }

        // The found state is rebuilt from whether QSFound exists, not from its stored text. As
        // with the transport quest, no key leaves activeSearchingQuest unchanged.
        if (PlayerPrefs.HasKey("QSTargetTown" + SceneManager.GetActiveScene().buildIndex))
        {
            activeSearchingQuest = new SearchingQuest(PlayerPrefs.GetString("QSTargetTown" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetString("QSOriginTown" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetString("QSPackage" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetInt("QSReward" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.HasKey("QSFound" + SceneManager.GetActiveScene().buildIndex) ? true : false);
            
        }

        // Every town's goods are rebuilt as new Merchandise objects named good plus town, such as
        // G + "Town4". Index 9, 10 or 13 passes true as the second argument and every other index
        // passes false, while the last argument is always false.
        for (int i = 0; i < goodsRespectively.Length; i++)
        {
            town1Goods[i] = new Merchandise(goodsRespectively[i] + "Town1", i == 9 || i == 10 || i == 13 ? true : false, PlayerPrefs.GetInt("Town1" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetInt("Town1" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex), false);
            town2Goods[i] = new Merchandise(goodsRespectively[i] + "Town2", i == 9 || i == 10 || i == 13 ? true : false, PlayerPrefs.GetInt("Town2" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetInt("Town2" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex), false);
            town3Goods[i] = new Merchandise(goodsRespectively[i] + "Town3", i == 9 || i == 10 || i == 13 ? true : false, PlayerPrefs.GetInt("Town3" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetInt("Town3" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex), false);
            town4Goods[i] = new Merchandise(goodsRespectively[i] + "Town4", i == 9 || i == 10 || i == 13 ? true : false, PlayerPrefs.GetInt("Town4" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetInt("Town4" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex), false);
            town5Goods[i] = new Merchandise(goodsRespectively[i] + "Town5", i == 9 || i == 10 || i == 13 ? true : false, PlayerPrefs.GetInt("Town5" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetInt("Town5" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex), false);
            town6Goods[i] = new Merchandise(goodsRespectively[i] + "Town6", i == 9 || i == 10 || i == 13 ? true : false, PlayerPrefs.GetInt("Town6" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetInt("Town6" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex), false);
            town7Goods[i] = new Merchandise(goodsRespectively[i] + "Town7", i == 9 || i == 10 || i == 13 ? true : false, PlayerPrefs.GetInt("Town7" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetInt("Town7" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex), false);
            town8Goods[i] = new Merchandise(goodsRespectively[i] + "Town8", i == 9 || i == 10 || i == 13 ? true : false, PlayerPrefs.GetInt("Town8" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetInt("Town8" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex), false);
            town9Goods[i] = new Merchandise(goodsRespectively[i] + "Town9", i == 9 || i == 10 || i == 13 ? true : false, PlayerPrefs.GetInt("Town9" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetInt("Town9" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex), false);
            town10Goods[i] = new Merchandise(goodsRespectively[i] + "Town10", i == 9 || i == 10 || i == 13 ? true : false, PlayerPrefs.GetInt("Town10" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetInt("Town10" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex), false);
            town11Goods[i] = new Merchandise(goodsRespectively[i] + "Town11", i == 9 || i == 10 || i == 13 ? true : false, PlayerPrefs.GetInt("Town11" + goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetInt("Town11" + goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex), false);

            // Owned goods and their purchase price and stock are read back by the same good-name
            // keys that SavePrefs writes.
            ownedGoods[i] = PlayerPrefs.GetInt("Owned" + goodsRespectively[i] + SceneManager.GetActiveScene().buildIndex);
            purchasePrices[i] = PlayerPrefs.GetInt("PurchasePrice" + goodsRespectively[i] + SceneManager.GetActiveScene().buildIndex);
            purchaseStock[i] = PlayerPrefs.GetInt("PurchaseStock" + goodsRespectively[i] + SceneManager.GetActiveScene().buildIndex);
        }

        // A slot is rebuilt only when its saved name is not empty. An empty name leaves whatever
        // is already in ownedMercenaries[i] in place instead of clearing it.
        for (int i = 0; i < ownedMercenaries.Length; i++)
        {
            if(PlayerPrefs.GetString("Merc0" + (i + 1) + "Name" + SceneManager.GetActiveScene().buildIndex) != string.Empty) //If it exists
            {
                // The constructor takes the premium flag from whether the Premium key exists. The
                // wage is set in a second step because it is not one of the constructor's
                // arguments.
                ownedMercenaries[i] = new Mercenary(PlayerPrefs.GetFloat("Merc0" + (i + 1) + "Attack" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetFloat("Merc0" + (i + 1) + "Defense" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetFloat("Merc0" + (i + 1) + "Travelling" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetString("Merc0" + (i + 1) + "Name" + SceneManager.GetActiveScene().buildIndex),PlayerPrefs.HasKey("Merc0" + (i + 1) + "Premium" + SceneManager.GetActiveScene().buildIndex));
                // The wage comes from the saved float, so it does not depend on whatever value the
                // Mercenary constructor sets.
                ownedMercenaries[i].SetWage(PlayerPrefs.GetFloat("Merc0" + (i + 1) + "Wage" + SceneManager.GetActiveScene().buildIndex));
            }
        }

        for (int i = 0; i < ownedItems.Length; i++)
        {
            // Enum.Parse throws on an empty or unknown string. The name check keeps it from
            // running on empty slots, since SavePrefs writes an empty name and an empty
            // WhatToModify together.
            if (PlayerPrefs.GetString("Item0" + (i + 1) + "Name" + SceneManager.GetActiveScene().buildIndex) != string.Empty) //If it exists
                ownedItems[i] = new Item(PlayerPrefs.GetString("Item0" + (i + 1) + "Name" + SceneManager.GetActiveScene().buildIndex), (Item.ToModify)Enum.Parse(typeof(Item.ToModify), PlayerPrefs.GetString("Item0" + (i + 1) + "WhatToModify" + SceneManager.GetActiveScene().buildIndex)), PlayerPrefs.GetFloat("Item0" + (i + 1) + "Multiplier" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetString("Item0" + (i + 1) + "ToModifyLocalized" + SceneManager.GetActiveScene().buildIndex), PlayerPrefs.GetString("Item0" + (i + 1) + "ImageFileName" + SceneManager.GetActiveScene().buildIndex));
        }

        // The four purchase flags are read only by whether their key exists, and SavePrefs never
        // writes them. Their keys have no scene suffix, so each flag applies in every scene.
        if (PlayerPrefs.HasKey("ProductBoughtChanceToFlee100"))
            ProductBought_ChanceToFlee100 = true;
        else
            ProductBought_ChanceToFlee100 = false;

        if (PlayerPrefs.HasKey("ProductBoughtMercenariesBooster50"))
            ProductBought_MercenariesBooster50 = true;
        else
            ProductBought_MercenariesBooster50 = false;

        if (PlayerPrefs.HasKey("ProductBoughtChanceToFindNormalItem"))
            ProductBought_ChanceToFindNormalItem = true;
        else
            ProductBought_ChanceToFindNormalItem = false;

        if (PlayerPrefs.HasKey("ProductBoughtDoubleIncome"))
            ProductBought_DoubleIncome = true;
        else
            ProductBought_DoubleIncome = false;

    }
    #endregion
}
