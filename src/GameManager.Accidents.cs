/*
 * Runs the random events of a voyage and the player's answers to them. OnSliderValueChanged
 * compares the travel slider with the accident and day-change points. It opens one of five panels
 * named Accident01 to Accident05, pauses Time.timeScale, advances the date at each day point, and
 * for bandit and troop events sizes the shared enemies array and shows a threat percentage; the
 * thief event is settled at once by InfoA4. The public button handlers then resolve each panel by
 * switching its First, Second and Third child pages and changing gold, cargo, ownedGoods,
 * mercenaries or PlayerPrefs, followed by the matching Refresh calls. A fight is computed at once
 * into tmp_winState by FightA3 and replayed round by round by the FightSteps coroutine, which
 * hands the result to FightResultA3 or FightResultA5, while SkipFightA3 cuts the replay short with
 * the stored result. The Close handlers restore the time scale and hide their panel, resetting its
 * pages where it has them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class GameManager : MonoBehaviour
{
    //
    // === ACCIDENTS ===========================================================
    //
    public void OnSliderValueChanged()
    {
        // The slider is looked up on every call; the first Slider found under travelPanel is the
        // one compared with the accident and day-change points.
        Slider slider = travelPanel.GetComponentInChildren<Slider>();
        // Each accident slot fires at most once: a zero entry in accidents means the slot is
        // empty, and accidentFlags marks a slot as used the first time the slider value is at or
        // below its point. Several slots can fire in one call if the value has passed more than
        // one point.
        for (int i = 0; i < ACCIDENTS_NUMBER; i++)
        {
            if (accidents[i] != 0 && slider.value <= accidents[i] && !accidentFlags[i])
            {
                accidentFlags[i] = true;

                // With a transport quest whose target town equals actualTownToUser, the else
                // branch below always opens the bandit panel Accident03; in every other case one
                // of the panels is picked at random.
                if (activeTransportQuest != null)
                {
                    if (activeTransportQuest.GetTargetTown() != actualTownToUser || activeTransportQuest == null)
                    {
                        // Random.Range with int bounds excludes the upper bound, so 1..5 maps to
                        // Accident01 to Accident05. When safeRoute equals actualTown, the loop
                        // below rerolls any 3, so bandits cannot appear and each of the other four
                        // panels is equally likely.
                        if (safeRoute != actualTown)
                        {
                            travelPanel.transform.Find("Accident0" + UnityEngine.Random.Range(1, 6)).gameObject.SetActive(true);
                        }
                        else
                        {
                            int number;
                            do
                            {
                                number = UnityEngine.Random.Range(1, 6);
                            } while (number == 3);
                            travelPanel.transform.Find("Accident0" + number).gameObject.SetActive(true);
                        }
                        // Pausing the game clock stops travel while the panel is shown; the Close
                        // handlers set the scale back to 1.
                        Time.timeScale = 0f;

                        // The panel just activated is found by checking activeSelf in turn, so
                        // only the bandit, thief and troop panels need setup here; panels 1 and 2
                        // wait for the player's button.
                        if (travelPanel.transform.Find("Accident03").gameObject.activeSelf)
                        {
                            //A3-Bandits
                            enemies = new Mercenary[UnityEngine.Random.Range(1, 5)];
                            float threat = 0;
                            float ownThreat = 0;
                            float baseThreat = 0;
                            // enemies is sized to 1..4 here but its entries stay null until
                            // FightA3 fills them. baseThreat grows by 3 per enemy (4, 7, 10, 13),
                            // and the shown percentage is the party's summed attack over that
                            // base, capped at 100 and truncated. For example, 2 enemies and a
                            // total attack of 5 give 5 / 7 = 0.714, shown as 71; a total of 9 caps
                            // at 100.
                            switch (enemies.Length)
                            {
                                case 1:
                                    baseThreat = 4;
                                    break;
                                case 2:
                                    baseThreat = 7;
                                    break;
                                case 3:
                                    baseThreat = 10;
                                    break;
                                case 4:
                                    baseThreat = 13;
                                    break;
                            }
                            // Empty mercenary slots are skipped; with no mercenaries ownThreat
                            // stays 0 and the shown chance is 0.
                            for (int i2 = 0; i2 < ownedMercenaries.Length; i2++)
                            {
                                if (ownedMercenaries[i2] != null)
                                {
                                    ownThreat += ownedMercenaries[i2].GetAttack();
                                }
                            }
                            threat = ownThreat / baseThreat;
                            if (threat > 1)
                            {
                                threat = 1;
                            }
                            threat *= 100;
                            // Casting to int drops the fraction before formatting, so the text
                            // shows a whole number.
                            threat = (int)threat;
                            Text text = travelPanel.transform.Find("Accident03").Find("First").Find("Q").GetComponent<Text>();
                            // The format receives the enemy count and the percentage as arguments
                            // 0 and 1.
                            text.text = string.Format(STRING_TRAVEL_SAVAGES, enemies.Length, threat);

                            Time.timeScale = 1f;

                        } else if(travelPanel.transform.Find("Accident04").gameObject.activeSelf) {
                            //A4-Thief
                            InfoA4();

                        } else if (travelPanel.transform.Find("Accident05").gameObject.activeSelf) {
                            //A5-Orders troop call on player
                            enemies = new Mercenary[UnityEngine.Random.Range(1, 5)];
                            float threat = 0;
                            float ownThreat = 0;
                            float baseThreat = 0;
                            // Same threat estimate as the bandit case, written to the Accident05
                            // question text with STRING_TRAVEL_ORDERTROOPS.
                            switch (enemies.Length)
                            {
                                case 1:
                                    baseThreat = 4;
                                    break;
                                case 2:
                                    baseThreat = 7;
                                    break;
                                case 3:
                                    baseThreat = 10;
                                    break;
                                case 4:
                                    baseThreat = 13;
                                    break;
                            }
                            for (int i2 = 0; i2 < ownedMercenaries.Length; i2++)
                            {
                                if (ownedMercenaries[i2] != null)
                                {
                                    ownThreat += ownedMercenaries[i2].GetAttack();
                                }
                            }
                            threat = ownThreat / baseThreat;
                            if (threat > 1)
                            {
                                threat = 1;
                            }
                            threat *= 100;
                            threat = (int)threat;
                            Text text = travelPanel.transform.Find("Accident05").Find("First").Find("Q").GetComponent<Text>();
                            text.text = string.Format(STRING_TRAVEL_ORDERTROOPS, enemies.Length, threat);

                            Time.timeScale = 1f;
                        }
                    }
                    else
                    {
                        //A3-Bandits
                        travelPanel.transform.Find("Accident03").gameObject.SetActive(true);
                        // Here the bandit panel is forced regardless of safeRoute, and its setup
                        // matches the random bandit case above.
                        Time.timeScale = 0f;
                        enemies = new Mercenary[UnityEngine.Random.Range(1, 5)];
                        float threat = 0;
                        float ownThreat = 0;
                        float baseThreat = 0;
                        switch (enemies.Length)
                        {
                            case 1:
                                baseThreat = 4;
                                break;
                            case 2:
                                baseThreat = 7;
                                break;
                            case 3:
                                baseThreat = 10;
                                break;
                            case 4:
                                baseThreat = 13;
                                break;
                        }
                        for (int i2 = 0; i2 < ownedMercenaries.Length; i2++)
                        {
                            if (ownedMercenaries[i2] != null)
                            {
                                ownThreat += ownedMercenaries[i2].GetAttack();
                            }
                        }
                        threat = ownThreat / baseThreat;
                        if (threat > 1)
                        {
                            threat = 1;
                        }
                        threat *= 100;
                        threat = (int)threat;
                        Text text = travelPanel.transform.Find("Accident03").Find("First").Find("Q").GetComponent<Text>();
                        text.text = string.Format(STRING_TRAVEL_SAVAGES, enemies.Length, threat);

                        Time.timeScale = 1f;
                    }
                }
                else
                {
                    // Without an active quest the choice is the same as in the quest branch: any
                    // of five panels, or four when safeRoute equals actualTown.
                    if (safeRoute != actualTown)
                    {
                        travelPanel.transform.Find("Accident0" + UnityEngine.Random.Range(1, 6)).gameObject.SetActive(true);
                    }
                    else
                    {
                        int number;
                        do
                        {
                            number = UnityEngine.Random.Range(1, 6);
                        } while (number == 3);
                        travelPanel.transform.Find("Accident0" + number).gameObject.SetActive(true);
                    }
                    Time.timeScale = 0f;

                    // Setup after the choice mirrors the quest branch: bandits and troop calls
                    // size enemies and show the threat estimate, and the thief outcome is rolled
                    // at once by InfoA4.
                    if (travelPanel.transform.Find("Accident03").gameObject.activeSelf)
                    {
                        enemies = new Mercenary[UnityEngine.Random.Range(1, 5)];
                        float threat = 0;
                        float ownThreat = 0;
                        float baseThreat = 0;
                        switch (enemies.Length)
                        {
                            case 1:
                                baseThreat = 4;
                                break;
                            case 2:
                                baseThreat = 7;
                                break;
                            case 3:
                                baseThreat = 10;
                                break;
                            case 4:
                                baseThreat = 13;
                                break;
                        }
                        for (int i2 = 0; i2 < ownedMercenaries.Length; i2++)
                        {
                            if (ownedMercenaries[i2] != null)
                            {
                                ownThreat += ownedMercenaries[i2].GetAttack();
                            }
                        }
                        threat = ownThreat / baseThreat;
                        if (threat > 1)
                        {
                            threat = 1;
                        }
                        threat *= 100;
                        threat = (int)threat;
                        Text text = travelPanel.transform.Find("Accident03").Find("First").Find("Q").GetComponent<Text>();
                        text.text = string.Format(STRING_TRAVEL_SAVAGES, enemies.Length, threat);

                        Time.timeScale = 1f;
                    }
                    else if (travelPanel.transform.Find("Accident04").gameObject.activeSelf)
                    {
                        //A4-Infos
                        InfoA4();
                    }
                    else if (travelPanel.transform.Find("Accident05").gameObject.activeSelf)
                    {
                        // Troop-call setup identical to the bandit one, but written to the
                        // Accident05 text.
                        enemies = new Mercenary[UnityEngine.Random.Range(1, 5)];
                        float threat = 0;
                        float ownThreat = 0;
                        float baseThreat = 0;
                        switch (enemies.Length)
                        {
                            case 1:
                                baseThreat = 4;
                                break;
                            case 2:
                                baseThreat = 7;
                                break;
                            case 3:
                                baseThreat = 10;
                                break;
                            case 4:
                                baseThreat = 13;
                                break;
                        }
                        for (int i2 = 0; i2 < ownedMercenaries.Length; i2++)
                        {
                            if (ownedMercenaries[i2] != null)
                            {
                                ownThreat += ownedMercenaries[i2].GetAttack();
                            }
                        }
                        threat = ownThreat / baseThreat;
                        if (threat > 1)
                        {
                            threat = 1;
                        }
                        threat *= 100;
                        threat = (int)threat;
                        Text text = travelPanel.transform.Find("Accident05").Find("First").Find("Q").GetComponent<Text>();
                        text.text = string.Format(STRING_TRAVEL_ORDERTROOPS, enemies.Length, threat);

                        Time.timeScale = 1f;
                    }
                }
            }
        }
        // Day changes are independent of accidents: each day point passed for the first time adds
        // one day to date and refreshes its display, so crossing two points in one call adds two
        // days.
        for (int i = 0; i < dayChangeFlags.Length; i++)
        {
            if (slider.value <= dayChangePoints[i] && !dayChangeFlags[i])
            {
                dayChangeFlags[i] = true;
                this.date = this.date.AddDays(1);
                this.RefreshDate();
            }
        }
    }

    /// <summary>
    /// Resolves the Accident01 offer with one of the four type codes listed below and shows the
    /// outcome on the Second page.
    /// </summary>
    public void YesA1()
    {
        Transform accident = travelPanel.transform.Find("Accident01");
        int type = 0;
        // random is 1..100 and only decides whether an item is found.
        int random = UnityEngine.Random.Range(1, 101);

        //0 - nothing
        //1 - goods
        //2 - map
        //3 - item

        if (SceneManager.GetActiveScene().buildIndex < 5)
        {
            // When overall profit reaches this scene's milestone and the next island is not yet
            // unlocked, random is forced to 101, which fails both item thresholds, so the roll
            // below can then yield the map. The milestone array is read at buildIndex - 1, so
            // scene 1 uses entry 0.
            if (this.stats.GetOverallProfit() >= NEW_ISLAND_INCOME_MILESTONES[SceneManager.GetActiveScene().buildIndex - 1])
            {
                if(!PlayerPrefs.HasKey("UnlockedIsland" + (SceneManager.GetActiveScene().buildIndex + 1)))
                {
                    random = 101;
                }
            }
        }

        // The stored key raises the item chance from 15 percent to 75 percent.
        if (PlayerPrefs.HasKey("ProductBoughtChanceToFindNormalItem"))
        {
            if (random <= 75)
            {
                type = 3;
            }
            else
            {
                // This condition is the negation of the map rule above; short-circuit evaluation
                // keeps the milestone array from being read when buildIndex is 5 or more. Range(0,
                // 2) gives nothing or goods, Range(0, 3) also allows the map.
                if (SceneManager.GetActiveScene().buildIndex >= 5 || this.stats.GetOverallProfit() < NEW_ISLAND_INCOME_MILESTONES[SceneManager.GetActiveScene().buildIndex - 1] || PlayerPrefs.HasKey("UnlockedIsland" + (SceneManager.GetActiveScene().buildIndex + 1)))
                {
                    type = UnityEngine.Random.Range(0, 2);
                }
                else
                {
                    type = UnityEngine.Random.Range(0, 3);
                }
            }
        }
        else
        {
            if (random <= 15)
            {
                type = 3;
            }
            else
            {
                // Same split as the branch above, used with the lower 15 percent item chance.
                if (SceneManager.GetActiveScene().buildIndex >= 5 || this.stats.GetOverallProfit() < NEW_ISLAND_INCOME_MILESTONES[SceneManager.GetActiveScene().buildIndex - 1] || PlayerPrefs.HasKey("UnlockedIsland" + (SceneManager.GetActiveScene().buildIndex + 1)))
                {
                    type = UnityEngine.Random.Range(0, 2);
                }
                else
                {
                    type = UnityEngine.Random.Range(0, 3);
                }
            }
        }

        Debug.Log("Accident 01 - random: " + random);
        Debug.Log("Accident 01 - type: " + type);

        if (type == 3)
        {
            // The item is picked and built before the space check, but only stored when some
            // ownedItems slot is null; it goes into the first free slot.
            bool hasSpace = false;
            for (int i = 0; i < ownedItems.Length; i++)
            {
                if (ownedItems[i] == null)
                {
                    hasSpace = true;
                    break;
                }
            }

            // One index draws both the name and the image file from the parallel arrays itemNames
            // and itemsImageFileNames.
            int index = UnityEngine.Random.Range(0, itemNames.Length);
            Item item = new Item(itemNames[index], whatToModifyLocalized, itemsImageFileNames[index]);

            if (hasSpace)
            {
                for (int i = 0; i < ownedItems.Length; i++)
                {
                    if (ownedItems[i] == null)
                    {
                        ownedItems[i] = item;
                        break;
                    }
                }
                // Switching First off and Second on replaces the question with the result text;
                // CloseA1 switches them back.
                accident.Find("First").gameObject.SetActive(false);
                accident.Find("Second").gameObject.SetActive(true);
                accident.Find("Second").GetComponentInChildren<Text>().text = string.Format(STRING_TRAVEL_ITEM_FOUND, item.GetName(), item.GetToModifyLocalized(), item.GetModifier());
                this.RefreshOwnedItems();
            }
            else
            {
                accident.Find("First").gameObject.SetActive(false);
                accident.Find("Second").gameObject.SetActive(true);
                accident.Find("Second").GetComponentInChildren<Text>().text = STRING_TRAVEL_ITEM_FOUND_FULL;
            }

        }
        else if (type == 2)
        {
            accident.Find("First").gameObject.SetActive(false);
            accident.Find("Second").gameObject.SetActive(true);
            accident.Find("Second").GetComponentInChildren<Text>().text = STRING_TRAVEL_MAP_FOUND;
            // The unlock is written under the next scene index, the same PlayerPrefs key the
            // milestone check reads, so the map for that island is not offered again.
            PlayerPrefs.SetString("UnlockedIsland" + (SceneManager.GetActiveScene().buildIndex + 1), "true");
        }
        else if (type == 1)
        {
            // The amount is 1 to 10. If it exceeds free cargo, it is clipped to the
            // space left. For example, cargo 18, limit 20 and amount 5 give 2. A full hold gives 0
            // and shows the cargo-full text.
            int randomAmount = UnityEngine.Random.Range(1, 11);
            // randomType is 0..unlockedMerchandises-1 and indexes both ownedGoods and
            // goodsRespectivelyToUser.
            int randomType = UnityEngine.Random.Range(0, this.unlockedMerchandises);

            if (this.cargo + randomAmount > this.cargoLimit)
            {
                randomAmount = randomAmount - (randomAmount + this.cargo - this.cargoLimit);
            }

            accident.Find("First").gameObject.SetActive(false);
            accident.Find("Second").gameObject.SetActive(true);
            if (randomAmount > 0)
            {
                accident.Find("Second").GetComponentInChildren<Text>().text = string.Format(STRING_TRAVEL_GOODS_FOUND, randomAmount, this.goodsRespectivelyToUser[randomType]);
                // ownedGoods and cargo are raised by the same amount.
                this.ownedGoods[randomType] += randomAmount;
                this.cargo += randomAmount;
                this.RefreshCargo();
                this.RefreshOwned();
            }
            else
            {
                accident.Find("Second").GetComponentInChildren<Text>().text = STRING_TRAVEL_GOODS_CARGOFULL;
            }
        }
        else if (type == 0)
        {
            // Nothing happens
            accident.Find("First").gameObject.SetActive(false);
            // The empty result reuses the STRING_TRAVEL_GOODS_EMPTY text.
            accident.Find("Second").gameObject.SetActive(true);
            accident.Find("Second").GetComponentInChildren<Text>().text = STRING_TRAVEL_GOODS_EMPTY;
        }
    }

    /// <summary>
    /// Only swaps to the result page; no state changes and time stays paused until CloseA1.
    /// </summary>
    public void NoA1()
    {
        //Player skips finding anything
        Transform accident = travelPanel.transform.Find("Accident01");
        accident.Find("First").gameObject.SetActive(false);
        accident.Find("Second").gameObject.SetActive(true);
        accident.Find("Second").GetComponentInChildren<Text>().text = STRING_TRAVEL_IGNORECRATES;
    }

    /// <summary>
    /// Hides Accident01 and puts its pages back to First, so the next activation opens on the
    /// question.
    /// </summary>
    public void CloseA1()
    {
        // Proceed
        Time.timeScale = 1f;

        Transform accident = travelPanel.transform.Find("Accident01");
        accident.gameObject.SetActive(false);
        accident.Find("First").gameObject.SetActive(true);
        accident.Find("Second").gameObject.SetActive(false);
    }

    /// <summary>
    /// Costs 50 gold, clamped so gold never goes below 0: 30 gold becomes 0, 80 becomes 30.
    /// </summary>
    public void HelpA2()
    {
        // Player helps the distressed ship

        Transform accident = travelPanel.transform.Find("Accident02");
        accident.Find("First").gameObject.SetActive(false);
        accident.Find("Second").gameObject.SetActive(true);

        // The player gives the other ship 50 gold
        if (this.gold > 50)
        {
            this.gold -= 50;
        }
        else
        {
            this.gold = 0;
        }
        this.RefreshGold();

        // Random chance of them thanking the player and offering a mercenary to join the party or not
        if (UnityEngine.Random.Range(0, 2) != 0)
        {
            // Player is offered a mercenary to join the party (if there is space)
            int number = 0;
            // Half the time the ship offers a mercenary. number counts filled slots; a join needs
            // a null among slots 0 to 3 and fewer filled slots than crewLimit.
            for (int i = 0; i < ownedMercenaries.Length; i++)
            {
                if (ownedMercenaries[i] != null)
                {
                    number++;
                }
            }
            // Only the first four slots are checked for a gap here, while number counts across the
            // whole array.
            if (ownedMercenaries[0] == null || ownedMercenaries[1] == null || ownedMercenaries[2] == null || ownedMercenaries[3] == null)
            {
                if (this.crewLimit - number > 0)
                {
                    // The newcomer gets three values of 1..4 and a random name; HireStranger adds
                    // it and RefreshMercenaries updates the display.
                    Mercenary hiredStranger = new Mercenary(UnityEngine.Random.Range(1, 5), UnityEngine.Random.Range(1, 5), UnityEngine.Random.Range(1, 5), names[UnityEngine.Random.Range(0, names.Length)], false);
                    HireStranger(hiredStranger);

                    this.RefreshMercenaries();
                    accident.Find("Second").GetComponentInChildren<Text>().text = STRING_TRAVEL_STRANGER_HELP_JOIN;
                    // helpedStranger ends false only when the stranger joins; every other outcome
                    // of helping sets it true.
                    this.helpedStranger = false;

                }
                else
                {
                    accident.Find("Second").GetComponentInChildren<Text>().text = STRING_TRAVEL_STRANGER_HELP_NOSPACE;
                    this.helpedStranger = true;
                }
            }
            else
            {
                accident.Find("Second").GetComponentInChildren<Text>().text = STRING_TRAVEL_STRANGER_HELP_NOSPACE;
                this.helpedStranger = true;
            }
        }
        else
        {
            // Player is only thanked
            accident.Find("Second").GetComponentInChildren<Text>().text = STRING_TRAVEL_STRANGER_HELP_THANKED;
            this.helpedStranger = true;
        }
    }

    public void RobA2()
    {
        // Player robs the distressed ship

        Transform accident = travelPanel.transform.Find("Accident02");
        accident.Find("First").gameObject.SetActive(false);
        accident.Find("Second").gameObject.SetActive(true);
        // Loot is 0..100 multiplied by the unlocked merchandise count, e.g. a roll of 40 with 3
        // merchandises gives 120 gold; it is added before the text is chosen.
        int random = UnityEngine.Random.Range(0, 101) * this.unlockedMerchandises;
        this.gold += random;
        this.RefreshGold();
        // A zero total gives the no-gold text; otherwise a coin flip decides whether
        // robbedStranger is set.
        if (random != 0)
        {
            if (UnityEngine.Random.Range(0, 2) != 0)
            {
                // Robbed successfully, but the stranger remembers it
                accident.Find("Second").GetComponentInChildren<Text>().text = string.Format(STRING_TRAVEL_STRANGER_ROB_REVENGE, random);
                this.robbedStranger = true;
            }
            else
            {
                // Robbed successfully without repercussions
                accident.Find("Second").GetComponentInChildren<Text>().text = string.Format(STRING_TRAVEL_STRANGER_ROB_ROB, random);
            }
        }
        else
        {
            accident.Find("Second").GetComponentInChildren<Text>().text = STRING_TRAVEL_STRANGER_ROB_NOGOLD;
        }
    }

    /// <summary>
    /// No state changes; only the result text is shown.
    /// </summary>
    public void LeaveA2()
    {
        // Player ignores the whole incident and sails off

        Transform accident = travelPanel.transform.Find("Accident02");
        accident.Find("First").gameObject.SetActive(false);
        accident.Find("Second").gameObject.SetActive(true);
        accident.Find("Second").GetComponentInChildren<Text>().text = STRING_TRAVEL_STRANGER_LEAVE;
    }

    /// <summary>
    /// Same reset as CloseA1, applied to Accident02.
    /// </summary>
    public void CloseA2()
    {
        // Proceed
        Time.timeScale = 1f;

        Transform accident = travelPanel.transform.Find("Accident02");
        accident.gameObject.SetActive(false);
        accident.Find("First").gameObject.SetActive(true);
        accident.Find("Second").gameObject.SetActive(false);
    }

    //Bandits/Pirates/Raiders
    public void FleeA3()
    {
        // chanceToFlee acts as a percentage: a roll of 1..100 at or below it succeeds, so 30 gives
        // a 30 percent chance and 0 never succeeds.
        int random = UnityEngine.Random.Range(1, 101);
        Transform accident = travelPanel.transform.Find("Accident03");
        if (random <= this.chanceToFlee)
        {
            // Success
            accident.Find("First").gameObject.SetActive(false);
            accident.Find("Second").gameObject.SetActive(true);
            accident.Find("Second").GetComponentInChildren<Text>().text = STRING_TRAVEL_FLEE_TRUE;
        }
        else
        {
            // Fail
            accident.Find("First").gameObject.SetActive(false);
            accident.Find("Second").gameObject.SetActive(true);
            accident.Find("Second").GetComponentInChildren<Text>().text = STRING_TRAVEL_FLEE_FALSE;
            // On failure the Button under Second is hidden and MustFight shown, leaving fighting
            // as the way on; FightA3 restores both.
            accident.Find("Second").Find("Button").gameObject.SetActive(false);
            accident.Find("Second").Find("MustFight").gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Settles the battle at once into tmp_winState, then replays the same arithmetic round by
    /// round through FightSteps for display.
    /// </summary>
    public void FightA3()
    {
        SfxManager.Instance.PlayBattleLoop();

        for (int i = 0; i < enemies.Length; i++)
        {
            // enemies was sized when the accident opened; each entry now gets a new Mercenary
            // built from one 1..4 and two 0..4 random values and a random name.
            enemies[i] = new Mercenary(UnityEngine.Random.Range(1, 5), UnityEngine.Random.Range(0, 5), UnityEngine.Random.Range(0, 5), names[UnityEngine.Random.Range(0, names.Length)], false);
        }
        float enemyThreat = 0;
        float enemyDefense = 0;
        float threat = 0;
        float defense = 0;
        for (int i = 0; i < enemies.Length; i++)
        {
            enemyThreat += enemies[i].GetAttack();
            enemyDefense += enemies[i].GetDefense();
        }
        // The party side uses the stored partyAttack and partyDefense, not the per-mercenary
        // attack sum used for the threat estimate.
        threat = this.partyAttack;
        defense = this.partyDefense;

        // Both defenses are halved, and each round a side loses the attacker's value minus the
        // halved defense, floored at 0. Example: partyAttack 6 against enemy defense 4 (halved to
        // 2) hits for 4, so the enemy falls after 25 rounds; enemy attack 5 against party defense
        // 4 (halved to 2) hits for 3, so the party would need 34 rounds, giving a win.
        enemyDefense /= 2;
        defense /= 2;
        float ownHealth = 100;
        float enemyHealth = 100;
        while (ownHealth > 0 && enemyHealth > 0)
        {
            // No side can deal damage: stop to avoid an endless loop
            if (threat - enemyDefense <= 0 && enemyThreat - defense <= 0)
            {
                break;
            }
            enemyHealth -= (threat - enemyDefense) > 0 ? (threat - enemyDefense) : 0;
            ownHealth -= (enemyThreat - defense) > 0 ? (enemyThreat - defense) : 0;
        }

        // Both sides are hit in the same round, so if both reach 0 together it counts as a win; a
        // loop stopped because neither side can deal damage leaves enemyHealth at 100 and counts
        // as a loss.
        if (enemyHealth <= 0)
        {
            this.tmp_winState = true;
        }
        else
        {
            this.tmp_winState = false;
        }

        // Health is reset so FightSteps replays the fight from full health with the same attack
        // and defense values.
        ownHealth = 100;
        enemyHealth = 100;


        Transform accident = travelPanel.transform.Find("Accident03");
        accident.Find("First").gameObject.SetActive(false);
        accident.Find("Third").gameObject.SetActive(true);
        accident.Find("Second").gameObject.SetActive(false);
        // If the fight followed a failed flee, the Button and MustFight under Second are put back
        // to their default state before Second is shown again for the result.
        if (accident.Find("Second").Find("MustFight").gameObject.activeSelf)
        {
            accident.Find("Second").Find("Button").gameObject.SetActive(true);
            accident.Find("Second").Find("MustFight").gameObject.SetActive(false);
        }
        // Accident number 3 makes FightSteps read the Accident03 Third page and report through
        // FightResultA3.
        this.StartCoroutine(FightSteps(threat, defense, ownHealth, enemyThreat, enemyDefense, enemyHealth, 3));
    }

    /// <summary>
    /// Applies the outcome already stored by FightA3 instead of waiting for the replay; since
    /// FightSteps uses the same arithmetic, the skipped and watched results agree.
    /// </summary>
    public void SkipFightA3()
    {
        // This stops every coroutine on this GameManager, not just the fight animation; a
        // notification cut short is ended too.
        this.StopAllCoroutines();
        this.showAchNotification = false;
        this.FightResultA3(tmp_winState);
    }

    /// <summary>
    /// Runs one round per call: it applies both hits, updates sliders and texts, waits half a
    /// second and starts a new coroutine for the next round with the updated health. When a side is
    /// down or neither can hurt the other, it hands the result to the accident's result method.
    /// </summary>
    private IEnumerator FightSteps(float ownAttack, float ownDefense, float ownHealth, float enemyAttack, float enemyDefense, float enemyHealth, int accidentNumber)
    {
        if (ownHealth > 0 && enemyHealth > 0 && (ownAttack - enemyDefense > 0 || enemyAttack - ownDefense > 0))
        {
            Transform third = travelPanel.transform.Find("Accident0" + accidentNumber).Find("Third");
            Transform ownHit = third.Find("Own").Find("Image");
            Transform enemyHit = third.Find("Enemy").Find("Image");
            Slider ownSlider = third.Find("OwnSlider").GetComponent<Slider>();
            Slider enemySlider = third.Find("EnemySlider").GetComponent<Slider>();

            float hitToEnemy = ownAttack - enemyDefense > 0 ? ownAttack - enemyDefense : 0;
            float hitToOwn = enemyAttack - ownDefense > 0 ? enemyAttack - ownDefense : 0;

            ownHit.GetComponentInChildren<Text>().text = "-" + hitToOwn;
            enemyHit.GetComponentInChildren<Text>().text = "-" + hitToEnemy;

            // Hit labels are placed at random world positions, the party's left of x = 0 and the
            // enemy's right of it.
            ownHit.position = new Vector3(UnityEngine.Random.Range(-1.8f, -0.2f), UnityEngine.Random.Range(-0.5f, 0f), 0);
            enemyHit.position = new Vector3(UnityEngine.Random.Range(0.2f, 1.8f), UnityEngine.Random.Range(-0.5f, 0f), 0);

            enemyHealth -= hitToEnemy;
            ownHealth -= hitToOwn;

            // Sliders take health divided by 100, so 62.5 health shows as 0.625.
            ownSlider.value = ownHealth / 100;
            enemySlider.value = enemyHealth / 100;
            third.Find("Own").GetComponent<Text>().text = string.Format(STRING_TRAVEL_FIGHT_HEALTH, ownHealth.ToString("0.0"));
            third.Find("Enemy").GetComponent<Text>().text = string.Format(STRING_TRAVEL_FIGHT_HEALTH, enemyHealth.ToString("0.0"));

            // WaitForSeconds runs on scaled time, so rounds advance only while Time.timeScale is
            // above 0.
            yield return new WaitForSeconds(0.5f);
            this.StartCoroutine(FightSteps(ownAttack, ownDefense, ownHealth, enemyAttack, enemyDefense, enemyHealth, accidentNumber));
        }
        else
        {
            bool win = false;
            // As in FightA3, the win test looks only at enemyHealth, so a round that drops both
            // sides counts as a win.
            if (enemyHealth <= 0)
            {
                win = true;
            }
            else
            {
                win = false;
            }

            if (accidentNumber == 3)
            {
                FightResultA3(win);
            }
            else if (accidentNumber == 5)
            {
                FightResultA5(win);
            }
        }
    }

    /// <summary>
    /// Applies the battle outcome to gold, cargo and goods; it is reached from the end of
    /// FightSteps or from SkipFightA3.
    /// </summary>
    public void FightResultA3(bool win)
    {
        SfxManager.Instance.StopBattleLoopClip();
        Transform accident = travelPanel.transform.Find("Accident03");
        if (win)
        {
            accident.Find("Third").gameObject.SetActive(false);
            accident.Find("Second").gameObject.SetActive(true);
            accident.Find("Second").GetComponentInChildren<Text>().text = STRING_TRAVEL_SAVAGES_WIN;
            
            // The winner gets up to three random loads of 0 to 10 goods each. Each
            // load is clipped to the remaining space, so cargo never exceeds the limit.
            if (this.cargo < this.cargoLimit)
            {
                // Example: with 12 free units, loads of 7, 9 and 4 become 7, 5 and 0. A load of 0
                // is possible, and each load goes to a random unlocked merchandise.
                int space = this.cargoLimit - this.cargo;
                for (int i = 0; i < 3; i++)
                {
                    int amount = UnityEngine.Random.Range(0, 11);
                    if (amount > space)
                    {
                        amount = amount - (amount - space);
                    }
                    this.ownedGoods[UnityEngine.Random.Range(0, this.unlockedMerchandises)] += amount;
                    this.cargo += amount;
                    space -= amount;
                }
            }

            // The win is counted in stats; the gold added next is 0..200 times the number of
            // enemies, so a roll of 150 against 3 bandits pays 450.
            this.stats.IncrementFightsWon();

            // Get more gold for each bandit defeated!
            this.gold += UnityEngine.Random.Range(0, 201) * enemies.Length;

            this.RefreshCargo();
            this.RefreshGold();
            this.RefreshOwned();

        }
        else
        {
            accident.Find("Third").gameObject.SetActive(false);
            accident.Find("Second").gameObject.SetActive(true);
            accident.Find("Second").GetComponentInChildren<Text>().text = STRING_TRAVEL_SAVAGES_LOSE;

            // Losing takes 5 percent of gold rounded up, e.g. 101 gold loses 6 and 0 gold loses 0,
            // and then clears cargo and every goods entry.
            this.gold -= Mathf.CeilToInt(this.gold * 0.05f);
            this.cargo = 0;
            for (int i = 0; i < this.ownedGoods.Length; i++)
            {
                this.ownedGoods[i] = 0;
            }

            this.stats.IncrementFightsLost();

            this.RefreshCargo();
            this.RefreshGold();
            this.RefreshOwned();
        }
    }

    /// <summary>
    /// Surrender always costs all goods and cargo; Range(0, 3) gives two chances in three that the
    /// gold stays hidden, otherwise 5 percent of gold, rounded up, is taken.
    /// </summary>
    public void SurrenderA3()
    {
        Transform accident = travelPanel.transform.Find("Accident03");
        accident.Find("First").gameObject.SetActive(false);
        accident.Find("Second").gameObject.SetActive(true);

        if (UnityEngine.Random.Range(0, 3) != 0)
        {
            accident.Find("Second").GetComponentInChildren<Text>().text = STRING_TRAVEL_SAVAGES_SURRENDER_HIDGOLD;
        }
        else
        {
            accident.Find("Second").GetComponentInChildren<Text>().text = STRING_TRAVEL_SAVAGES_SURRENDER;
            this.gold -= Mathf.CeilToInt(this.gold * 0.05f);
        }

        for (int i = 0; i < this.ownedGoods.Length; i++)
        {
            this.ownedGoods[i] = 0;
        }

        this.cargo = 0;

        this.RefreshCargo();
        this.RefreshGold();
        this.RefreshOwned();
    }

    /// <summary>
    /// Restores time and the First and Second pages; Third was already hidden by FightResultA3.
    /// </summary>
    public void CloseA3()
    {
        // Proceed
        Time.timeScale = 1f;

        Transform accident = travelPanel.transform.Find("Accident03");
        accident.gameObject.SetActive(false);
        accident.Find("First").gameObject.SetActive(true);
        accident.Find("Second").gameObject.SetActive(false);
    }

    /// <summary>
    /// Called as soon as Accident04 opens. Half the time it steals 1..100 times the unlocked
    /// merchandise count, clipped to the gold held: with 80 gold, a theft worth 150 takes 80 and
    /// leaves 0.
    /// </summary>
    public void InfoA4()
    {
        if (UnityEngine.Random.Range(0, 2) != 0)
        {
            int number = UnityEngine.Random.Range(1, 101) * this.unlockedMerchandises;

            if (this.gold < number)
            {
                number = number - (number - this.gold);
            }

            this.gold -= number;
            travelPanel.transform.Find("Accident04").Find("Result").GetComponent<Text>().text = string.Format(STRING_TRAVEL_THIEF_STOLE, number);
            this.RefreshGold();
        }
        else
        {
            travelPanel.transform.Find("Accident04").Find("Result").GetComponent<Text>().text = STRING_TRAVEL_THIEF_RAN;
        }
    }

    /// <summary>
    /// Accident04 has no First and Second pages to reset, only the Result text, which InfoA4
    /// overwrites each time.
    /// </summary>
    public void CloseA4()
    {
        // Proceed
        Time.timeScale = 1f;

        travelPanel.transform.Find("Accident04").gameObject.SetActive(false);
    }

    /// <summary>
    /// Same flee roll as FleeA3, applied to the Accident05 pages; a failed roll likewise hides
    /// Button and shows MustFight.
    /// </summary>
    public void FleeA5()
    {
        int random = UnityEngine.Random.Range(1, 101);
        Transform accident = travelPanel.transform.Find("Accident05");
        if (random <= this.chanceToFlee)
        {
            // Success
            accident.Find("First").gameObject.SetActive(false);
            accident.Find("Second").gameObject.SetActive(true);
            accident.Find("Second").GetComponentInChildren<Text>().text = STRING_TRAVEL_FLEE_TRUE;
        }
        else
        {
            // Fail
            accident.Find("First").gameObject.SetActive(false);
            accident.Find("Second").gameObject.SetActive(true);
            accident.Find("Second").GetComponentInChildren<Text>().text = STRING_TRAVEL_FLEE_FALSE;
            accident.Find("Second").Find("Button").gameObject.SetActive(false);
            accident.Find("Second").Find("MustFight").gameObject.SetActive(true);
        }
    }
    //
    // ==== End ==================================================================
    //
}
