/*
 * Defines the data carried by GameManager's quests and items, plus two enums. TransportQuest holds
 * a delivery to a target town with its package and reward, and its package number is assigned
 * afterwards through SetPackageNumber rather than by the constructor. SearchingQuest tracks a
 * package to be found between an origin and a target town, with a found flag that can only change
 * from false to true. Item is either rolled at random, picking a stat and a rarity tier that fixes
 * its modifier, or built from values given directly.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using SmartLocalization;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;

public partial class GameManager : MonoBehaviour
{
    #region dependent classes declaration
    private partial class TransportQuest
    {
        /*constructor*/
        public TransportQuest(string _targetTown, string _package, int _reward)
        {
            // Only the town, package and reward are set here; packageNumber is not touched by the
            // constructor and must be assigned through SetPackageNumber.
            this.targetTown = _targetTown;
            this.package = _package;
            this.reward = _reward;
        }
        /*getters*/
        public string GetTargetTown()
        {
            return targetTown;
        }
        public string GetPackage()
        {
            return package;
        }
        public int GetReward()
        {
            return reward;
        }
        public int GetPackageNumber()
        {
            return packageNumber;
        }

        /*setters*/
        public void SetPackageNumber(int _packageNumber)
        {
            packageNumber = _packageNumber;
        }

    }

    /// <summary>
    /// Everything except the found flag is fixed at construction; the constructor takes a starting
    /// found value, so a quest can be created already marked as found.
    /// </summary>
    private class SearchingQuest
    {
        string targetTown;
        string originTown;
        string package;
        int reward;
        bool found;
        /*constructor*/
        public SearchingQuest(string _targetTown, string _originTown, string _package, int _reward, bool _found)
        {
            found = _found;
            targetTown = _targetTown;
            originTown = _originTown;
            package = _package;
            reward = _reward;
        }
        /*getters*/
        public string GetTargetTown()
        {
            return targetTown;
        }
        public string GetOriginTown()
        {
            return originTown;
        }
        public string GetPackage()
        {
            return package;
        }
        public int GetReward()
        {
            return reward;
        }
        public bool GetFound()
        {
            return found;
        }

        /*setters*/
        public void SetFound()
        {
            // There is no way to set found back to false, so once found the quest stays found for
            // the life of this object.
            found = true;
        }
    }

    /// <summary>
    /// Carries one stat bonus: which stat it changes, by how much, the localized stat name for
    /// display and the image file that represents it.
    /// </summary>
    private class Item
    {
        public enum ToModify{ CaravanSpeed, PartyAttack, PartyDefense, ChanceToFlee };
        float modifier;
        string name;
        ToModify toModify;
        string toModifyLocalizedName;
        string imageFileName;
        /*constructor*/
        public Item(string _name, string[] toModifyLocalizedNames, string _imageFileName)
        {
            name = _name;
            // Unity's integer Random.Range excludes the upper bound, so this yields 0 to 3, one
            // value for each ToModify member in declaration order.
            toModify = (ToModify)Random.Range(0, 4);
            // Rolls 1 to 40 inclusive; the tiers below split these 40 values into groups of 2, 4,
            // 8, 10 and 16, so each tier's chance is its count divided by 40.
            int toModifySelector = Random.Range(1, 41);
            // toModifyLocalizedNames must hold at least four names in the same order as ToModify,
            // because it is indexed by the enum's integer value.
            toModifyLocalizedName = toModifyLocalizedNames[(int)toModify];
            imageFileName = _imageFileName;
            // Every stat uses the same five roll ranges with its own scale; for example a roll of
            // 30 falls in 27 to 34, giving 0.3 for CaravanSpeed, 3.0 for ChanceToFlee and 0.6 for
            // attack or defense.
            switch (toModify)
            {
                case ToModify.CaravanSpeed:
                    if (toModifySelector > 38)
                    {
                        modifier = 0.5f;
                    }               // 2 5% Epic
                    else if (toModifySelector <= 38 && toModifySelector > 34)
                    {
                        modifier = 0.4f;
                    }               //  4 10% Rare
                    else if (toModifySelector <= 34 && toModifySelector > 26)
                    {
                        modifier = 0.3f;
                    }               //  8 20% Uncommon
                    else if (toModifySelector <= 26 && toModifySelector > 16)
                    {
                        modifier = 0.2f;
                    }               //  10 25% Common
                    else
                    {
                        modifier = 0.1f;
                    }             //  16 40% Common
                    break;
                // ChanceToFlee steps in whole units, ten times the CaravanSpeed values for the
                // same roll.
                case ToModify.ChanceToFlee:
                    if (toModifySelector > 38)
                    {
                        modifier = 5.0f;
                    }               // 2 5% Epic
                    else if (toModifySelector <= 38 && toModifySelector > 34)
                    {
                        modifier = 4.0f;
                    }               //  4 10% Rare
                    else if (toModifySelector <= 34 && toModifySelector > 26)
                    {
                        modifier = 3.0f;
                    }               //  8 20% Uncommon
                    else if (toModifySelector <= 26 && toModifySelector > 16)
                    {
                        modifier = 2.0f;
                    }               //  10 25% Common
                    else
                    {
                        modifier = 1.0f;
                    }             //  16 40% Common
                    break;
                // Attack and defense share identical values, twice the CaravanSpeed values for the
                // same roll.
                case ToModify.PartyAttack:
                    if (toModifySelector > 38)
                    {
                        modifier = 1.0f;
                    }               // 2 5% Epic
                    else if (toModifySelector <= 38 && toModifySelector > 34)
                    {
                        modifier = 0.8f;
                    }               //  4 10% Rare
                    else if (toModifySelector <= 34 && toModifySelector > 26)
                    {
                        modifier = 0.6f;
                    }               //  8 20% Uncommon
                    else if (toModifySelector <= 26 && toModifySelector > 16)
                    {
                        modifier = 0.4f;
                    }               //  10 25% Common
                    else
                    {
                        modifier = 0.2f;
                    }             //  16 40% Common
                    break;
                case ToModify.PartyDefense:
                    if (toModifySelector > 38)
                    {
                        modifier = 1.0f;
                    }               // 2 5% Epic
                    else if (toModifySelector <= 38 && toModifySelector > 34)
                    {
                        modifier = 0.8f;
                    }               //  4 10% Rare
                    else if (toModifySelector <= 34 && toModifySelector > 26)
                    {
                        modifier = 0.6f;
                    }               //  8 20% Uncommon
                    else if (toModifySelector <= 26 && toModifySelector > 16)
                    {
                        modifier = 0.4f;
                    }               //  10 25% Common
                    else
                    {
                        modifier = 0.2f;
                    }             //  16 40% Common
                    break;
            }
        }

        /// <summary>
        /// Takes every value as given with no random roll, so an item with a known stat, modifier
        /// and name can be recreated exactly.
        /// </summary>
        public Item(string _name, ToModify _toModify, float _modifier, string _toModifyLocalizedName, string _imageFileName)
        {
            name = _name;
            toModify = _toModify;
            modifier = _modifier;
            toModifyLocalizedName = _toModifyLocalizedName;
            imageFileName = _imageFileName;
        }

        public string GetName()
        {
            return name;
        }
        public float GetModifier()
        {
            return modifier;
        }
        public ToModify WhatToModify()
        {
            return toModify;
        }
        public string GetToModifyLocalized()
        {
            return toModifyLocalizedName;
        }
        public string GetImageFileName()
        {
            return imageFileName;
        }
    }
    #endregion
    #region enum declarations
    /*enums*/
    private enum Season
    {
        /// <summary>
        /// Declaration order sets the underlying values 0 to 3, so reordering changes what any
        /// integer cast of a season means.
        /// </summary>
        Spring,
        Summer,
        Autumn,
        Winter
    };
    public enum GoldTiers
    {
        Tier1,
        Tier2,
        Tier3,
        Tier4,
        /// <summary>
        /// Ad follows the four tiers, so its underlying value is 4.
        /// </summary>
        Ad
    };
    #endregion
}
