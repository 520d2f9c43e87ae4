/*
 * Derives the party's travel speed, attack, defense and chance to flee from the caravan level, the
 * season, hired mercenaries, owned items and purchase flags kept in PlayerPrefs. It then writes
 * these values and other game state into UI Text and Image components, which it finds by child
 * name. ShowingBanner picks, on every refresh, which of two parallel layouts (with or without a
 * banner) gets updated. RefreshMercenaries rebuilds overallTravelling before it calls
 * SetTravelSpeed, which reads it, so party changes should go through that method. The generation
 * methods rebuild town merchandise and roll hireable mercenaries and quests. Travelling sets up
 * the accident points and day-change points for a trip, and DoneTravelling clears them, settles
 * stranger outcomes and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;
using System;
using System.Globalization;
using System.Collections.Generic;
using SmartLocalization;

public partial class GameManager : MonoBehaviour {
    // - CALCULATIONS
    #region Calculations
    private void SetTravelSpeed () {
        // The caravan bonus grows by 0.10 per level from 2 to 5. Level 1, or any other number,
        // gets no bonus.
        float caravanModifier = 0f;
        if (caravanNumber == 2) caravanModifier = 0.10f;
        else if (caravanNumber == 3) caravanModifier = 0.20f;
        else if (caravanNumber == 4) caravanModifier = 0.30f;
        else if (caravanNumber == 5) caravanModifier = 0.40f;
        // Adds up the CaravanSpeed modifiers of all non-null item slots and skips empty ones.
        float itemModifier = 0f;
        for (int i = 0; i < ownedItems.Length; i++) {
            if (ownedItems[i] != null) {
                if (ownedItems[i].WhatToModify() == Item.ToModify.CaravanSpeed) itemModifier += ownedItems[i].GetModifier();
            }
        }
        // The base speed depends on the season string. If season matches none of the four names,
        // travelSpeed keeps its old value. Example: Summer with overallTravelling 0.05, caravan 3
        // and no items gives 1.2 + 0.05 + 0.2 = 1.45.
        switch (season) {
            case "Spring": travelSpeed = 0.9f + overallTravelling + caravanModifier + itemModifier;break;
            case "Summer": travelSpeed = 1.2f + overallTravelling + caravanModifier + itemModifier;break;
            case "Autumn": travelSpeed = 1.0f + overallTravelling + caravanModifier + itemModifier;break;
            case "Winter": travelSpeed = 0.6f + overallTravelling + caravanModifier + itemModifier;break;
        }

        // Only the key's existence is checked. The boost multiplies the whole total, so 1.45
        // becomes 2.175.
        if (PlayerPrefs.HasKey("ProductBoughtCaravanSpeedBooster")) travelSpeed += (travelSpeed * 0.5f);
        stats.RefreshCaravanSpeedText(string.Empty + travelSpeed);
    }

    private void SetPartyBattleStats() {
        // Both totals reset first so repeated refreshes do not pile up earlier sums.
        partyAttack = 0f;partyDefense = 0f;
        float itemAttack = 0f, itemDefense = 0f;
        for (int i = 0; i < ownedItems.Length; i++) {
            // Item bonuses are gathered apart from mercenary stats and added after the mercenary
            // loop, which does not change the sum.
            if (ownedItems[i] != null) if (ownedItems[i].WhatToModify() == Item.ToModify.PartyAttack) itemAttack += ownedItems[i].GetModifier();
            if (ownedItems[i] != null) if (ownedItems[i].WhatToModify() == Item.ToModify.PartyDefense) itemDefense += ownedItems[i].GetModifier();
        }
        for (int i = 0; i < ownedMercenaries.Length; i++) {
            if (ownedMercenaries[i] != null) {
                partyAttack += ownedMercenaries[i].GetAttack();
                partyDefense += ownedMercenaries[i].GetDefense();
            }
        }
        partyAttack += itemAttack;
        partyDefense += itemDefense;
        stats.RefreshPartyAttackText(string.Empty + partyAttack);
        stats.RefreshPartyDefenseText(string.Empty + partyDefense);
    }

    public void SetPartyChanceToFlee() {
        // The purchased product overrides every penalty and bonus below, so chance to flee stays
        // fixed at 100.
        if (PlayerPrefs.HasKey("ProductBoughtChanceToFlee100")) chanceToFlee = 100f;
        else {
            chanceToFlee = 100f;
            // Cargo costs about one point per ten units carried.
            chanceToFlee -= (cargo / 10);
            for (int i = 0; i < ownedMercenaries.Length; i++) {
                // Each hired mercenary takes off 5 points. Empty slots cost nothing.
                if (ownedMercenaries[i] != null) chanceToFlee -= 5f;
            }
            // Smaller caravans flee worse. Caravan 5, or any other number, gets no penalty.
            // Example: cargo 100, two mercenaries and caravan 2 give 100 - 10 - 10 - 15 = 65.
            if (caravanNumber == 1) chanceToFlee -= 20f;
            else if (caravanNumber == 2) chanceToFlee -= 15f;
            else if (caravanNumber == 3) chanceToFlee -= 10f;
            else if (caravanNumber == 4) chanceToFlee -= 5f;
            float itemChanceToFlee = 0f;
            for (int i = 0; i < ownedItems.Length; i++) {
                if (ownedItems[i] != null) {
                    if (ownedItems[i].WhatToModify() == Item.ToModify.ChanceToFlee) itemChanceToFlee += ownedItems[i].GetModifier();
                }
            }
            chanceToFlee += itemChanceToFlee;
            // The value is clamped only at the top, so heavy cargo and a full party can push it
            // below zero.
            if (chanceToFlee > 100f) chanceToFlee = 100f;
        }
        stats.RefreshPartyChanceToFlee(string.Empty + chanceToFlee + "%");
    }
    #endregion

    // - REFRESH
    #region Refresh
    private void RefreshGold () {
        goldText.text = string.Empty + gold;
    }

    /// <summary>
    /// Every reward scales with the number of unlocked merchandises. Tier2 with 3 unlocked adds
    /// 21000. An Ad reward gives 200 per merchandise while questAd is set and 100 otherwise.
    /// </summary>
    public void AddGold (GoldTiers tier) {
        switch (tier) {
            case GoldTiers.Tier1: gold += (3000 * unlockedMerchandises); break;
            case GoldTiers.Tier2: gold += (7000 * unlockedMerchandises); break;
            case GoldTiers.Tier3: gold += (20000 * unlockedMerchandises); break;
            case GoldTiers.Tier4: gold += (50000 * unlockedMerchandises); break;
            case GoldTiers.Ad:
                if (questAd) gold += (200 * unlockedMerchandises);
                else gold += (100 * unlockedMerchandises);
                break;
        }
        // Gold is saved under a key that includes the active scene's build index, so each scene
        // keeps its own balance.
        PlayerPrefs.SetInt("Gold" + SceneManager.GetActiveScene().buildIndex, gold);
        RefreshGold();
    }

    private void RefreshCargo () {
        // The cargo limit follows the caravan level. A number outside 1 to 5 leaves the previous
        // limit in place.
        if (caravanNumber == 1) cargoLimit = 30;
        else if (caravanNumber == 2) cargoLimit = 50;
        else if (caravanNumber == 3) cargoLimit = 100;
        else if (caravanNumber == 4) cargoLimit = 200;
        else if (caravanNumber == 5) cargoLimit = 350;
        cargoText.text = string.Empty + cargo + "/" + cargoLimit;
        // Chance to flee depends on cargo, so it is recomputed every time the cargo display
        // changes.
        SetPartyChanceToFlee();
    }

    private void RefreshOwned () {
        Transform detail = null;
        // Only the layout that ShowingBanner selects gets updated. The other scroll view keeps
        // stale numbers until it is refreshed while active.
        if (ShowingBanner) detail = marketplacePanel.transform.FindChild("ScrollViewBanner").FindChild("ScrollPanel");
        else detail = marketplacePanel.transform.FindChild("ScrollViewNoBanner").FindChild("ScrollPanel");
        for (int i = 0; i < goodsRespectively.Length; i++) {
            // goodsRespectively gives both the child object names and the indexes into ownedGoods,
            // so the two arrays must stay in the same order.
            detail.FindChild(goodsRespectively[i]).FindChild("Owned").gameObject.GetComponent<Text>().text = string.Empty + ownedGoods[i];
        }
    }

    public void RefreshMercenaries () {
        Transform party = mercenariesPanel.transform.FindChild("Party");
        // overallTravelling is rebuilt from scratch here and read by SetTravelSpeed at the end of
        // this method.
        overallTravelling = 0;
        // The premium conversion runs before the loop so the panel and the derived stats already
        // include the boost.
        if (PlayerPrefs.HasKey("ProductBoughtMercenariesBooster50")) ChangeMercenariesToPremium();
        for (int i = 0; i < ownedMercenaries.Length; i++) {
            if (ownedMercenaries[i] != null) {
                // The travelling stat is scaled down by 100, so a mercenary with travelling 4 adds
                // 0.04 to travel speed.
                overallTravelling += ownedMercenaries[i].GetTravelling() / 100f;
                // Slot index i maps to a child named "Merc0" plus i + 1, so index 0 maps to
                // Merc01.
                Transform current = party.FindChild("Merc0" + (i + 1));
                current.FindChild("Image").gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
                current.FindChild("Name").gameObject.GetComponent<Text>().text = ownedMercenaries[i].GetName();
                current.FindChild("Attack").gameObject.GetComponent<Text>().text = string.Format(STRING_MERCENARIES_ATTACK, ownedMercenaries[i].GetAttack());
                current.FindChild("Defense").gameObject.GetComponent<Text>().text = string.Format(STRING_MERCENARIES_DEFENSE, ownedMercenaries[i].GetDefense());
                current.FindChild("Travelling").gameObject.GetComponent<Text>().text = string.Format(STRING_MERCENARIES_TRAVELLING, ownedMercenaries[i].GetTravelling());
            }
            else {
                Transform current = party.FindChild("Merc0" + (i + 1));
                // Empty slots below crewLimit show dimmed placeholders. Slots at or past crewLimit
                // show the locked panel instead.
                if (i < crewLimit) {
                    // The stat labels are re-enabled only if an earlier refresh hid them behind
                    // the lock, for example after crewLimit grows.
                    if (!current.FindChild("Name").gameObject.activeSelf) {
                        current.FindChild("LockedPanel").gameObject.SetActive(false);
                        current.FindChild("Name").gameObject.SetActive(true);
                        current.FindChild("Attack").gameObject.SetActive(true);
                        current.FindChild("Defense").gameObject.SetActive(true);
                        current.FindChild("Travelling").gameObject.SetActive(true);
                    }
                    // Alpha 0.25 dims the portrait to mark an open but empty slot. Filled slots
                    // get full alpha above.
                    current.FindChild("Image").gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.25f);
                    current.FindChild("Name").gameObject.GetComponent<Text>().text = "-----";
                    current.FindChild("Attack").gameObject.GetComponent<Text>().text = "-----";
                    current.FindChild("Defense").gameObject.GetComponent<Text>().text = "-----";
                    current.FindChild("Travelling").gameObject.GetComponent<Text>().text = "-----";
                }
                else {
                    current.FindChild("Name").gameObject.SetActive(false);
                    current.FindChild("Attack").gameObject.SetActive(false);
                    current.FindChild("Defense").gameObject.SetActive(false);
                    current.FindChild("Travelling").gameObject.SetActive(false);
                    current.FindChild("LockedPanel").gameObject.SetActive(true);
                }
            }
        }
        // The order matters: speed needs the overallTravelling just rebuilt, and all three stats
        // depend on the party.
        SetTravelSpeed();
        SetPartyBattleStats();
        SetPartyChanceToFlee();
    }

    /// <summary>
    /// Replaces each non-premium mercenary with a new one whose attack, defense and travelling are
    /// multiplied by 1.5, for example attack 4 becomes 6. The premium flag set on the copy stops
    /// later refreshes from boosting it again.
    /// </summary>
    private void ChangeMercenariesToPremium () {
        for (int i = 0; i < ownedMercenaries.Length; i++) {
            if (ownedMercenaries[i] != null && !ownedMercenaries[i].GetPremiumStatus()) {
                Mercenary newMercenary = new Mercenary(ownedMercenaries[i].GetAttack() * 1.5f, ownedMercenaries[i].GetDefense() * 1.5f, ownedMercenaries[i].GetTravelling() * 1.5f, ownedMercenaries[i].GetName(), true);
                // The wage is read before the slot is replaced, because the constructor is not
                // given a wage and the copy must keep the old one.
                float currentWage = ownedMercenaries[i].GetWage();
                ownedMercenaries[i] = newMercenary;
                ownedMercenaries[i].SetWage(currentWage);
            }
        }
    }

    private void RefreshOwnedItems () {
        bool hasItem = false;
        // The item slot arrays are indexed in parallel with ownedItems, so both must have at least
        // as many entries.
        for (int i = 0; i < ownedItems.Length; i++) {
            if (ownedItems[i] != null) {
                hasItem = true;
                if (ShowingBanner) {
                    UIItemsSlotsBanner[i].SetActive(true);
                    UIItemsSlotsBanner[i].transform.FindChild("Text").GetComponent<Text>().text = ownedItems[i].GetName() + ": " + ownedItems[i].GetToModifyLocalized() + " +" + ownedItems[i].GetModifier();
                    // The sprite is loaded from Resources by the item's file name. If nothing is
                    // found, or the asset is not a Sprite, the as-cast leaves the image without a
                    // sprite.
                    UIItemsSlotsBanner[i].transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load(ownedItems[i].GetImageFileName(), typeof(Sprite)) as Sprite;
                }
                else {
                    UIItemsSlots[i].SetActive(true);
                    UIItemsSlots[i].transform.FindChild("Text").GetComponent<Text>().text = ownedItems[i].GetName() + ": " + ownedItems[i].GetToModifyLocalized() + " +" + ownedItems[i].GetModifier();
                    UIItemsSlots[i].transform.FindChild("Image").GetComponent<Image>().sprite = Resources.Load(ownedItems[i].GetImageFileName(), typeof(Sprite)) as Sprite;
                }
            }
            else {
                if (ShowingBanner) UIItemsSlotsBanner[i].SetActive(false);
                else UIItemsSlots[i].SetActive(false);
            }
        }
        // The NoItem placeholder appears only when every slot is empty, and only in the layout
        // that is currently shown.
        if (!hasItem) {
            if (ShowingBanner) achievementsPanel.transform.FindChild("ScrollViewRegularBanner").FindChild("NoItem").gameObject.SetActive(true);
            else achievementsPanel.transform.FindChild("ScrollViewRegular").FindChild("NoItem").gameObject.SetActive(true);
        }
        else {
            if (ShowingBanner) achievementsPanel.transform.FindChild("ScrollViewRegularBanner").FindChild("NoItem").gameObject.SetActive(false);
            else achievementsPanel.transform.FindChild("ScrollViewRegular").FindChild("NoItem").gameObject.SetActive(false);
        }
        // Items can change speed, attack, defense and chance to flee, so all three recomputations
        // run after the item list changes.
        SetTravelSpeed();
        SetPartyBattleStats();
        SetPartyChanceToFlee();
    }

    private void RefreshMarketplacePrices () {
        // actualTownGoods now refers to the town's array itself, not a copy, so later stock and
        // price changes made through it reach that town. An unknown town name leaves the previous
        // array in place.
        switch (actualTown) {
            case ("Town1"):actualTownGoods = town1Goods;break;
            case ("Town2"):actualTownGoods = town2Goods;break;
            case ("Town3"):actualTownGoods = town3Goods;break;
            case ("Town4"):actualTownGoods = town4Goods;break;
            case ("Town5"):actualTownGoods = town5Goods;break;
            case ("Town6"):actualTownGoods = town6Goods;break;
            case ("Town7"):actualTownGoods = town7Goods;break;
            case ("Town8"):actualTownGoods = town8Goods;break;
            case ("Town9"):actualTownGoods = town9Goods;break;
            case ("Town10"):actualTownGoods = town10Goods;break;
            case ("Town11"):actualTownGoods = town11Goods;break;
        }
        Transform detail = null;
        if (ShowingBanner) detail = marketplacePanel.transform.FindChild("ScrollViewBanner").FindChild("ScrollPanel");
        else detail = marketplacePanel.transform.FindChild("ScrollViewNoBanner").FindChild("ScrollPanel");
        for (int i = 0; i < goodsRespectively.Length; i++) {
            // Index i must refer to the same good in goodsRespectively and in every town array.
            detail.FindChild(goodsRespectively[i]).FindChild("Stock").GetComponent<Text>().text = string.Empty + actualTownGoods[i].GetStock();
            detail.FindChild(goodsRespectively[i]).FindChild("Price").GetComponent<Text>().text = string.Empty + actualTownGoods[i].GetPrice();
        }
    }

    private void RefreshMapPrices(string town) {
        Merchandise[] otherTownGoods = new Merchandise[WARES_FOREACH];
        switch (town) {
            case ("Town1"):otherTownGoods = town1Goods;break;
            case ("Town2"):otherTownGoods = town2Goods;break;
            case ("Town3"):otherTownGoods = town3Goods;break;
            case ("Town4"):otherTownGoods = town4Goods;break;
            case ("Town5"):otherTownGoods = town5Goods;break;
            case ("Town6"):otherTownGoods = town6Goods;break;
            case ("Town7"):otherTownGoods = town7Goods;break;
            case ("Town8"):otherTownGoods = town8Goods;break;
            case ("Town9"):otherTownGoods = town9Goods;break;
            case ("Town10"):otherTownGoods = town10Goods;break;
            case ("Town11"):otherTownGoods = town11Goods;break;
        }
        // The current town lists plain prices because there is nothing to compare them against.
        if (town == actualTown) {
            Transform detail = mapPanel.transform.FindChild((ShowingBanner ? town + "InfoBanner" : town + "Info")).FindChild("ScrollView").FindChild("ScrollRect");
            for (int i = 0; i < goodsRespectively.Length; i++) {
                detail.FindChild(goodsRespectively[i]).FindChild("Stock").GetComponent<Text>().text = string.Empty + otherTownGoods[i].GetStock();
                detail.FindChild(goodsRespectively[i]).FindChild("Price").GetComponent<Text>().text = string.Empty + otherTownGoods[i].GetPrice();
            }
        }
        else {
            Transform detail = mapPanel.transform.FindChild((ShowingBanner ? town + "InfoBanner" : town + "Info")).FindChild("ScrollView").FindChild("ScrollRect");
            for (int i = 0; i < goodsRespectively.Length; i++) {
                detail.FindChild(goodsRespectively[i]).FindChild("Stock").GetComponent<Text>().text = string.Empty + otherTownGoods[i].GetStock();
                // Other towns show the difference from the current town. A price of 120 against
                // 100 here shows "120 (+20)". A price of 80 shows "80 (-20)", since the negative
                // difference carries its own sign. Equal prices show the number alone.
                if (otherTownGoods[i].GetPrice() > actualTownGoods[i].GetPrice()) detail.FindChild(goodsRespectively[i]).FindChild("Price").GetComponent<Text>().text = string.Empty + otherTownGoods[i].GetPrice() + " (+" + (otherTownGoods[i].GetPrice() - actualTownGoods[i].GetPrice()) + ")";
                else if (otherTownGoods[i].GetPrice() < actualTownGoods[i].GetPrice()) detail.FindChild(goodsRespectively[i]).FindChild("Price").GetComponent<Text>().text = string.Empty + otherTownGoods[i].GetPrice() + " (" + (otherTownGoods[i].GetPrice() - actualTownGoods[i].GetPrice()) + ")";
                else detail.FindChild(goodsRespectively[i]).FindChild("Price").GetComponent<Text>().text = string.Empty + otherTownGoods[i].GetPrice();
            }
        }
    }

    private void RefreshDate () {
        // Day names come from the culture in dateSystemLanguage and are indexed by DayOfWeek,
        // where Sunday is 0. Day and month are zero-padded, so 5 March shows as "05/03" after the
        // weekday.
        System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(dateSystemLanguage);
        dateText.text = culture.DateTimeFormat.DayNames[(int)date.DayOfWeek] + ", " + string.Format("{0:00}",date.Day) + "/" + string.Format("{0:00}",date.Month);
        // The season changes only on these exact dates, so a refresh has to happen on the day
        // itself. The stored string is the enum name, which matches the cases in SetTravelSpeed.
        if (date.Day == 20 && date.Month == 3) {
            CallShowNotification(STRING_SEASON_SPRING, 3f);
            season = Season.Spring.ToString();
            SetTravelSpeed();
        }
        if (date.Day == 22 && date.Month == 6) {
            CallShowNotification(STRING_SEASON_SUMMER, 3f);
            season = Season.Summer.ToString();
            SetTravelSpeed();
        }
        if (date.Day == 23 && date.Month == 9) {
            CallShowNotification(STRING_SEASON_AUTUMN, 3f);
            season = Season.Autumn.ToString();
            SetTravelSpeed();
        }
        if (date.Day == 22 && date.Month == 12) {
            CallShowNotification(STRING_SEASON_WINTER, 3f);
            season = Season.Winter.ToString();
            SetTravelSpeed();
        }
    }

    /// <summary>
    /// Each active-quest panel is shown and filled when its quest exists, and hidden when it is
    /// null.
    /// </summary>
    private void RefreshActiveQuests() {
        Transform qtPanel = tavernPanel.transform.FindChild("ActiveQuest").FindChild("Transport");
        Transform qsPanel = tavernPanel.transform.FindChild("ActiveQuest").FindChild("Search");
        if (activeTransportQuest != null) {
            if (!qtPanel.gameObject.activeSelf) qtPanel.gameObject.SetActive(true);
            qtPanel.FindChild("Name").GetComponent<Text>().text = string.Format(STRING_QUEST_QT_NAME, activeTransportQuest.GetTargetTown());
            qtPanel.FindChild("Target").GetComponent<Text>().text = string.Format(STRING_QUEST_QT_TARGET_SHORT, activeTransportQuest.GetPackage(), activeTransportQuest.GetTargetTown());
            qtPanel.FindChild("Reward").GetComponent<Text>().text = string.Format(STRING_QUEST_QTQS_REWARD, activeTransportQuest.GetReward());
        }
        else qtPanel.gameObject.SetActive(false);
        if (activeSearchingQuest != null) {
            if (!qsPanel.gameObject.activeSelf) qsPanel.gameObject.SetActive(true);
            qsPanel.FindChild("Name").GetComponent<Text>().text = string.Format(STRING_QUEST_QS_NAME, activeSearchingQuest.GetPackage());
            // Once the searched package is found, the target line switches to a message naming the
            // package and its origin town.
            if (!activeSearchingQuest.GetFound()) qsPanel.FindChild("Target").GetComponent<Text>().text = string.Format(STRING_QUEST_QS_TARGET, activeSearchingQuest.GetPackage());
            else qsPanel.FindChild("Target").GetComponent<Text>().text = string.Format(STRING_QUEST_MILESTONE, activeSearchingQuest.GetPackage(), activeSearchingQuest.GetOriginTown());
            qsPanel.FindChild("Reward").GetComponent<Text>().text = string.Format(STRING_QUEST_QTQS_REWARD, activeSearchingQuest.GetReward());
        }
        else qsPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Puts both innkeeper buttons back to their clickable accept state, with the accept label.
    /// </summary>
    private void RefreshQuestButtons() {
        Button qt_Button = tavernPanel.transform.FindChild("Innkeeper").FindChild("Transport").FindChild("Button").GetComponent<Button>();
        qt_Button.GetComponentInChildren<Text>().text = EDITOR_QUEST_ACCEPT;
        qt_Button.interactable = true;
        Button qs_Button = tavernPanel.transform.FindChild("Innkeeper").FindChild("Search").FindChild("Button").GetComponent<Button>();
        qs_Button.GetComponentInChildren<Text>().text = EDITOR_QUEST_ACCEPT;
        qs_Button.interactable = true;
    }
    #endregion

    // - GENERATIONS
    #region Generations
    private void GeneratePrices() {
        // Rebuilds every town's merchandise in place and carries over each current price and
        // stock. The name joins the good name with the town name. Indices 9, 10 and 13 get true as
        // the second constructor argument, and all others get false.
        for (int i = 0; i < goodsRespectively.Length; i++) {
            town1Goods[i] = new Merchandise(goodsRespectively[i] + "Town1", i == 9 || i == 10 || i == 13 ? true : false, town1Goods[i].GetPrice(), town1Goods[i].GetStock(), true);
            town2Goods[i] = new Merchandise(goodsRespectively[i] + "Town2", i == 9 || i == 10 || i == 13 ? true : false, town2Goods[i].GetPrice(), town2Goods[i].GetStock(), true);
            town3Goods[i] = new Merchandise(goodsRespectively[i] + "Town3", i == 9 || i == 10 || i == 13 ? true : false, town3Goods[i].GetPrice(), town3Goods[i].GetStock(), true);
            town4Goods[i] = new Merchandise(goodsRespectively[i] + "Town4", i == 9 || i == 10 || i == 13 ? true : false, town4Goods[i].GetPrice(), town4Goods[i].GetStock(), true);
            town5Goods[i] = new Merchandise(goodsRespectively[i] + "Town5", i == 9 || i == 10 || i == 13 ? true : false, town5Goods[i].GetPrice(), town5Goods[i].GetStock(), true);
            town6Goods[i] = new Merchandise(goodsRespectively[i] + "Town6", i == 9 || i == 10 || i == 13 ? true : false, town6Goods[i].GetPrice(), town6Goods[i].GetStock(), true);
            town7Goods[i] = new Merchandise(goodsRespectively[i] + "Town7", i == 9 || i == 10 || i == 13 ? true : false, town7Goods[i].GetPrice(), town7Goods[i].GetStock(), true);
            town8Goods[i] = new Merchandise(goodsRespectively[i] + "Town8", i == 9 || i == 10 || i == 13 ? true : false, town8Goods[i].GetPrice(), town8Goods[i].GetStock(), true);
            town9Goods[i] = new Merchandise(goodsRespectively[i] + "Town9", i == 9 || i == 10 || i == 13 ? true : false, town9Goods[i].GetPrice(), town9Goods[i].GetStock(), true);
            town10Goods[i] = new Merchandise(goodsRespectively[i] + "Town10", i == 9 || i == 10 || i == 13 ? true : false, town10Goods[i].GetPrice(), town10Goods[i].GetStock(), true);
            town11Goods[i] = new Merchandise(goodsRespectively[i] + "Town11", i == 9 || i == 10 || i == 13 ? true : false, town11Goods[i].GetPrice(), town11Goods[i].GetStock(), true);
        }
    }

    private void GenerateRandomMercenaries() {
        int mercenariesAvailableHighest = 0;
        // Random.Range with int bounds excludes the upper bound, so 0 to 3 offers appear with the
        // banner and 0 to 4 without it.
        if (ShowingBanner) mercenariesAvailableHighest = UnityEngine.Random.Range(0, 4);
        else mercenariesAvailableHighest = UnityEngine.Random.Range(0, 5);
        // All offers are hidden first, so offers from the previous roll past the new count
        // disappear.
        foreach (GameObject offer in mercenariesToHire) offer.SetActive(false);
        for (int i = 1; i <= mercenariesAvailableHighest; i++) {
            mercenariesToHire[i - 1].SetActive(true);
            // Each stat is a whole number from 0 to 4, the name is picked at random, and new
            // recruits are never premium.
            mercenaries[i - 1] = new Mercenary(UnityEngine.Random.Range(0, 5), UnityEngine.Random.Range(0, 5), UnityEngine.Random.Range(0, 5), names[UnityEngine.Random.Range(0, names.Length)], false);
            mercenariesToHire[i - 1].transform.FindChild("Image").gameObject.GetComponent<Image>().sprite = Resources.Load("axes", typeof(Sprite)) as Sprite;
            mercenariesToHire[i - 1].transform.FindChild("Name").gameObject.GetComponent<Text>().text = mercenaries[i - 1].GetName();
            mercenariesToHire[i - 1].transform.FindChild("Attack").gameObject.GetComponent<Text>().text = string.Format(STRING_MERCENARIES_ATTACK, mercenaries[i - 1].GetAttack());
            mercenariesToHire[i - 1].transform.FindChild("Defense").gameObject.GetComponent<Text>().text = string.Format(STRING_MERCENARIES_DEFENSE, mercenaries[i - 1].GetDefense());
            mercenariesToHire[i - 1].transform.FindChild("Travelling").gameObject.GetComponent<Text>().text = string.Format(STRING_MERCENARIES_TRAVELLING, mercenaries[i - 1].GetTravelling());
        }
    }

    private void GenerateRandomQuests() {
        string origin = string.Empty;string target = string.Empty;
        // Rerolls until the origin and the target differ from the current town and from each other.
        do {
            origin = townNames[UnityEngine.Random.Range(0, TOWNS_NUMBER)];
            target = townNames[UnityEngine.Random.Range(0, TOWNS_NUMBER)];
        } while (origin == actualTownToUser || target == actualTownToUser || origin == target);
        // The package comes from the first unlockedMerchandises goods. The reward multiplier is 10
        // to 30, so a roll of 20 with 3 unlocked gives 20 × 10 × 3 = 600.
        qt = new TransportQuest(origin, goodsRespectivelyToUser[UnityEngine.Random.Range(0, unlockedMerchandises)], UnityEngine.Random.Range(10, 31) * 10 * unlockedMerchandises);
        // Maps the display name of the package back to its index. This relies on
        // goodsRespectivelyToUser being ordered like goodsRespectively.
        for (int i = 0; i < goodsRespectively.Length; i++) {
            if (qt.GetPackage() == goodsRespectivelyToUser[i]) {
                qt.SetPackageNumber(i);
                break;
            }
        }
        // The origin town comes from the digits at the end of actualTown. Names longer than five
        // characters, such as "Town10", use the last two characters, and shorter ones use the last
        // one, so "Town7" gives townNames[6]. The lost item index stops before the last entry of
        // lost, and the reward is 10 to 30 × 20 × unlocked merchandises.
        qs = new SearchingQuest(target, (actualTown.Length > 5 ? townNames[int.Parse(actualTown.Substring(actualTown.Length - 2)) - 1] : townNames[int.Parse(actualTown.Substring(actualTown.Length - 1)) - 1]), lost[UnityEngine.Random.Range(0, lost.Length - 1)], UnityEngine.Random.Range(10, 31) * 20 * unlockedMerchandises, false);
    }
    #endregion

    // - TRAVELLING SCREEN
    private void Travelling () {
        travelPanel.SetActive(true);
        caravanTravelImage.gameObject.SetActive(true);
        // The accident count depends on the distance rounded up: up to 5 gives 0 to 2, 6 to 10
        // gives 0 to 4, and over 10 gives 2 to 4. The accidents array must therefore hold at least
        // four entries.
        if (Mathf.CeilToInt(travellingDistance) <= 5) accidentCount = UnityEngine.Random.Range(0, 3);
        else if (Mathf.CeilToInt(travellingDistance) > 5 && Mathf.CeilToInt(travellingDistance) <= 10) accidentCount = UnityEngine.Random.Range(0, 5);
        else if (Mathf.CeilToInt(travellingDistance) > 10) accidentCount = UnityEngine.Random.Range(2, 5);
        List<float> equalityChecking = new List<float>(accidentCount);
        for (int i = 0; i < accidentCount; i++) {
            float accidentRNG;
            do {
                // Accident points are trip fractions from 0.01 to 0.99, rounded to two decimals.
                // The loop rerolls duplicates so every accident falls at a distinct point.
                accidentRNG = (Mathf.Round(UnityEngine.Random.Range(0.01f, 0.99f) * 100f)) / 100f;
            } while (equalityChecking.Contains(accidentRNG));
            accidents[i] = accidentRNG;
            equalityChecking.Add(accidentRNG);
            print (accidents[i]);
        }
        // One day passes for each rounded-up distance unit. A distance of 4.2 gives 5 days, a step
        // of 0.2 and change points at 0, 0.2, 0.4, 0.6 and 0.8, each with its own flag.
        dateStep = 1f / Mathf.Ceil(travellingDistance);
        dayChangeFlags = new bool[Mathf.CeilToInt(travellingDistance)];
        dayChangePoints = new double[Mathf.CeilToInt(travellingDistance)];
        int day = 0;
        while (day < dayChangeFlags.Length) {
            dayChangePoints[day] = day * dateStep;
            day++;
        }
    }

    private void DoneTravelling () {
        // The slider is forced to its end so the bar shows the trip as complete.
        travelPanel.GetComponentInChildren<Slider>().value = 1f;
        // Clears every accident point and its flag. This assumes accidentFlags is at least as long
        // as accidents.
        for (int i = 0; i < accidents.Length; i++) {
            accidents[i] = 0f;
            accidentFlags[i] = false;
        }
        travelPanel.SetActive(false);
        // After robbing a stranger there is a 50% chance of a fine of 200 per unlocked
        // merchandise, and gold is floored at zero rather than going negative.
        if (robbedStranger && UnityEngine.Random.Range(0, 2) != 0) {
            robbedStrangerPanel.SetActive(true);
            int toPay = 200 * unlockedMerchandises;
            robbedStrangerPanel.GetComponentInChildren<Text>().text = string.Format(STRING_TRAVEL_STRANGER_PUNISHMENT, toPay);
            if (gold >= toPay) gold -= toPay;
            else gold = 0;
            RefreshGold();
        }
        // After helping a stranger there is a 1 in 4 chance of a reward of 50 per unlocked
        // merchandise. It uses the same panel, so if both flags are set this text replaces the
        // fine message.
        if (helpedStranger && UnityEngine.Random.Range(0, 4) == 0) {
            robbedStrangerPanel.SetActive(true);
            int toReceive = 50 * unlockedMerchandises;
            robbedStrangerPanel.GetComponentInChildren<Text>().text = string.Format(STRING_TRAVEL_STRANGER_REWARD, toReceive);
            gold += toReceive;
            RefreshGold();
        }
        // Both stranger flags reset so the next trip starts without pending outcomes.
        robbedStranger = false;
        helpedStranger = false;
        caravanTravelImage.gameObject.SetActive(false);
        mapPanel.SetActive(true);
        // The per-trip day arrays are dropped here and rebuilt by Travelling on the next trip.
        dayChangePoints = null;
        dayChangeFlags = null;
        // Persists the gold and other state changed by the trip.
        SavePrefs();
    }
}
