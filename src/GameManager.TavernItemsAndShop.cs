/*
 * Runs the tavern, guard-encounter, quest, inventory and shop screens, mostly as button handlers
 * that change shared fields such as gold, cargo, ownedGoods and the active quests and then call
 * the Refresh methods so the UI matches. Mercenary and Merchandise are small value holders:
 * Merchandise derives a new price and stock from the previous ones, and Mercenary is used to roll
 * enemies. FightA5 settles a guard fight at once into tmp_winState and then replays it through the
 * FightSteps coroutine; SkipFightA5 applies the stored result through FightResultA5. LetA5 is the
 * inspection path with no fight, and CloseA5 resets that panel for its next use. Most panels come
 * in a banner and a no-banner variant, ShowingBanner picks the one each handler touches, and
 * TurnBannerUIOnOff carries the current state across when the layout changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SmartLocalization;
using UnityEngine.Advertisements;
using System;

public partial class GameManager : MonoBehaviour
{

    /// <summary>
    /// Fighter stats plus a wage; here it is only used to roll the enemy group in FightA5, where
    /// attack and defense are summed over all enemies.
    /// </summary>
    private class Mercenary
    {
        private float attack;
        private float defense;
        private float travelling;
        private string name;
        /// <summary>
        /// Rolled once in the constructor from the stats; SetWage(float) can overwrite it
        /// afterwards.
        /// </summary>
        private float wage;
        private bool isPremium;

        /// <summary>
        /// The wage is derived last, so all three stats must be assigned before SetWage runs.
        /// </summary>
        public Mercenary(float _attack, float _defense, float _travelling, string _name, bool _isPremium)
        {
            this.attack = _attack;
            this.defense = _defense;
            this.name = _name;
            this.travelling = _travelling;
            this.isPremium = _isPremium;
            this.SetWage();
        }

        public float GetAttack()
        {
            return this.attack;
        }

        public float GetDefense()
        {
            return this.defense;
        }

        public float GetTravelling()
        {
            return this.travelling;
        }

        public string GetName()
        {
            return this.name;
        }

        public float GetWage()
        {
            return this.wage;
        }

        private void SetWage()
        {
            // The int overload of Random.Range excludes its upper bound, so the multiplier is 3 to
            // 7. Example: attack 2, defense 3, travelling 1 gives 6 * 2 = 12, so the wage is
            // between 36 and 84.
            this.wage = (this.attack + this.defense + this.travelling) * 2 * UnityEngine.Random.Range(3, 8);
        }

        /// <summary>
        /// Replaces the rolled wage with a fixed one; nothing is rolled again afterwards.
        /// </summary>
        public void SetWage(float _wage)
        {
            this.wage = _wage;
        }

        public bool GetPremiumStatus()
        {
            return this.isPremium;
        }
    }

    /// <summary>
    /// A tradeable good with a price and stock; with isNew set, its constructor derives the next
    /// price and stock from the previous ones.
    /// </summary>
    private class Merchandise
    {
        private string name;
        private bool isIllegal;
        private int price;
        private int stock;

        /// <summary>
        /// With isNew false, the old price and stock are copied unchanged; with isNew true, price
        /// and stock each drift independently.
        /// </summary>
        public Merchandise(string _name, bool _isIllegal, int oldPrice, int oldStock, bool isNew) {
            this.name = _name;
            this.isIllegal = _isIllegal;
            if (isNew) {
                // Range(-1, 2) over ints yields -1, 0 or 1, so each of the two values falls, stays
                // or rises with equal odds.
                int incrementTypePrice = UnityEngine.Random.Range(-1,2);
                int incrementTypeStock = UnityEngine.Random.Range(-1,2);
                switch(incrementTypePrice) {
                    case -1:
                        // The price moves by 1% to 5% of the old price, rounded to an int.
                        // Example: old price 100 drops to 95..99 or rises to 101..105; for an old
                        // price of 10 the shift is at most 0.5, so after rounding it can be zero.
                        this.price = oldPrice - UnityEngine.Mathf.RoundToInt(UnityEngine.Random.Range(0.01f,0.05f)*oldPrice);
                        break;
                    case 0:
                        this.price = oldPrice;
                        break;
                    case 1:
                        this.price = oldPrice + UnityEngine.Mathf.RoundToInt(UnityEngine.Random.Range(0.01f,0.05f)*oldPrice);
                        break;
                    default:
                        break;
                }
                switch(incrementTypeStock) {
                    case -1:
                        // Stock moves by 1 to 500 units, and a drop below zero is clamped to 0, so
                        // stock is never negative after construction.
                        this.stock = oldStock - UnityEngine.Random.Range(1,501);
                        if (this.stock < 0) {
                            this.stock = 0;
                        }
                        break;
                    case 0:
                        this.stock = oldStock;
                        break;
                    case 1:
                        this.stock = oldStock + UnityEngine.Random.Range(1,501);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Reuses the previous price and stock exactly, with no random drift.
                this.price = oldPrice;
                this.stock = oldStock;
            }
        }

        public string GetName() {
            return this.name;
        }

        public bool IsIllegal() {
            return this.isIllegal;
        }

        public int GetPrice() {
            return this.price;
        }

        public int GetStock() {
            return this.stock;
        }

        public void SetStock(int _stock) {
            this.stock = _stock;
        }
    }

    private partial class TransportQuest
    {
        private string targetTown;
        private string package;
        private int reward;
        /// <summary>
        /// In CompleteQuestSuccessfully, GetPackageNumber is used as an index into ownedGoods, so
        /// it must be a valid goods slot.
        /// </summary>
        private int packageNumber;
    }

    /// <summary>
    /// Rolls a fresh enemy group, decides the fight at once, and then starts FightSteps to play it
    /// out on screen. The outcome is stored in tmp_winState so SkipFightA5 can apply it without
    /// waiting for the animation.
    /// </summary>
    public void FightA5()
    {
        SfxManager.Instance.PlayBattleLoop();
        for (int i = 0; i < this.enemies.Length; i++)
        {
            // Every slot in enemies is overwritten on each fight. The int Range gives attack 1..4
            // and defense and travelling 0..4, and a name is picked at random from names.
            this.enemies[i] = new Mercenary(UnityEngine.Random.Range(1, 5), UnityEngine.Random.Range(0, 5), UnityEngine.Random.Range(0, 5), this.names[UnityEngine.Random.Range(0, this.names.Length)], false);
        }

        float enemiesAttack = 0;
        float enemiesDefense = 0;
        float partyAttack = 0;
        float partyDefense = 0;

        for (int i = 0; i < this.enemies.Length; i++)
        {
            enemiesAttack += this.enemies[i].GetAttack();
            enemiesDefense += this.enemies[i].GetDefense();
        }

        partyAttack = this.partyAttack;
        partyDefense = this.partyDefense;
        // Defense is halved on both sides before the exchange, so each point of attack counts
        // twice as much as a point of defense.
        enemiesDefense /= 2;
        partyDefense /= 2;
        float enemiesHP = 100;
        float partyHP = 100;
        // Each round subtracts the attack-minus-defense margin, floored at 0, from the HP pool
        // named in that line. Both pools start at 100.
        while (partyHP > 0 && enemiesHP > 0)
        {
            // Without this break, the loop would never end when neither margin is positive,
            // because neither HP value would fall.
            if (partyAttack - enemiesDefense <= 0 && enemiesAttack - partyDefense <= 0) break;
            partyHP -= (partyAttack - enemiesDefense) > 0 ? partyAttack - enemiesDefense : 0;
            enemiesHP -= (enemiesAttack - partyDefense) > 0 ? enemiesAttack - partyDefense : 0;
        }
        if (partyHP <= 0)
            this.tmp_winState = true;
        else
            this.tmp_winState = false;
        // The pools are refilled to 100 so that FightSteps starts its replay from full health
        // rather than from the end of the simulated fight.
        partyHP = 100;
        enemiesHP = 100;

        // Switches Accident05 to its fight view "Third". If the earlier prompt showed MustFight,
        // it restores the normal Button so the panel looks normal when Second is shown again.
        Transform tmpTransform = this.travelPanel.transform.FindChild("Accident05");
        tmpTransform.FindChild("First").gameObject.SetActive(false);
        tmpTransform.FindChild("Third").gameObject.SetActive(true);
        tmpTransform.FindChild("Second").gameObject.SetActive(false);
        if (tmpTransform.FindChild("Second").FindChild("MustFight").gameObject.activeSelf)
        {
            tmpTransform.FindChild("Second").FindChild("Button").gameObject.SetActive(true);
            tmpTransform.FindChild("Second").FindChild("MustFight").gameObject.SetActive(false);
        }

        // The last argument 5 is passed through to FightSteps along with the halved defenses and
        // the fresh HP values.
        StartCoroutine(this.FightSteps(partyAttack, partyDefense, enemiesHP, enemiesAttack, enemiesDefense, partyHP, 5));
    }

    public void SkipFightA5()
    {
        // This stops every coroutine on this behaviour, not only FightSteps, before the stored
        // result is applied; a notification cut short is ended too.
        StopAllCoroutines();
        showAchNotification = false;
        this.FightResultA5(this.tmp_winState);
    }

    /// <summary>
    /// Stops the battle music and fills the Second view with the win or loss text. A win adds gold;
    /// a loss takes gold and every owned illegal good.
    /// </summary>
    public void FightResultA5(bool win)
    {
        SfxManager.Instance.StopBattleLoopClip();

        Transform tmpTransform = this.travelPanel.transform.FindChild("Accident05");
        if (win)
        {
            tmpTransform.FindChild("Third").gameObject.SetActive(false);
            tmpTransform.FindChild("Second").gameObject.SetActive(true);
            tmpTransform.FindChild("Second").GetComponentInChildren<Text>().text = this.STRING_TRAVEL_GUARDS_WIN;
            this.stats.IncrementFightsWon();
            // Range(0, 201) gives 0..200 gold per enemy. Example: with 3 enemies the reward is 0
            // to 600.
            gold += UnityEngine.Random.Range(0, 201) * this.enemies.Length;
            this.RefreshGold();
        }
        else
        {
            tmpTransform.FindChild("Third").gameObject.SetActive(false);
            tmpTransform.FindChild("Second").gameObject.SetActive(true);
            tmpTransform.FindChild("Second").GetComponentInChildren<Text>().text = this.STRING_TRAVEL_GUARDS_LOSE;
            this.stats.IncrementFightsLost();
            // The loss rounds up, so any positive balance loses at least 1. Example: 1000 gold
            // loses 50; 1 gold loses 1 and drops to 0.
            this.gold -= UnityEngine.Mathf.CeilToInt(this.gold * 0.05f);
            // Confiscated units are totalled so that cargo can be reduced by the same amount as
            // the goods removed.
            int totalWiped = 0;
            for (int i = 0; i < this.ownedGoods.Length; i++)
            {
                if (this.actualTownGoods[i].IsIllegal())
                {
                    totalWiped += this.ownedGoods[i];
                    this.ownedGoods[i] = 0;
                }
            }
            this.cargo -= totalWiped;
            this.RefreshCargo();
            this.RefreshGold();
            this.RefreshOwned();
        }
    }

    /// <summary>
    /// The guard-inspection path with no fight.
    /// </summary>
    public void LetA5()
    {
        bool isIllegalFound = false;
        int illegalGoodsFound = 0;
        // Inspection confiscates every owned unit of each illegal good and keeps cargo and the
        // shown Owned counts in step, just as a lost fight does.
        for (int i = 0; i < this.actualTownGoods.Length; i++)
        {
            if (this.actualTownGoods[i].IsIllegal() && this.ownedGoods[i] > 0)
            {
                isIllegalFound = true;
                illegalGoodsFound += this.ownedGoods[i];
                this.ownedGoods[i] = 0;
            }
        }
        cargo -= illegalGoodsFound;
        this.RefreshCargo();
        this.RefreshOwned();
        // Either way the First prompt is replaced by the Second view; only the message differs,
        // depending on whether anything was taken.
        Transform tmpTransform = this.travelPanel.transform.FindChild("Accident05");
        if (isIllegalFound)
        {
            tmpTransform.FindChild("First").gameObject.SetActive(false);
            tmpTransform.FindChild("Second").gameObject.SetActive(true);
            tmpTransform.FindChild("Second").GetComponentInChildren<Text>().text = this.STRING_TRAVEL_GUARDS_FOUNDILLEGAL;
        }
        else
        {
            tmpTransform.FindChild("First").gameObject.SetActive(false);
            tmpTransform.FindChild("Second").gameObject.SetActive(true);
            tmpTransform.FindChild("Second").GetComponentInChildren<Text>().text = this.STRING_TRAVEL_GUARDS_NOILLEGAL;
        }
    }

    /// <summary>
    /// Restores normal time flow, hides Accident05, and puts its children back to the First prompt
    /// so the next encounter opens there.
    /// </summary>
    public void CloseA5()
    {
        Time.timeScale = 1;
        Transform tmpTransform = this.travelPanel.transform.FindChild("Accident05");
        tmpTransform.gameObject.SetActive(false);
        tmpTransform.FindChild("First").gameObject.SetActive(true);
        tmpTransform.FindChild("Second").gameObject.SetActive(false);
    }

    /// <summary>
    /// Buys a rumor for 25 gold. While rumors remain, it picks a random unlocked good and reports
    /// the town with its highest price, the town with its lowest price, or a route to another town.
    /// </summary>
    public void TellRumor()
    {
        // Nothing is charged or shown while a notification is already on screen.
        if (this.showAchNotification)
            return;
        // The 25 gold is taken before maxRumors is checked. Once rumors are exhausted, the player
        // still pays and gets only the thanks message.
        if (this.gold >= 25)
        {
            gold -= 25;
            this.RefreshGold();
            if (maxRumors > 0)
            {
                maxRumors--;
                // The good is drawn from the first unlockedMerchandises slots; messageType is 1, 2
                // or 3 because the int Range excludes 4.
                int goodIndex = UnityEngine.Random.Range(0, this.unlockedMerchandises);
                int messageType = UnityEngine.Random.Range(1, 4);
                // The eleven assignments below fill indices 0 to 10, so TOWNS_NUMBER must be at
                // least 11. Town index i here must match townNames[i].
                int[] goodPrices = new int[TOWNS_NUMBER];
                //copy the prices of "goodIndex" into each town
                goodPrices[0] = this.town1Goods[goodIndex].GetPrice();
                goodPrices[1] = this.town2Goods[goodIndex].GetPrice();
                goodPrices[2] = this.town3Goods[goodIndex].GetPrice();
                goodPrices[3] = this.town4Goods[goodIndex].GetPrice();
                goodPrices[4] = this.town5Goods[goodIndex].GetPrice();
                goodPrices[5] = this.town6Goods[goodIndex].GetPrice();
                goodPrices[6] = this.town7Goods[goodIndex].GetPrice();
                goodPrices[7] = this.town8Goods[goodIndex].GetPrice();
                goodPrices[8] = this.town9Goods[goodIndex].GetPrice();
                goodPrices[9] = this.town10Goods[goodIndex].GetPrice();
                goodPrices[10] = this.town11Goods[goodIndex].GetPrice();

                int indexOfTheTown = 0;
                switch (messageType)
                {
                    case 1:
                        {
                            // The strict comparison keeps the first town among equal maxima.
                            // Example: prices [50, 70, 70] pick index 1. If town 0 is highest,
                            // indexOfTheTown stays 0.
                            int maxPrice = goodPrices[0];
                            for (int i = 1; i < TOWNS_NUMBER; i++)
                            {
                                if (goodPrices[i] > maxPrice)
                                {
                                    maxPrice = goodPrices[i];
                                    indexOfTheTown = i;
                                }
                            }
                            string[] dialoguesMaxPrice = new string[] { string.Format(this.STRING_TAVERN_C1A1, this.goodsRespectivelyToUser[goodIndex], this.townNames[indexOfTheTown]), string.Format(this.STRING_TAVERN_C1A2, this.goodsRespectivelyToUser[goodIndex], this.townNames[indexOfTheTown], maxPrice) };
                            this.CallShowNotification(dialoguesMaxPrice[UnityEngine.Random.Range(0, dialoguesMaxPrice.Length)], 4);
                            break;
                        }
                    case 2:
                        {
                            // The mirror of the maximum search: ties also resolve to the lowest
                            // town index.
                            int minPrice = goodPrices[0];
                            for (int i = 1; i < TOWNS_NUMBER; i++)
                            {
                            if (goodPrices[i] < minPrice)
                            {
                                minPrice = goodPrices[i];
                                indexOfTheTown = i;
                            }
                            }
                            string[] dialoguesMinPrice = new string[] { string.Format(this.STRING_TAVERN_C2A1, this.goodsRespectivelyToUser[goodIndex], this.townNames[indexOfTheTown]), string.Format(this.STRING_TAVERN_C2A2, this.goodsRespectivelyToUser[goodIndex], this.townNames[indexOfTheTown], minPrice), string.Format(this.STRING_TAVERN_C2A3, this.goodsRespectivelyToUser[goodIndex], this.townNames[indexOfTheTown]) };
                            this.CallShowNotification(dialoguesMinPrice[UnityEngine.Random.Range(0, dialoguesMinPrice.Length)], 4);
                            break;
                        }
                    case 3:
                        {
                            // The current town is found by matching panel names against actualTown
                            // + "Info". If no panel matches, index 0 is treated as the current
                            // town.
                            int activeTownIndex = 0;
                            for (int i = 0; i < townPanels.Length; i++)
                            {
                                if (this.townPanels[i].name == (this.actualTown + "Info"))
                                {
                                    activeTownIndex = i;
                                }
                            }
                            // The random town must differ from the current one and, with a
                            // transport quest active, from that quest's target. The loop retries
                            // until both hold.
                            if (this.activeTransportQuest != null)
                            {
                                do
                                {
                                    indexOfTheTown = UnityEngine.Random.Range(0, TOWNS_NUMBER);
                                } while (indexOfTheTown == activeTownIndex || this.townNames[indexOfTheTown] == this.activeTransportQuest.GetTargetTown());
                            }
                            else
                            {
                                do
                                {
                                    indexOfTheTown = UnityEngine.Random.Range(0, TOWNS_NUMBER);
                                } while (indexOfTheTown == activeTownIndex);
                            }
                            this.CallShowNotification(string.Format(this.STRING_TAVERN_ROUTE, this.townNames[indexOfTheTown]), 4);
                            // The suggested town's panel name, minus its last four characters, is
                            // stored as safeRoute. Example: a panel named "XInfo" gives "X".
                            this.safeRoute = this.townPanels[indexOfTheTown].name.Substring(0, this.townPanels[indexOfTheTown].name.Length - 4);
                            break;
                        }
                    default:
                        break;
                }
            }
            else
                this.CallShowNotification(this.STRING_NOTIFICATION_TAVERNTHANKS);
        }
        else
            this.CallShowNotification(this.STRING_NOTIFICATION_NOTENOUGHGOLD);

    }

    /// <summary>
    /// Shows the innkeeper and fills both offer cards, one from the transport offer qt and one from
    /// the search offer qs. Each card gets a name, a target and a reward.
    /// </summary>
    public void OpenInnkeeperTalk()
    {
        this.tavernPanel.transform.FindChild("Innkeeper").gameObject.SetActive(true);
        Transform transportQuestComponent = this.tavernPanel.transform.FindChild("Innkeeper").FindChild("Transport");
        Transform searchSomeoneQuestComponent = this.tavernPanel.transform.FindChild("Innkeeper").FindChild("Search");
        transportQuestComponent.FindChild("Name").GetComponent<Text>().text = string.Format(this.STRING_QUEST_QT_NAME, this.qt.GetTargetTown());
        transportQuestComponent.FindChild("Target").GetComponent<Text>().text = string.Format(this.STRING_QUEST_QT_TARGET, this.qt.GetPackage(), this.qt.GetTargetTown());
        transportQuestComponent.FindChild("Reward").GetComponent<Text>().text = string.Format(this.STRING_QUEST_QTQS_REWARD, this.qt.GetReward());
        searchSomeoneQuestComponent.FindChild("Name").GetComponent<Text>().text = string.Format(this.STRING_QUEST_QS_NAME, this.qs.GetPackage());
        searchSomeoneQuestComponent.FindChild("Target").GetComponent<Text>().text = string.Format(this.STRING_QUEST_QS_TARGET, this.qs.GetPackage());
        searchSomeoneQuestComponent.FindChild("Reward").GetComponent<Text>().text = string.Format(this.STRING_QUEST_QTQS_REWARD, this.qs.GetReward());
    }

    public void CloseInnkeeperTalk()
    {
        this.tavernPanel.transform.FindChild("Innkeeper").gameObject.SetActive(false);
    }

    public void CloseRobbedPanel()
    {
        this.robbedStrangerPanel.SetActive(false);
    }

    /// <summary>
    /// Only one transport quest can be active at a time. Accepting copies the offered qt into
    /// activeTransportQuest and locks the offer button with the accepted label.
    /// </summary>
    public void AcceptQT()
    {
        if (this.activeTransportQuest == null)
        {
            this.activeTransportQuest = this.qt;
            this.RefreshActiveQuests();
            Button questButton = this.tavernPanel.transform.FindChild("Innkeeper").FindChild("Transport").FindChild("Button").GetComponent<Button>();
            questButton.GetComponentInChildren<Text>().text = this.STRING_QUEST_ACCEPTED;
            questButton.interactable = false;
        }
        else
            this.CallShowNotification(this.STRING_TAVERN_FINISHORABORT);
    }

    public void AcceptQS()
    {
        if (this.activeSearchingQuest == null)
        {
            this.activeSearchingQuest = this.qs;
            this.RefreshActiveQuests();
            Button questButton = this.tavernPanel.transform.FindChild("Innkeeper").FindChild("Search").FindChild("Button").GetComponent<Button>();
            questButton.GetComponentInChildren<Text>().text = this.STRING_QUEST_ACCEPTED;
            questButton.interactable = false;
        }
        else
            this.CallShowNotification(this.STRING_TAVERN_FINISHORABORT);
    }

    /// <summary>
    /// Clears the active quest of the given type, "QT" or "QS". Any other string clears nothing but
    /// still refreshes the quest list and buttons.
    /// </summary>
    public void AbortQuest(string type)
    {
        if (type == "QT")
        {
            this.activeTransportQuest = null;
        }
        else if (type == "QS")
        {
            this.activeSearchingQuest = null;
        }
        this.RefreshActiveQuests();
        this.RefreshQuestButtons();
    }

    /// <summary>
    /// Pays the active quest's reward. For a transport quest it also removes one unit of the
    /// delivered good from ownedGoods and one from cargo.
    /// </summary>
    public void CompleteQuestSuccessfully(string type)
    {
        if (type == "QT")
        {
            this.gold += this.activeTransportQuest.GetReward();
            this.ownedGoods[this.activeTransportQuest.GetPackageNumber()]--;
            this.cargo--;
            this.RefreshOwned();
            RefreshCargo();
        }
        else if (type == "QS")
        {
            this.gold += this.activeSearchingQuest.GetReward();
        }
        // Hides the matching "QTCompleted" or "QSCompleted" panel, built from the type string.
        this.tavernPanel.transform.FindChild(type + "Completed").gameObject.SetActive(false);
        // The reward and package number are read before this call, because AbortQuest sets the
        // active quest to null.
        this.AbortQuest(type);
        this.stats.IncrementQuestsDone();
        this.RefreshGold();
    }

    /// <summary>
    /// Marks the searched person as found and rewrites the active quest's target line so it shows
    /// the origin town as the next stop.
    /// </summary>
    public void CompleteMilestoneQS()
    {
        this.activeSearchingQuest.SetFound();
        this.tavernPanel.transform.FindChild("QSMilestone").gameObject.SetActive(false);
        this.tavernPanel.transform.FindChild("ActiveQuest").FindChild("Search").FindChild("Target").GetComponent<Text>().text = string.Format(this.STRING_QUEST_MILESTONE, this.activeSearchingQuest.GetPackage(), this.activeSearchingQuest.GetOriginTown());
    }

    /// <summary>
    /// Opens the discard question on one item slot and closes it on every other slot, so at most
    /// one question shows at a time. A click on a slot whose question is already open does nothing.
    /// </summary>
    public void ShowDiscardItemPanel(int itemNumberInArray)
    {
        if (this.ShowingBanner)
        {
            if (this.UIItemsSlotsBanner[itemNumberInArray].transform.FindChild("DiscardQuestion").gameObject.activeSelf)
            {
                return;
            }
            else
            {
                this.UIItemsSlotsBanner[itemNumberInArray].transform.FindChild("Text").gameObject.SetActive(false);
                this.UIItemsSlotsBanner[itemNumberInArray].transform.FindChild("DiscardQuestion").gameObject.SetActive(true);
                // NoDiscard itself reads ShowingBanner, so it resets slots in the same layout
                // variant this branch uses.
                for (int i = 0; i < this.UIItemsSlotsBanner.Length; i++)
                {
                    if (i != itemNumberInArray)
                    {
                        this.NoDiscard(i);
                    }
                }
            }
        }
        else
        {
            if (this.UIItemsSlots[itemNumberInArray].transform.FindChild("DiscardQuestion").gameObject.activeSelf)
            {
                return;
            }
            else
            {
                this.UIItemsSlots[itemNumberInArray].transform.FindChild("Text").gameObject.SetActive(false);
                this.UIItemsSlots[itemNumberInArray].transform.FindChild("DiscardQuestion").gameObject.SetActive(true);
                for (int i = 0; i < this.UIItemsSlots.Length; i++)
                {
                    if (i != itemNumberInArray)
                    {
                        this.NoDiscard(i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes the item and shifts every later item one slot left so the owned items stay packed at
    /// the front.
    /// </summary>
    public void DiscardItem(int itemNumberInArray)
    {
        this.ownedItems[itemNumberInArray] = null;
        // Example: [A, B, C, D] with index 1 becomes [A, C, D, D] after the shift, and the next
        // step clears the duplicated last slot, giving [A, C, D, null].
        for (int i = itemNumberInArray + 1; i < this.ownedItems.Length; i++)
        {
            this.ownedItems[i - 1] = this.ownedItems[i];
        }
        this.ownedItems[this.ownedItems.Length - 1] = null;
        if (ShowingBanner)
        {
            this.UIItemsSlotsBanner[itemNumberInArray].transform.FindChild("Text").gameObject.SetActive(true);
            this.UIItemsSlotsBanner[itemNumberInArray].transform.FindChild("DiscardQuestion").gameObject.SetActive(false);
        }
        else
        {
                this.UIItemsSlots[itemNumberInArray].transform.FindChild("Text").gameObject.SetActive(true);
                this.UIItemsSlots[itemNumberInArray].transform.FindChild("DiscardQuestion").gameObject.SetActive(false);
        }
        // The slot texts are redrawn from the shifted array, so each slot now shows the item that
        // moved into it.
        this.RefreshOwnedItems();
    }

    public void NoDiscard(int itemNumberInArray)
    {
        if (ShowingBanner)
        {
            this.UIItemsSlotsBanner[itemNumberInArray].transform.FindChild("Text").gameObject.SetActive(true);
            this.UIItemsSlotsBanner[itemNumberInArray].transform.FindChild("DiscardQuestion").gameObject.SetActive(false);
        }
        else
        {
            this.UIItemsSlots[itemNumberInArray].transform.FindChild("Text").gameObject.SetActive(true);
            this.UIItemsSlots[itemNumberInArray].transform.FindChild("DiscardQuestion").gameObject.SetActive(false);
        }
    }

    public void CloseAchievementsScrollView()
    {
        if (this.ShowingBanner)
        {
            this.achievementsScrollViewBanner.SetActive(false);
        }
        else
        {
            this.achievementsScrollView.SetActive(false);
        }
    }

    public void OpenAchievementsScrollView()
    {
        if (this.ShowingBanner)
        {
            this.achievementsScrollViewBanner.SetActive(true);
        }
        else
        {
            this.achievementsScrollView.SetActive(true);
        }
    }

    /// <summary>
    /// Selects the normal items tab. The selected tab button is made non-interactable, and
    /// TurnBannerUIOnOff reads that flag to decide which panel to show after a layout change.
    /// </summary>
    public void Items()
    {
        this.items.interactable = false;
        this.enchantedItems.interactable = true;
        if (ShowingBanner)
        {
            this.itemsPanelBanner.SetActive(true);
        }
        else
            this.itemsPanel.SetActive(true);
        this.enchantedItemsPanel.SetActive(false);
        this.enchantedItemsPanelBanner.SetActive(false);
    }

    /// <summary>
    /// Selects the enchanted items tab, hides both normal item panels, and redraws the purchase
    /// ticks.
    /// </summary>
    public void EnchantedItems()
    {
        this.items.interactable = true;
        this.enchantedItems.interactable = false;
        this.itemsPanel.SetActive(false);
        this.itemsPanelBanner.SetActive(false);
        if (ShowingBanner)
        {
            this.enchantedItemsPanelBanner.SetActive(true);
        }
        else
            this.enchantedItemsPanel.SetActive(true);
        RefreshEnchantedItemsPresentation();
    }

    /// <summary>
    /// Sets each of the five enchanted item slots to a tick or a no-item sprite loaded from
    /// Resources. Only the presence of each PlayerPrefs key is checked, not its value.
    /// </summary>
    public void RefreshEnchantedItemsPresentation()
    {
        Transform tmp = null;
        if (ShowingBanner)
        {
            tmp = this.enchantedItemsPanelBanner.transform.FindChild("ScrollPanel");
        }
        else
        {
            tmp = this.enchantedItemsPanel.transform.FindChild("ScrollPanel");
        }
        if (PlayerPrefs.HasKey("ProductBoughtChanceToFlee100"))
        {
            tmp.FindChild("Item (1)").FindChild("Image").GetComponent<Image>().sprite = (Resources.Load("tick", typeof(Sprite)) as Sprite);
        }
        else
        {
            tmp.FindChild("Item (1)").FindChild("Image").GetComponent<Image>().sprite = (Resources.Load("no-item", typeof(Sprite)) as Sprite);
        }
        if (PlayerPrefs.HasKey("ProductBoughtMercenariesBooster50"))
        {
            tmp.FindChild("Item (2)").FindChild("Image").GetComponent<Image>().sprite = (Resources.Load("tick", typeof(Sprite)) as Sprite);
        }
        else
        {
            tmp.FindChild("Item (2)").FindChild("Image").GetComponent<Image>().sprite = (Resources.Load("no-item", typeof(Sprite)) as Sprite);
        }
        if (PlayerPrefs.HasKey("ProductBoughtChanceToFindNormalItem"))
        {
            tmp.FindChild("Item (3)").FindChild("Image").GetComponent<Image>().sprite = (Resources.Load("tick", typeof(Sprite)) as Sprite);
        }
        else
        {
            tmp.FindChild("Item (3)").FindChild("Image").GetComponent<Image>().sprite = (Resources.Load("no-item", typeof(Sprite)) as Sprite);
        }
        if (PlayerPrefs.HasKey("ProductBoughtDoubleIncome"))
        {
            tmp.FindChild("Item (4)").FindChild("Image").GetComponent<Image>().sprite = (Resources.Load("tick", typeof(Sprite)) as Sprite);
        }
        else
        {
            tmp.FindChild("Item (4)").FindChild("Image").GetComponent<Image>().sprite = (Resources.Load("no-item", typeof(Sprite)) as Sprite);
        }
        if (PlayerPrefs.HasKey("ProductBoughtCaravanSpeedBooster"))
        {
            tmp.FindChild("Item (5)").FindChild("Image").GetComponent<Image>().sprite = (Resources.Load("tick", typeof(Sprite)) as Sprite);
        }
        else
        {
            tmp.FindChild("Item (5)").FindChild("Image").GetComponent<Image>().sprite = (Resources.Load("no-item", typeof(Sprite)) as Sprite);
        }
    }

    public void SwitchThankYouScreen()
    {
        if (this.thankyouScreen.activeSelf)
        {
            this.thankyouScreen.SetActive(false);
        }
        else
        {
            this.thankyouScreen.SetActive(true);
        }
    }

    public void CloseThankYouScreen()
    {
        this.SwitchThankYouScreen();
    }

    /// <summary>
    /// Toggles the gold shop. Opening it refreshes the store prices first, so the Text2 labels read
    /// the updated PurchaseManager strings.
    /// </summary>
    public void SwitchGoldShopPanel()
    {
        // The shop cannot be opened or closed while the travel panel is showing.
        if (travelPanel.activeSelf)
            return;
        if (this.goldShopPanel.activeSelf)
        {
            this.goldShopPanel.SetActive(false);
        }
        else
        {
            PurchaseManager.SetPublicPrices();
            this.goldShopPanel.SetActive(true);
            // Gold amounts scale with unlockedMerchandises. Example: with 4 unlocked goods, the
            // tiers show 12000, 28000, 80000 and 200000, and the ad button shows 400.
            this.goldShopPanel.transform.FindChild("Tier I Button").FindChild("Text").GetComponent<Text>().text = "" + this.unlockedMerchandises * 3000;
            this.goldShopPanel.transform.FindChild("Tier I Button").FindChild("Text2").GetComponent<Text>().text = PurchaseManager.PRICE_GOLD_TIER1;
            this.goldShopPanel.transform.FindChild("Tier II Button").FindChild("Text").GetComponent<Text>().text = "" + this.unlockedMerchandises * 7000;
            this.goldShopPanel.transform.FindChild("Tier II Button").FindChild("Text2").GetComponent<Text>().text = PurchaseManager.PRICE_GOLD_TIER2;
            this.goldShopPanel.transform.FindChild("Tier III Button").FindChild("Text").GetComponent<Text>().text = "" + this.unlockedMerchandises * 20000;
            this.goldShopPanel.transform.FindChild("Tier III Button").FindChild("Text2").GetComponent<Text>().text = PurchaseManager.PRICE_GOLD_TIER3;
            this.goldShopPanel.transform.FindChild("Tier IV Button").FindChild("Text").GetComponent<Text>().text = "" + this.unlockedMerchandises * 50000;
            this.goldShopPanel.transform.FindChild("Tier IV Button").FindChild("Text2").GetComponent<Text>().text = PurchaseManager.PRICE_GOLD_TIER4;
            this.goldShopPanel.transform.FindChild("Show Ad Button").FindChild("Text").GetComponent<Text>().text = "" + this.unlockedMerchandises * 100;
        }
    }

    /// <summary>
    /// Swaps the marketplace, tabs and item panels between the banner and no-banner layouts, then
    /// redraws everything that depends on the active layout.
    /// </summary>
    public void TurnBannerUIOnOff()
    {
        //we have to turn on/off the merchandise tabs without banner
        if (ShowingBanner)
        {
            this.marketplacePanel.transform.FindChild("ScrollViewBanner").gameObject.SetActive(true);
            this.marketplacePanel.transform.FindChild("ScrollViewNoBanner").gameObject.SetActive(false);
            // Each of the 10 slots is unavailable past the ware count for the current scene's
            // build index. Otherwise it is unlocked once fictional profit reaches
            // INCOME_MILESTONES[i], and locked below that. Example: with 6 wares and only the
            // first four milestones reached, slots 0-3 are unlocked, 4-5 locked and 6-9
            // unavailable.
            for (int i = 0; i < 10; i++)
            {
                if (i < AVAILABLE_WARES_FOREACH[SceneManager.GetActiveScene().buildIndex])
                {
                    if (stats.GetFictionalProfit() >= INCOME_MILESTONES[i])
                    {
                        SetMerchandiseUnlocked(merchandisesBanner[i]);
                    }
                    else
                    {
                        SetMerchandiseLocked(merchandisesBanner[i], i);
                    }
                }
                else
                {
                    SetMerchandiseUnavailable(merchandisesBanner[i]);
                }
            }
            this.tabsBanner.gameObject.SetActive(true);
            this.tabsNoBanner.gameObject.SetActive(false);
            // The disabled tab button marks the selected tab, so only that tab's panel is moved
            // into the new layout.
            if (!this.items.interactable)
            {
                this.itemsPanelBanner.SetActive(true);
                this.itemsPanel.SetActive(false);
            }
            else if (!this.enchantedItems.interactable)
            {
                this.enchantedItemsPanelBanner.SetActive(true);
                this.enchantedItemsPanel.SetActive(false);
            }
        }
        else
        {
            this.marketplacePanel.transform.FindChild("ScrollViewNoBanner").gameObject.SetActive(true);
            this.marketplacePanel.transform.FindChild("ScrollViewBanner").gameObject.SetActive(false);
            for (int i = 0; i < 10; i++)
            {
                if (i < AVAILABLE_WARES_FOREACH[SceneManager.GetActiveScene().buildIndex])
                {
                    if (stats.GetFictionalProfit() >= INCOME_MILESTONES[i])
                    {
                        SetMerchandiseUnlocked(merchandises[i]);
                    }
                    else
                    {
                        SetMerchandiseLocked(merchandises[i], i);
                    }
                }
                else
                {
                    SetMerchandiseUnavailable(merchandises[i]);
                }
            }
            this.tabsBanner.gameObject.SetActive(false);
            this.tabsNoBanner.gameObject.SetActive(true);
            if (!this.items.interactable)
            {
                this.itemsPanel.SetActive(true);
                this.itemsPanelBanner.SetActive(false);
            }
            else if (!this.enchantedItems.interactable)
            {
                this.enchantedItemsPanel.SetActive(true);
                this.enchantedItemsPanelBanner.SetActive(false);
            }
        }
        // These refreshes run after the visible variant changes, because the Refresh methods also
        // branch on ShowingBanner.
        this.RefreshMarketplacePrices();
        this.RefreshOwned();
        this.RefreshOwnedItems();
        this.RefreshEnchantedItemsPresentation();
        this.stats.RefreshProfitAchievement();
        this.stats.RefreshQuestsAchievement();
        this.stats.RefreshTravelsAchievement();
        this.stats.RefreshFightsWonAchievement();
        this.stats.RefreshFightsLostAchievement();
    }

    /// <summary>
    /// Plays the Unity Ads "rewardedVideo" placement if it is ready, and its outcome arrives in
    /// HandleShowResult. Otherwise it only shows a not-ready notice.
    /// </summary>
    public void ShowRewardedAd()
    {
        if (Advertisement.IsReady("rewardedVideo"))
        {
            ShowOptions options = new ShowOptions { resultCallback = this.HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            this.CallShowNotification(this.STRING_AD_NOTREADY, 2.0f);
        }
    }

    /// <summary>
    /// Pauses game time, restarts the ad timer, and shows the ad offer. The offered amount is 200
    /// gold per unlocked good. The questAd flag stays set until the offer is rejected or an ad
    /// finishes.
    /// </summary>
    void ShowRewardedAdQuest()
    {
        Time.timeScale = 0;
        timeSinceLastAd = 0;
        questAd = true;
        adQuestPanel.SetActive(true);
        adQuestPanel.transform.FindChild("Text").GetComponent<Text>().text = string.Format(STRING_ADQUEST_QUESTION, 200 * unlockedMerchandises);
    }

    /// <summary>
    /// Declines the offer: game time runs again and questAd is cleared.
    /// </summary>
    public void RejectRewardedAdQuest()
    {
        Time.timeScale = 1;
        questAd = false;
        adQuestPanel.SetActive(false);
    }

    /// <summary>
    /// Only a fully watched ad pays out. Skipped or failed results are logged, and questAd and the
    /// ad timer stay unchanged.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // The amount comes from the GoldTiers.Ad tier of AddGold; questAd and
                // timeSinceLastAd are reset after it.
                AddGold(GoldTiers.Ad);
                questAd = false;
                timeSinceLastAd = 0;
                CallShowNotification(STRING_AD_THANKS, 2.0f);
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
            default:
                Debug.LogError("Unexpected behaviour, none of ShowResult passed");
                break;
        }
    }

    public void PlayButtonSound()
    {
        SfxManager.Instance.PlayGUITouch();
    }

    public void ShowLeaderboards()
    {
        LeaderboardsManager.instance.ShowLeaderBoardUI();
    }

    public void RestorePurchases()
    {
        PurchaseManager.Instance.RestorePurchases();
    }

    /// <summary>
    /// Records "GameRated" in PlayerPrefs before opening the store page, then resumes time and
    /// hides the prompt.
    /// </summary>
    public void Rate()
    {
        Time.timeScale = 1;
        PlayerPrefs.SetString("GameRated", "true");
        Application.OpenURL(appstoreLink);
        ratePanel.SetActive(false);
    }

    public void RateRefuse()
    {
        Time.timeScale = 1;
        ratePanel.SetActive(false);
    }

    /// <summary>
    /// Shows the rating prompt, with time paused, only once overall profit reaches 5000; below
    /// that, it does nothing.
    /// </summary>
    public void ShowRatePanel()
    {
        if (stats.GetOverallProfit() >= 5000)
        {
            Time.timeScale = 0;
            ratePanel.SetActive(true);
            ratePanel.transform.FindChild("Text").GetComponent<Text>().text = string.Format(STRING_RATE_TEXT, stats.GetOverallProfit());
        }
    }
}
