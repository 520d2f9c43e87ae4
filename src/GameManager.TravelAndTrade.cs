/*
 * Button handlers for the trading map: clicking a town opens its info panel, with ware rows
 * locked, unlocked or unavailable and prices coloured against the current town, plus the distance
 * and travel cost; travelling charges that cost and refreshes mercenaries, quests and, on some
 * trips, prices. It also handles caravan upgrades, hiring and firing mercenaries, and buying and
 * selling wares. TownClick writes travelCosts, TravelTo charges it and CloseTownInfo clears it, so
 * the cost charged is the one last shown. Buying and selling change gold, cargo, ownedGoods and
 * the town's stock together, then call the Refresh methods to redraw. While ShowingBanner is true,
 * every town panel used is the "InfoBanner" variant.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

using SmartLocalization;


public partial class GameManager : MonoBehaviour
{
    #region Events (Button)

    /// <summary>
    /// Opens the info panel for the clicked town, found by the image's GameObject name ("Town1" to
    /// "Town11"). For the town the caravan is in, it opens the marketplace instead of a panel.
    /// </summary>
    public void TownClick(Image townImg)
    {
        // Clicks are ignored while the travel panel is showing.
        if (travelPanel.gameObject.activeSelf)
            return;
        // Each town's cost is counted from zero, even when a tab hid the last town's info.
        travelCosts = 0;
        RefreshMapPrices(townImg.name);
        // The panel variant depends on ShowingBanner: "<name>InfoBanner" with the banner,
        // "<name>Info" without it. The same choice is repeated further down.
        Transform scrollRect = mapPanel.transform.FindChild(ShowingBanner ? townImg.name + "InfoBanner" : townImg.name + "Info").FindChild("ScrollView").FindChild("ScrollRect");
        // The first four children of the ScrollRect are not ware rows, so ware rows start at child
        // 4. The loop below reads goods[0] to goods[9], so the ScrollRect needs at least 14
        // children.
        GameObject[] goods = new GameObject[scrollRect.childCount - 4];
        for (int i = 0; i < goods.Length; i++)
            goods[i] = scrollRect.GetChild(i + 4).gameObject;

        // Each of the ten ware rows takes one of three states. Indices below
        // AVAILABLE_WARES_FOREACH for the current scene's build index exist in this scene. For
        // example, a value of 6 makes wares 0 to 5 lockable and wares 6 to 9 unavailable. An
        // available ware unlocks once the fictional profit, which Sell and SellAll raise, reaches
        // its INCOME_MILESTONES entry.
        for (int i = 0; i < 10; i++)
        {
            if (i < AVAILABLE_WARES_FOREACH[SceneManager.GetActiveScene().buildIndex])
            {
                if (stats.GetFictionalProfit() >= INCOME_MILESTONES[i])
                {
                    SetMerchandiseUnlocked(goods[i]);
                }
                else
                {
                    SetMerchandiseLocked(goods[i], i);
                }
            }
            else
            {
                SetMerchandiseUnavailable(goods[i]);
            }
        }
        // The date text stays hidden while a town panel is open; CloseTownInfo shows it again.
        dateText.gameObject.SetActive(false);

        if (actualTown != townImg.name)
        {
            // Only the names Town1 to Town11 select a price array; any other name leaves it null.
            Merchandise[] nextTownsMerchandise = null;

            switch (townImg.name)
            {
                case "Town1": nextTownsMerchandise = town1Goods; break;
                case "Town2": nextTownsMerchandise = town2Goods; break;
                case "Town3": nextTownsMerchandise = town3Goods; break;
                case "Town4": nextTownsMerchandise = town4Goods; break;
                case "Town5": nextTownsMerchandise = town5Goods; break;
                case "Town6": nextTownsMerchandise = town6Goods; break;
                case "Town7": nextTownsMerchandise = town7Goods; break;
                case "Town8": nextTownsMerchandise = town8Goods; break;
                case "Town9": nextTownsMerchandise = town9Goods; break;
                case "Town10": nextTownsMerchandise = town10Goods; break;
                case "Town11": nextTownsMerchandise = town11Goods; break;
            }

            // Each ware named in goodsRespectively gets a price colour from comparing the clicked
            // town with the current town. A higher price there gives pGreen, a lower one pRed and
            // an equal one pGrey. For example, 12 there against 10 here gives green.
            for (int i = 0; i < goodsRespectively.Length; i++)
            {
                if (nextTownsMerchandise[i].GetPrice() > actualTownGoods[i].GetPrice())
                {
                    mapPanel.transform.FindChild(ShowingBanner ? townImg.name + "InfoBanner" : townImg.name + "Info").FindChild("ScrollView").FindChild("ScrollRect").FindChild(goodsRespectively[i]).FindChild("Price").GetComponent<Text>().color = pGreen;
                }
                else if (nextTownsMerchandise[i].GetPrice() < actualTownGoods[i].GetPrice())
                {
                    mapPanel.transform.FindChild(ShowingBanner ? townImg.name + "InfoBanner" : townImg.name + "Info").FindChild("ScrollView").FindChild("ScrollRect").FindChild(goodsRespectively[i]).FindChild("Price").GetComponent<Text>().color = pRed;
                }
                else if (nextTownsMerchandise[i].GetPrice() == actualTownGoods[i].GetPrice())
                {
                    mapPanel.transform.FindChild(ShowingBanner ? townImg.name + "InfoBanner" : townImg.name + "Info").FindChild("ScrollView").FindChild("ScrollRect").FindChild(goodsRespectively[i]).FindChild("Price").GetComponent<Text>().color = pGrey;
                }
            }
        }
        else
        {
            MarketplacePanel();
        }

        // The town's marker under "Map" gives the position used to measure the distance.
        Transform nextTown = mapPanel.transform.FindChild("Map").transform.FindChild(townImg.name);
        if (ShowingBanner)
        {
            // Only the panel whose name matches is handled, and only for a town other than the
            // current one.
            foreach (GameObject townPanel in townPanelsBanner)
            {
                if (townPanel.name == townImg.name + "InfoBanner")
                {
                    if (actualTown != townImg.name)
                    {
                        townPanel.SetActive(true);
                        // The townNames index comes from the name's digits. Names longer than five
                        // characters ("Town10", "Town11") use the last two digits, the others use
                        // the last one, and 1 is subtracted. So "Town10" gives townNames[9] and
                        // "Town7" gives townNames[6].
                        townPanel.transform.FindChild("Text").GetComponent<Text>().text = townNames[townImg.name.Length > 5 ? System.Convert.ToInt32(townImg.name.Substring(townImg.name.Length - 2, 2)) - 1 : System.Convert.ToInt32(townImg.name.Substring(townImg.name.Length - 1, 1)) - 1];
                        // This is the straight-line world distance between the two map markers;
                        // the panel shows it rounded up.
                        travellingDistance = Vector3.Distance(nextTown.position, actualTownTransform.position);
                        townPanel.transform.FindChild("Info4").gameObject.GetComponent<Text>().text = string.Format(STRING_TOWNPANEL_DISTANCE, Mathf.Ceil(travellingDistance));
                        // brings counts the hired mercenaries, since null slots in
                        // ownedMercenaries are empty.
                        int brings = 0;
                        for (int i = 0; i < ownedMercenaries.Length; i++)
                        {
                            if (ownedMercenaries[i] != null)
                            {
                                travelCosts += Mathf.RoundToInt(ownedMercenaries[i].GetWage());
                                brings++;
                            }
                        }
                        // Travel cost is the sum of the rounded wages plus ceil(distance) * 3 *
                        // (party size + 1), where the extra 1 is the caravan itself. For example,
                        // distance 12.3 with wages 5 and 7.6 gives 5 + 8 = 13, plus 13 * 3 * 3 =
                        // 117, for a total of 130. The value is added onto travelCosts, which
                        // TownClick has set to 0 above.
                        travelCosts += Mathf.CeilToInt(travellingDistance) * 3 * (brings + 1);
                        // The cost shown here is the value TravelTo will charge if the player
                        // travels from this panel.
                        townPanel.transform.FindChild("Info5").gameObject.GetComponent<Text>().text = string.Format(STRING_TOWNPANEL_COSTS, travelCosts);
                    }
                }
            }
        }
        else
        {
            // Same steps as the banner branch, applied to the panels without the banner suffix.
            foreach (GameObject townPanel in townPanels)
            {
                if (townPanel.name == townImg.name + "Info")
                {
                    if (actualTown != townImg.name)
                    {
                        townPanel.SetActive(true);
                        townPanel.transform.FindChild("Text").GetComponent<Text>().text = townNames[townImg.name.Length > 5 ? System.Convert.ToInt32(townImg.name.Substring(townImg.name.Length - 2, 2)) - 1 : System.Convert.ToInt32(townImg.name.Substring(townImg.name.Length - 1, 1)) - 1];
                        travellingDistance = Vector3.Distance(nextTown.position, actualTownTransform.position);
                        townPanel.transform.FindChild("Info4").gameObject.GetComponent<Text>().text = string.Format(STRING_TOWNPANEL_DISTANCE, Mathf.Ceil(travellingDistance));
                        int brings = 0;
                        for (int i = 0; i < ownedMercenaries.Length; i++)
                        {
                            if (ownedMercenaries[i] != null)
                            {
                                travelCosts += Mathf.RoundToInt(ownedMercenaries[i].GetWage());
                                brings++;
                            }
                        }
                        travelCosts += Mathf.CeilToInt(travellingDistance) * 3 * (brings + 1);
                        townPanel.transform.FindChild("Info5").gameObject.GetComponent<Text>().text = string.Format(STRING_TOWNPANEL_COSTS, travelCosts);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Hides the open panel for the town in whichever set matches the current ShowingBanner value.
    /// </summary>
    public void CloseTownInfo(Image townImg)
    {
        // Restores the date text that TownClick hid.
        dateText.gameObject.SetActive(true);
        if (ShowingBanner)
        {
            foreach (GameObject townPanel in townPanelsBanner)
            {
                if (townPanel.name == townImg.name + "InfoBanner")
                {
                    townPanel.SetActive(false);
                }
            }
        }
        else
        {
            foreach (GameObject townPanel in townPanels)
            {
                if (townPanel.name == townImg.name + "Info")
                {
                    townPanel.SetActive(false);
                }
            }
        }

        // Closing the town info leaves no cost behind; TownClick counts each town's cost afresh.
        travelCosts = 0;
    }
    /// <summary>
    /// Moves the caravan to destinationName if gold covers travelCosts, the value TownClick last
    /// computed. With too little gold, only a notification is shown and no state changes.
    /// </summary>
    public void TravelTo(string destinationName)
    {
        if (gold >= travelCosts)
        {
            // The caravan image starts at the departure town while `to` receives the destination
            // position, so both must be set before actualTownTransform is replaced.
            caravanTravelImage.transform.position = actualTownTransform.position;
            // SavePurchasePrices runs while actualTown still names the departure town.
            SavePurchasePrices();
            actualTown = destinationName;
            // The name is parsed the same way as in TownClick: "Town11" gives townNames[10].
            if (actualTown.Length > 5)
                actualTownToUser = townNames[int.Parse(actualTown.Substring(actualTown.Length - 2)) - 1];
            else
                actualTownToUser = townNames[int.Parse(actualTown.Substring(actualTown.Length - 1)) - 1];
            actualTownTransform = mapPanel.transform.FindChild("Map").transform.FindChild(destinationName);
            to = actualTownTransform.position;
            stats.IncrementTravels();
            GenerateRandomMercenaries();
            // The travel count is raised first, so prices regenerate on trips 3, 6, 9 and so on.
            if (stats.GetTravels() % 3 == 0)
                GeneratePrices();
            RefreshMarketplacePrices();
            // The loop bound is townNames.Length but it indexes townsGameObjects, so that array
            // needs at least as many entries. The current town gets the "activeTown" sprite with
            // black 16-point text; every other town gets the "town" sprite with grey 14-point
            // text.
            for (int i = 0; i < townNames.Length; i++)
            {
                if (actualTown == townsGameObjects[i].name)
                {
                    Text townText = townsGameObjects[i].GetComponentInChildren<Text>();
                    Sprite activeTown = Resources.Load("activeTown", typeof(Sprite)) as Sprite;
                    townsGameObjects[i].GetComponent<Image>().sprite = activeTown;
                    townText.fontSize = 16;
                    townText.color = Color.black;
                }
                else
                {
                    Text townText = townsGameObjects[i].GetComponentInChildren<Text>();
                    Sprite town = Resources.Load("town", typeof(Sprite)) as Sprite;
                    townsGameObjects[i].GetComponent<Image>().sprite = town;
                    townText.fontSize = 14;
                    townText.color = pGrey;
                }
            }
            // The integer overload of Random.Range excludes its upper bound, so maxRumors is 0 to
            // 3.
            maxRumors = UnityEngine.Random.Range(0, 4);
            // Gold is charged only after every state change above. travelCosts keeps its value
            // until the next TownClick or CloseTownInfo.
            gold -= travelCosts;
            GenerateRandomQuests();
            RefreshQuestButtons();
            RefreshGold();
            Travelling();
            CloseInnkeeperTalk();
        }
        else
        {
            CallShowNotification(STRING_NOTIFICATION_NOTENOUGHGOLD, 2f);
        }
    }

    /// <summary>
    /// Previews caravan type newType ("caravan1" to "caravan5"). It swaps the sprite and the crew
    /// and cargo texts, and opens a purchase question for any type other than caravan1. The
    /// starting values (empty crew text, cargo 30) stay in place for caravan1 and for any name the
    /// switch does not match.
    /// </summary>
    public void ChangeCaravanType(string newType)
    {
        string crewLimitTxt = string.Empty;
        int cargoLimitTxt = 30;
        if (newType != "caravan1")
        {
            string caravanName = string.Empty;
            switch (newType)
            {
                case "caravan2":
                    caravanName = STRING_CARAVAN_NAME2;
                    crewLimitTxt = STRING_CARAVAN_CREWLIMIT2;
                    cargoLimitTxt = 50;
                    break;
                case "caravan3":
                    caravanName = STRING_CARAVAN_NAME3;
                    crewLimitTxt = STRING_CARAVAN_CREWLIMIT3;
                    cargoLimitTxt = 100;
                    break;
                case "caravan4":
                    caravanName = STRING_CARAVAN_NAME4;
                    crewLimitTxt = STRING_CARAVAN_CREWLIMIT4;
                    cargoLimitTxt = 200;
                    break;
                case "caravan5":
                    caravanName = STRING_CARAVAN_NAME5;
                    crewLimitTxt = STRING_CARAVAN_CREWLIMIT5;
                    cargoLimitTxt = 350;
                    break;
            }
            caravanPanel.transform.FindChild("ChangeCaravanPanel").gameObject.SetActive(false);
            // The last character picks the question panel and the price. "caravan3" opens
            // "BuyCaravanPanel3" and reads CARAVAN_PRICES[1], because the price array starts at
            // caravan2.
            Transform buyCaravanPanel = caravanPanel.transform.FindChild("BuyCaravanPanel" + newType.Substring(newType.Length - 1, 1));
            buyCaravanPanel.FindChild("Q").gameObject.GetComponent<Text>().text = string.Format(STRING_CARAVAN_BUYQUESTION, caravanName, CARAVAN_PRICES[System.Convert.ToInt16(newType.Substring(newType.Length - 1, 1)) - 2]);
            buyCaravanPanel.gameObject.SetActive(true);
        }
        Sprite nextImage = Resources.Load(newType, typeof(Sprite)) as Sprite;
        // The displayed sprite is saved before it is replaced, so RejectCaravanBuy can restore it.
        oldSprite = actualCaravanImage.GetComponent<Image>().sprite;
        actualCaravanImage.GetComponent<Image>().sprite = nextImage;
        Transform CaravanInfo = caravanPanel.transform.FindChild("CaravanTypePanel").FindChild("CaravanInfo");
        CaravanInfo.FindChild("CrewLimit").GetComponent<Text>().text = crewLimitTxt;
        CaravanInfo.FindChild("CargoLimit").GetComponent<Text>().text = string.Empty + cargoLimitTxt;
    }

    /// <summary>
    /// Buys caravan level qPanelNumber (2 to 5), whose price is CARAVAN_PRICES[qPanelNumber - 2].
    /// Gold is checked first, so a player short of gold gets that message even for the wrong level.
    /// Only the next level can be bought: with caravanNumber 2, only panel 3 passes.
    /// </summary>
    public void ConfirmCaravanBuy(int qPanelNumber)
    {
        if (gold >= CARAVAN_PRICES[qPanelNumber - 2])
        {
            if (caravanNumber + 1 != qPanelNumber)
            {
                CallShowNotification(STRING_NOTIFICATION_LOWERCARAVANLVL, 2f);
                return;
            }
            else
            {
                gold -= CARAVAN_PRICES[qPanelNumber - 2];
            }
        }
        else
        {
            CallShowNotification(STRING_NOTIFICATION_NOTENOUGHGOLD, 2f);
            return;
        }
        caravanPanel.transform.FindChild("BuyCaravanPanel" + qPanelNumber).gameObject.SetActive(false);
        caravanPanel.transform.FindChild("ChangeCaravanPanel").gameObject.SetActive(true);
        Transform changeCaravanPanel = caravanPanel.transform.FindChild("ChangeCaravanPanel");
        // Each level hides the "ChangeToButton" for its own type and every lower purchasable type,
        // and sets crewLimit to qPanelNumber - 1. For example, level 4 hides Type02 to Type04 and
        // allows 3 mercenaries.
        switch (qPanelNumber)
        {
            case 2:
                actualCaravanName.text = STRING_CARAVAN_NAME2;
                changeCaravanPanel.transform.FindChild("Type02").transform.FindChild("ChangeToButton").gameObject.SetActive(false);
                crewLimit = 1;
                break;
            case 3:
                actualCaravanName.text = STRING_CARAVAN_NAME3;
                changeCaravanPanel.transform.FindChild("Type02").transform.FindChild("ChangeToButton").gameObject.SetActive(false);
                changeCaravanPanel.transform.FindChild("Type03").transform.FindChild("ChangeToButton").gameObject.SetActive(false);
                crewLimit = 2;
                break;
            case 4:
                actualCaravanName.text = STRING_CARAVAN_NAME4;
                changeCaravanPanel.transform.FindChild("Type02").transform.FindChild("ChangeToButton").gameObject.SetActive(false);
                changeCaravanPanel.transform.FindChild("Type03").transform.FindChild("ChangeToButton").gameObject.SetActive(false);
                changeCaravanPanel.transform.FindChild("Type04").transform.FindChild("ChangeToButton").gameObject.SetActive(false);
                crewLimit = 3;
                break;
            case 5:
                actualCaravanName.text = STRING_CARAVAN_NAME5;
                changeCaravanPanel.transform.FindChild("Type02").transform.FindChild("ChangeToButton").gameObject.SetActive(false);
                changeCaravanPanel.transform.FindChild("Type03").transform.FindChild("ChangeToButton").gameObject.SetActive(false);
                changeCaravanPanel.transform.FindChild("Type04").transform.FindChild("ChangeToButton").gameObject.SetActive(false);
                changeCaravanPanel.transform.FindChild("Type05").transform.FindChild("ChangeToButton").gameObject.SetActive(false);
                crewLimit = 4;
                break;
        }
        // After the level check passes, this makes caravanNumber equal qPanelNumber, so the next
        // allowed purchase is the following level.
        caravanNumber++;
        // These updates run after caravanNumber and crewLimit are set, so they see the new level.
        RefreshGold();
        RefreshCargo();
        RefreshMercenaries();
        SetTravelSpeed();
        SetPartyChanceToFlee();
    }

    /// <summary>
    /// Undoes the preview from ChangeCaravanType: closes the question, reopens the change panel,
    /// and restores the saved sprite with its crew and cargo texts.
    /// </summary>
    public void RejectCaravanBuy(int qPanelNumber)
    {
        caravanPanel.transform.FindChild("BuyCaravanPanel" + qPanelNumber).gameObject.SetActive(false);
        caravanPanel.transform.FindChild("ChangeCaravanPanel").gameObject.SetActive(true);
        actualCaravanImage.GetComponent<Image>().sprite = oldSprite;
        Transform CaravanInfo = caravanPanel.transform.FindChild("CaravanTypePanel").FindChild("CaravanInfo");
        string crewLimitTxt = string.Empty;
        int cargoLimitTxt = 0;
        // The texts are chosen by the saved sprite's name. Names other than caravan1 to caravan4
        // leave the crew text empty and the cargo text 0.
        switch (oldSprite.name)
        {
            case "caravan1":
                crewLimitTxt = STRING_CARAVAN_CREWLIMIT1;
                cargoLimitTxt = 30;
                break;
            case "caravan2":
                crewLimitTxt = STRING_CARAVAN_CREWLIMIT2;
                cargoLimitTxt = 50;
                break;
            case "caravan3":
                crewLimitTxt = STRING_CARAVAN_CREWLIMIT3;
                cargoLimitTxt = 100;
                break;
            case "caravan4":
                crewLimitTxt = STRING_CARAVAN_CREWLIMIT4;
                cargoLimitTxt = 200;
                break;
        }
        CaravanInfo.FindChild("CrewLimit").GetComponent<Text>().text = crewLimitTxt;
        CaravanInfo.FindChild("CargoLimit").GetComponent<Text>().text = string.Empty + cargoLimitTxt;
    }

    /// <summary>
    /// Fills and opens the hire panel "&lt;name&gt;Info" for an offered mercenary. The last
    /// character of the button name is a digit that indexes mercenaries from 1, so "Mercenary3"
    /// reads mercenaries[2]. Only one digit is read, so slots 1 to 9 are addressable.
    /// </summary>
    public void MercenaryInfo(GameObject _mercenary)
    {
        Transform infoPanel = mercenariesPanel.transform.FindChild("HireNew").transform.FindChild(_mercenary.name + "Info");
        infoPanel.FindChild("Image").GetComponent<Image>().sprite = Resources.Load("axes", typeof(Sprite)) as Sprite;
        infoPanel.FindChild("Name").gameObject.GetComponent<Text>().text = mercenaries[System.Convert.ToInt16(_mercenary.name.Substring(_mercenary.name.Length - 1, 1)) - 1].GetName(); ;
        infoPanel.FindChild("Attack").gameObject.GetComponent<Text>().text = string.Empty + mercenaries[System.Convert.ToInt16(_mercenary.name.Substring(_mercenary.name.Length - 1, 1)) - 1].GetAttack();
        infoPanel.FindChild("Defense").gameObject.GetComponent<Text>().text = string.Empty + mercenaries[System.Convert.ToInt16(_mercenary.name.Substring(_mercenary.name.Length - 1, 1)) - 1].GetDefense();
        infoPanel.FindChild("Travelling").gameObject.GetComponent<Text>().text = string.Empty + mercenaries[System.Convert.ToInt16(_mercenary.name.Substring(_mercenary.name.Length - 1, 1)) - 1].GetTravelling();
        infoPanel.FindChild("Wage").gameObject.GetComponent<Text>().text = string.Empty + mercenaries[System.Convert.ToInt16(_mercenary.name.Substring(_mercenary.name.Length - 1, 1)) - 1].GetWage();
        infoPanel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reads party slots by the same single-digit rule; an empty slot opens no panel.
    /// </summary>
    public void OwnedMercenaryInfo(GameObject _mercenary)
    {
        Mercenary mercenary = ownedMercenaries[System.Convert.ToInt16(_mercenary.name.Substring(_mercenary.name.Length - 1, 1)) - 1];
        if (mercenary != null)
        {
            Transform infoPanel = mercenariesPanel.transform.FindChild("Party").transform.FindChild(_mercenary.name + "Info");
            infoPanel.FindChild("Image").GetComponent<Image>().sprite = Resources.Load("axes", typeof(Sprite)) as Sprite;
            infoPanel.FindChild("Name").gameObject.GetComponent<Text>().text = mercenary.GetName();
            infoPanel.FindChild("Attack").gameObject.GetComponent<Text>().text = string.Empty + mercenary.GetAttack();
            infoPanel.FindChild("Defense").gameObject.GetComponent<Text>().text = string.Empty + mercenary.GetDefense();
            infoPanel.FindChild("Travelling").gameObject.GetComponent<Text>().text = string.Empty + mercenary.GetTravelling();
            infoPanel.FindChild("Wage").gameObject.GetComponent<Text>().text = string.Empty + mercenary.GetWage();
            infoPanel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Closes the hire panel that MercenaryInfo opened for this button.
    /// </summary>
    public void CloseMercenaryInfo(GameObject _mercenary)
    {
        mercenariesPanel.transform.FindChild("HireNew").transform.FindChild(_mercenary.name + "Info").gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes the party panel that OwnedMercenaryInfo opened for this button.
    /// </summary>
    public void CloseOwnedMercenaryInfo(GameObject _mercenary)
    {
        mercenariesPanel.transform.FindChild("Party").transform.FindChild(_mercenary.name + "Info").gameObject.SetActive(false);
    }

    /// <summary>
    /// Hires the offered mercenary whose button name ends in its 1-based index. This happens only
    /// while the filled slots are fewer than crewLimit, and the mercenary goes into the first empty
    /// slot. For example, with crewLimit 2 and one hired, 2 - 1 &gt; 0, so the next null slot is
    /// filled. If there is no room under the limit or no null slot, the party-size notification is
    /// shown.
    /// </summary>
    public void HireMercenary(GameObject _mercenary)
    {
        bool hired = false;
        int hiredMercenaries = 0;
        for (int i = 0; i < ownedMercenaries.Length; i++)
            if (ownedMercenaries[i] != null)
                hiredMercenaries++;
        if (crewLimit - hiredMercenaries > 0)
        {
            for (int i = 0; i < ownedMercenaries.Length; i++)
            {
                if (ownedMercenaries[i] == null)
                {
                    ownedMercenaries[i] = mercenaries[System.Convert.ToInt16(_mercenary.name.Substring(_mercenary.name.Length - 1, 1)) - 1];
                    hired = true;
                    break;
                }
            }
        }
        if (hired)
        {
            mercenariesPanel.transform.FindChild("HireNew").transform.FindChild(_mercenary.name + "Info").gameObject.SetActive(false);
            // The offer's button is hidden, so the same offer cannot be hired again from it.
            _mercenary.SetActive(false);
            RefreshMercenaries();
        }
        else
        {
            CallShowNotification(STRING_NOTIFICATION_PARTYSIZELIMIT, 2f);
            return;
        }
    }

    /// <summary>
    /// Empties the party slot named by the button's last digit. The mercenary's wage then no longer
    /// counts towards travel costs in TownClick.
    /// </summary>
    public void FireMercenary(GameObject _mercenary)
    {
        ownedMercenaries[System.Convert.ToInt16(_mercenary.name.Substring(_mercenary.name.Length - 1, 1)) - 1] = null;
        mercenariesPanel.transform.FindChild("Party").transform.FindChild(_mercenary.name + "Info").gameObject.SetActive(false);
        RefreshMercenaries();
    }

    /// <summary>
    /// Buys one unit at the current town price. The checks run in order (gold, then cargo space,
    /// then stock), and only the first failure is reported. cargo counts units across all wares
    /// against cargoLimit.
    /// </summary>
    public void Buy(int wareNumber)
    {
        if (gold >= actualTownGoods[wareNumber].GetPrice())
        {
            if (cargo < cargoLimit)
            {
                if (actualTownGoods[wareNumber].GetStock() >= 1)
                {
                    cargo++;
                    gold -= actualTownGoods[wareNumber].GetPrice();
                    ownedGoods[wareNumber]++;
                    actualTownGoods[wareNumber].SetStock(actualTownGoods[wareNumber].GetStock() - 1);
                    RefreshGold();
                    RefreshCargo();
                    RefreshOwned();
                    RefreshMarketplacePrices();
                }
                else
                {
                    CallShowNotification(STRING_NOTIFICATION_NOTENOUGHSTOCK, 2f);
                }
            }
            else
            {
                CallShowNotification(STRING_NOTIFICATION_NOTENOUGHCARGO, 2f);
            }
        }
        else
        {
            CallShowNotification(STRING_NOTIFICATION_NOTENOUGHGOLD, 2f);
        }
    }

    /// <summary>
    /// Buys exactly ten units or none. With price 7, for example, it needs 70 gold, cargo at most
    /// cargoLimit - 10, and stock of at least 10.
    /// </summary>
    public void Buyx10(int wareNumber)
    {
        if (gold >= 10 * actualTownGoods[wareNumber].GetPrice())
        {
            if (cargo + 10 <= cargoLimit)
            {
                if (actualTownGoods[wareNumber].GetStock() >= 10)
                {
                    cargo += 10;
                    gold -= 10 * actualTownGoods[wareNumber].GetPrice();
                    ownedGoods[wareNumber] += 10;
                    actualTownGoods[wareNumber].SetStock(actualTownGoods[wareNumber].GetStock() - 10);
                    RefreshGold();
                    RefreshCargo();
                    RefreshOwned();
                    RefreshMarketplacePrices();
                }
                else
                {
                    CallShowNotification(STRING_NOTIFICATION_NOTENOUGHSTOCK, 2f);
                }
            }
            else
            {
                CallShowNotification(STRING_NOTIFICATION_NOTENOUGHCARGO, 2f);
            }
        }
        else
        {
            CallShowNotification(STRING_NOTIFICATION_NOTENOUGHGOLD, 2f);
        }
    }

    /// <summary>
    /// Buys as many units as gold, cargo space and stock all allow. The price must be above zero
    /// for the integer division. For example, gold 100 at price 7 gives 14; with cargo 40 of 50
    /// that is capped to 10; with stock 6 it becomes 6, costing 42.
    /// </summary>
    public void BuyMax(int wareNumber)
    {
        int buyAmountMax = gold / actualTownGoods[wareNumber].GetPrice();
        if (cargo + buyAmountMax > cargoLimit)
        {
            // This reduces the amount to cargoLimit - cargo.
            buyAmountMax -= (cargo + buyAmountMax) - cargoLimit;
        }
        // Empty stock is reported as its own case before the stock cap, which could otherwise
        // bring the amount to zero.
        if (actualTownGoods[wareNumber].GetStock() == 0)
        {
            CallShowNotification(STRING_NOTIFICATION_NOTENOUGHSTOCK, 2f);
            return;
        }
        if (buyAmountMax > actualTownGoods[wareNumber].GetStock())
        {
            buyAmountMax -= (buyAmountMax - actualTownGoods[wareNumber].GetStock());
        }
        // Zero here means the player cannot afford one unit or has no cargo space left. This call
        // uses the notification overload without a duration.
        if (buyAmountMax == 0)
        {
            CallShowNotification(STRING_NOTOFICATION_NOTENOUGHGOLDORCARGO);
            return;
        }
        cargo += buyAmountMax;
        gold -= buyAmountMax * actualTownGoods[wareNumber].GetPrice();
        ownedGoods[wareNumber] += buyAmountMax;
        actualTownGoods[wareNumber].SetStock(actualTownGoods[wareNumber].GetStock() - buyAmountMax);
        RefreshGold();
        RefreshCargo();
        RefreshOwned();
        RefreshMarketplacePrices();
    }

    /// <summary>
    /// Sells one owned unit at the current town price and returns it to the town's stock.
    /// </summary>
    public void Sell(int wareNumber)
    {
        if (ownedGoods[wareNumber] > 0)
        {
            cargo--;
            gold += actualTownGoods[wareNumber].GetPrice();
            // Profit is recorded only for units counted in purchaseStock, as the current price
            // minus purchasePrices, and never below 0. For example, selling at 15 after buying at
            // 10 gives 5. If the PlayerPrefs key "ProductBoughtDoubleIncome" exists, the player
            // gets 5 extra gold and the stats record 10.
            if (purchaseStock[wareNumber] > 0)
            {
                oneTimeProfit = actualTownGoods[wareNumber].GetPrice() > purchasePrices[wareNumber] ? actualTownGoods[wareNumber].GetPrice() - purchasePrices[wareNumber] : 0;
                if (PlayerPrefs.HasKey("ProductBoughtDoubleIncome"))
                {
                    gold += oneTimeProfit;
                    oneTimeProfit *= 2;
                }
                stats.SetOverallProfit(stats.GetOverallProfit() + oneTimeProfit, false);
                stats.SetFictionalProfit(stats.GetFictionalProfit() + oneTimeProfit);
                purchaseStock[wareNumber]--;
            }
            actualTownGoods[wareNumber].SetStock(actualTownGoods[wareNumber].GetStock() + 1);
            ownedGoods[wareNumber]--;
            RefreshGold();
            RefreshCargo();
            RefreshOwned();
            RefreshMarketplacePrices();
        }
    }

    /// <summary>
    /// Sells every owned unit of the ware, paying owned units times the price. Profit counts only
    /// the purchaseStock units. For example, 8 owned, purchaseStock 5, price 12 and purchase price
    /// 9 give 96 gold and a profit of 15. With the double-income key, the player gets 15 more gold
    /// and the stats record 30.
    /// </summary>
    public void SellAll(int wareNumber)
    {
        if (ownedGoods[wareNumber] > 0)
        {
            cargo -= ownedGoods[wareNumber];
            gold += ownedGoods[wareNumber] * actualTownGoods[wareNumber].GetPrice();
            oneTimeProfit = actualTownGoods[wareNumber].GetPrice() > purchasePrices[wareNumber] ? purchaseStock[wareNumber] * (actualTownGoods[wareNumber].GetPrice() - purchasePrices[wareNumber]) : 0;
            if (PlayerPrefs.HasKey("ProductBoughtDoubleIncome"))
            {
                gold += oneTimeProfit;
                oneTimeProfit *= 2;
            }
            stats.SetOverallProfit(stats.GetOverallProfit() + oneTimeProfit, false);
            stats.SetFictionalProfit(stats.GetFictionalProfit() + oneTimeProfit);
            // Every tracked unit has been sold, so purchaseStock drops to 0 before the stock and
            // owned counts are updated.
            purchaseStock[wareNumber] = 0;
            actualTownGoods[wareNumber].SetStock(actualTownGoods[wareNumber].GetStock() + ownedGoods[wareNumber]);
            ownedGoods[wareNumber] = 0;
            RefreshGold();
            RefreshCargo();
            RefreshOwned();
            RefreshMarketplacePrices();
        }
    }

    /// <summary>
    /// While an achievement notification is showing, new notifications are dropped rather than
    /// queued.
    /// </summary>
    public void CallShowNotification(string notification, float time)
    {
        if (showAchNotification)
            return;
        StartCoroutine(ShowNotification(notification, time));
    }

    /// <summary>
    /// Same as the overload above, but leaves the display time to ShowNotification.
    /// </summary>
    public void CallShowNotification(string notification)
    {
        if (showAchNotification)
            return;
        StartCoroutine(ShowNotification(notification));
    }

    #endregion
}
