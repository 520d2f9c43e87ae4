/*
 * Copies localized text from a SmartLocalization LanguageManager into GameManager's string fields,
 * with one GetTextValue lookup per field. SetupLocalizedText is the only method here. It takes the
 * manager from its caller and fills each field from the key whose text is the same as that field's
 * name. No line reads another field, so the order of the assignments carries no meaning.
 * Afterwards the fields hold plain strings that other GameManager code can read without going back
 * to the manager.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using SmartLocalization;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

public partial class GameManager : MonoBehaviour {

    /// <summary>
    /// Fills every field listed below from the given manager, each by its own GetTextValue call.
    /// The text is copied at the moment of the call. After a language switch, these fields only
    /// show the new language once this method runs again with the manager. None of the assignments
    /// has error handling around it. If one GetTextValue call throws, the fields assigned before it
    /// already hold the new text, and those after it keep whatever they held before.
    /// </summary>
    private void SetupLocalizedText(LanguageManager languageManager)
    {

        // On every line the key literal is the same text as the field it fills. Renaming a field
        // does not change its key string, so the two must be kept in step by hand, and the key
        // must exist in the localization resource under exactly that spelling. The tutorial group
        // has eight separate lookups, MAP and MAP2 among them.
        STRING_TUTORIAL_ACHIEVEMENTS = languageManager.GetTextValue("STRING_TUTORIAL_ACHIEVEMENTS");
        STRING_TUTORIAL_CARAVAN = languageManager.GetTextValue("STRING_TUTORIAL_CARAVAN");
        STRING_TUTORIAL_MAINMENU = languageManager.GetTextValue("STRING_TUTORIAL_MAINMENU");
        STRING_TUTORIAL_MAP = languageManager.GetTextValue("STRING_TUTORIAL_MAP");
        STRING_TUTORIAL_MAP2 = languageManager.GetTextValue("STRING_TUTORIAL_MAP2");
        STRING_TUTORIAL_MARKETPLACE = languageManager.GetTextValue("STRING_TUTORIAL_MARKETPLACE");
        STRING_TUTORIAL_MERCENARIES = languageManager.GetTextValue("STRING_TUTORIAL_MERCENARIES");
        STRING_TUTORIAL_TAVERN = languageManager.GetTextValue("STRING_TUTORIAL_TAVERN");
        // STRING_ADQUEST_QUESTION and STRING_ROBBED_INFO stand alone and share no prefix with the
        // lines around them. They are still looked up the same way as every other field.
        STRING_ADQUEST_QUESTION = languageManager.GetTextValue("STRING_ADQUEST_QUESTION");
        STRING_ROBBED_INFO = languageManager.GetTextValue("STRING_ROBBED_INFO");
        // The four season keys fill four separate fields rather than an indexed collection. Code
        // that picks the text for a season has to choose among these fields itself.
        STRING_SEASON_SPRING = languageManager.GetTextValue("STRING_SEASON_SPRING");
        STRING_SEASON_SUMMER = languageManager.GetTextValue("STRING_SEASON_SUMMER");
        STRING_SEASON_AUTUMN = languageManager.GetTextValue("STRING_SEASON_AUTUMN");
        STRING_SEASON_WINTER = languageManager.GetTextValue("STRING_SEASON_WINTER");
        STRING_QUEST_COMPLETED = languageManager.GetTextValue("STRING_QUEST_COMPLETED");
        STRING_IAP_ALREADYBOUGHT = languageManager.GetTextValue("STRING_IAP_ALREADYBOUGHT");
        // STRING_NOTOFICATION_NOTENOUGHGOLDORCARGO keeps, in its key, the same spelling as its
        // field name, as every line here does. The lookup therefore depends on the resource
        // holding a key with exactly that spelling, not the NOTIFICATION spelling used by its
        // neighbours.
        STRING_NOTIFICATION_NOTENOUGHGOLD = languageManager.GetTextValue("STRING_NOTIFICATION_NOTENOUGHGOLD");
        STRING_NOTIFICATION_NOTENOUGHSTOCK = languageManager.GetTextValue("STRING_NOTIFICATION_NOTENOUGHSTOCK");
        STRING_NOTIFICATION_NOTENOUGHCARGO = languageManager.GetTextValue("STRING_NOTIFICATION_NOTENOUGHCARGO");
        STRING_NOTOFICATION_NOTENOUGHGOLDORCARGO = languageManager.GetTextValue("STRING_NOTOFICATION_NOTENOUGHGOLDORCARGO");
        STRING_NOTIFICATION_TAVERNTHANKS = languageManager.GetTextValue("STRING_NOTIFICATION_TAVERNTHANKS");

        // These two notification keys are set apart by a blank line only. Layout has no effect,
        // because each assignment is independent of the others.
        STRING_NOTIFICATION_LOWERCARAVANLVL = languageManager.GetTextValue("STRING_NOTIFICATION_LOWERCARAVANLVL");
        STRING_NOTIFICATION_PARTYSIZELIMIT = languageManager.GetTextValue("STRING_NOTIFICATION_PARTYSIZELIMIT");

        // The tavern keys C1A1 through C2A3 are five independent fields, followed by ROUTE and
        // FINISHORABORT. Adding another combination means adding a new field and a new line here.
        STRING_TAVERN_C1A1 = languageManager.GetTextValue("STRING_TAVERN_C1A1");
        STRING_TAVERN_C1A2 = languageManager.GetTextValue("STRING_TAVERN_C1A2");
        STRING_TAVERN_C2A1 = languageManager.GetTextValue("STRING_TAVERN_C2A1");
        STRING_TAVERN_C2A2 = languageManager.GetTextValue("STRING_TAVERN_C2A2");
        STRING_TAVERN_C2A3 = languageManager.GetTextValue("STRING_TAVERN_C2A3");
        STRING_TAVERN_ROUTE = languageManager.GetTextValue("STRING_TAVERN_ROUTE");
        STRING_TAVERN_FINISHORABORT = languageManager.GetTextValue("STRING_TAVERN_FINISHORABORT");

        // Two advertisement-related keys, read like all the rest with no fallback text supplied by
        // this method.
        STRING_AD_NOTREADY = languageManager.GetTextValue("STRING_AD_NOTREADY");
        STRING_AD_THANKS = languageManager.GetTextValue("STRING_AD_THANKS");

        // CARAVAN_NAME1 to 5, and CREWLIMIT1 to 5 below, are runs of separate fields, not arrays.
        // Any code that has a number must map it to the right field on its own. A sixth entry in
        // either series would need a field and a lookup line for each.
        STRING_CARAVAN_NAME1 = languageManager.GetTextValue("STRING_CARAVAN_NAME1");
        STRING_CARAVAN_NAME2 = languageManager.GetTextValue("STRING_CARAVAN_NAME2");
        STRING_CARAVAN_NAME3 = languageManager.GetTextValue("STRING_CARAVAN_NAME3");
        STRING_CARAVAN_NAME4 = languageManager.GetTextValue("STRING_CARAVAN_NAME4");
        STRING_CARAVAN_NAME5 = languageManager.GetTextValue("STRING_CARAVAN_NAME5");

        STRING_CARAVAN_CREWLIMIT1 = languageManager.GetTextValue("STRING_CARAVAN_CREWLIMIT1");
        STRING_CARAVAN_CREWLIMIT2 = languageManager.GetTextValue("STRING_CARAVAN_CREWLIMIT2");
        STRING_CARAVAN_CREWLIMIT3 = languageManager.GetTextValue("STRING_CARAVAN_CREWLIMIT3");
        STRING_CARAVAN_CREWLIMIT4 = languageManager.GetTextValue("STRING_CARAVAN_CREWLIMIT4");
        STRING_CARAVAN_CREWLIMIT5 = languageManager.GetTextValue("STRING_CARAVAN_CREWLIMIT5");

        // The three mercenary keys are filled one after another, with nothing shared between the
        // calls.
        STRING_MERCENARIES_ATTACK = languageManager.GetTextValue("STRING_MERCENARIES_ATTACK");
        STRING_MERCENARIES_DEFENSE = languageManager.GetTextValue("STRING_MERCENARIES_DEFENSE");
        STRING_MERCENARIES_TRAVELLING = languageManager.GetTextValue("STRING_MERCENARIES_TRAVELLING");

        // The merchandise keys and STRING_TAVERN_SEARCHMILESTONE sit together even though their
        // prefixes differ. Position in this method does not link them.
        STRING_MERCHANDISE_UNLOCKGOAL = languageManager.GetTextValue("STRING_MERCHANDISE_UNLOCKGOAL");
        STRING_MERCHANDISE_UNAVAILABLE = languageManager.GetTextValue("STRING_MERCHANDISE_UNAVAILABLE");
        STRING_TAVERN_SEARCHMILESTONE = languageManager.GetTextValue("STRING_TAVERN_SEARCHMILESTONE");

        // The two town panel keys and the caravan buy question below are single lookups with no
        // numbered variants.
        STRING_TOWNPANEL_COSTS = languageManager.GetTextValue("STRING_TOWNPANEL_COSTS");
        STRING_TOWNPANEL_DISTANCE = languageManager.GetTextValue("STRING_TOWNPANEL_DISTANCE");

        STRING_CARAVAN_BUYQUESTION = languageManager.GetTextValue("STRING_CARAVAN_BUYQUESTION");

        // STRING_TRAVEL_ORDERTROOPS and STRING_TRAVEL_SAVAGES open the travel keys. The larger
        // travel block comes later in the method.
        STRING_TRAVEL_ORDERTROOPS = languageManager.GetTextValue("STRING_TRAVEL_ORDERTROOPS");
        STRING_TRAVEL_SAVAGES = languageManager.GetTextValue("STRING_TRAVEL_SAVAGES");

        // The stats block has one overall income key, then four level keys for each of five stat
        // kinds: income, travels, quests, fights won and fights lost. That gives 20 level fields,
        // from INCOMELVL1 to FIGHTSLOSTLVL4, plus STRING_STATS_OVERALLINCOME.
        STRING_STATS_OVERALLINCOME = languageManager.GetTextValue("STRING_STATS_OVERALLINCOME");
        STRING_STATS_INCOMELVL1 = languageManager.GetTextValue("STRING_STATS_INCOMELVL1");
        STRING_STATS_INCOMELVL2 = languageManager.GetTextValue("STRING_STATS_INCOMELVL2");
        STRING_STATS_INCOMELVL3 = languageManager.GetTextValue("STRING_STATS_INCOMELVL3");
        STRING_STATS_INCOMELVL4 = languageManager.GetTextValue("STRING_STATS_INCOMELVL4");
        STRING_STATS_TRAVELSLVL1 = languageManager.GetTextValue("STRING_STATS_TRAVELSLVL1");
        STRING_STATS_TRAVELSLVL2 = languageManager.GetTextValue("STRING_STATS_TRAVELSLVL2");
        STRING_STATS_TRAVELSLVL3 = languageManager.GetTextValue("STRING_STATS_TRAVELSLVL3");
        STRING_STATS_TRAVELSLVL4 = languageManager.GetTextValue("STRING_STATS_TRAVELSLVL4");
        STRING_STATS_QUESTSLVL1 = languageManager.GetTextValue("STRING_STATS_QUESTSLVL1");
        STRING_STATS_QUESTSLVL2 = languageManager.GetTextValue("STRING_STATS_QUESTSLVL2");
        STRING_STATS_QUESTSLVL3 = languageManager.GetTextValue("STRING_STATS_QUESTSLVL3");
        STRING_STATS_QUESTSLVL4 = languageManager.GetTextValue("STRING_STATS_QUESTSLVL4");
        STRING_STATS_FIGHTSWONLVL1 = languageManager.GetTextValue("STRING_STATS_FIGHTSWONLVL1");
        STRING_STATS_FIGHTSWONLVL2 = languageManager.GetTextValue("STRING_STATS_FIGHTSWONLVL2");
        STRING_STATS_FIGHTSWONLVL3 = languageManager.GetTextValue("STRING_STATS_FIGHTSWONLVL3");
        STRING_STATS_FIGHTSWONLVL4 = languageManager.GetTextValue("STRING_STATS_FIGHTSWONLVL4");
        STRING_STATS_FIGHTSLOSTLVL1 = languageManager.GetTextValue("STRING_STATS_FIGHTSLOSTLVL1");
        STRING_STATS_FIGHTSLOSTLVL2 = languageManager.GetTextValue("STRING_STATS_FIGHTSLOSTLVL2");
        STRING_STATS_FIGHTSLOSTLVL3 = languageManager.GetTextValue("STRING_STATS_FIGHTSLOSTLVL3");
        STRING_STATS_FIGHTSLOSTLVL4 = languageManager.GetTextValue("STRING_STATS_FIGHTSLOSTLVL4");

        // The same five stat kinds each get a plain label key and an INFO_ key, which makes ten
        // lookups. They are separate from the level keys above, so changing one set leaves the
        // other untouched.
        STRING_STATS_INCOME = languageManager.GetTextValue("STRING_STATS_INCOME");
        STRING_STATS_TRAVELS = languageManager.GetTextValue("STRING_STATS_TRAVELS");
        STRING_STATS_QUESTS = languageManager.GetTextValue("STRING_STATS_QUESTS");
        STRING_STATS_FIGHTSWON = languageManager.GetTextValue("STRING_STATS_FIGHTSWON");
        STRING_STATS_FIGHTSLOST = languageManager.GetTextValue("STRING_STATS_FIGHTSLOST");
        STRING_STATS_INFO_INCOME = languageManager.GetTextValue("STRING_STATS_INFO_INCOME");
        STRING_STATS_INFO_TRAVELS = languageManager.GetTextValue("STRING_STATS_INFO_TRAVELS");
        STRING_STATS_INFO_QUESTS = languageManager.GetTextValue("STRING_STATS_INFO_QUESTS");
        STRING_STATS_INFO_FIGHTSWON = languageManager.GetTextValue("STRING_STATS_INFO_FIGHTSWON");
        STRING_STATS_INFO_FIGHTSLOST = languageManager.GetTextValue("STRING_STATS_INFO_FIGHTSLOST");

        // The travel keys are grouped by sub-prefix: GOODS, ITEM, MAP, IGNORECRATES, STRANGER,
        // FLEE, FIGHT, SAVAGES, GUARDS and THIEF. Each key is still its own field, and the
        // FLEE_FALSE and FLEE_TRUE pair are two fields, not one value chosen by a flag.
        STRING_TRAVEL_GOODS_CARGOFULL = languageManager.GetTextValue("STRING_TRAVEL_GOODS_CARGOFULL");
        STRING_TRAVEL_GOODS_EMPTY = languageManager.GetTextValue("STRING_TRAVEL_GOODS_EMPTY");
        STRING_TRAVEL_GOODS_FOUND = languageManager.GetTextValue("STRING_TRAVEL_GOODS_FOUND");
        STRING_TRAVEL_ITEM_FOUND = languageManager.GetTextValue("STRING_TRAVEL_ITEM_FOUND");
        STRING_TRAVEL_ITEM_FOUND_FULL = languageManager.GetTextValue("STRING_TRAVEL_ITEM_FOUND_FULL");
        STRING_TRAVEL_MAP_FOUND = languageManager.GetTextValue("STRING_TRAVEL_MAP_FOUND");
        STRING_TRAVEL_IGNORECRATES = languageManager.GetTextValue("STRING_TRAVEL_IGNORECRATES");
        STRING_TRAVEL_STRANGER_HELP_JOIN = languageManager.GetTextValue("STRING_TRAVEL_STRANGER_HELP_JOIN");
        STRING_TRAVEL_STRANGER_HELP_NOSPACE = languageManager.GetTextValue("STRING_TRAVEL_STRANGER_HELP_NOSPACE");
        STRING_TRAVEL_STRANGER_HELP_THANKED = languageManager.GetTextValue("STRING_TRAVEL_STRANGER_HELP_THANKED");
        STRING_TRAVEL_STRANGER_ROB_NOGOLD = languageManager.GetTextValue("STRING_TRAVEL_STRANGER_ROB_NOGOLD");
        STRING_TRAVEL_STRANGER_ROB_REVENGE = languageManager.GetTextValue("STRING_TRAVEL_STRANGER_ROB_REVENGE");
        STRING_TRAVEL_STRANGER_ROB_ROB = languageManager.GetTextValue("STRING_TRAVEL_STRANGER_ROB_ROB");
        STRING_TRAVEL_STRANGER_LEAVE = languageManager.GetTextValue("STRING_TRAVEL_STRANGER_LEAVE");
        STRING_TRAVEL_FLEE_FALSE = languageManager.GetTextValue("STRING_TRAVEL_FLEE_FALSE");
        STRING_TRAVEL_FLEE_TRUE = languageManager.GetTextValue("STRING_TRAVEL_FLEE_TRUE");
        STRING_TRAVEL_FIGHT_HEALTH = languageManager.GetTextValue("STRING_TRAVEL_FIGHT_HEALTH");
        STRING_TRAVEL_SAVAGES_WIN = languageManager.GetTextValue("STRING_TRAVEL_SAVAGES_WIN");
        STRING_TRAVEL_SAVAGES_LOSE = languageManager.GetTextValue("STRING_TRAVEL_SAVAGES_LOSE");
        STRING_TRAVEL_GUARDS_WIN = languageManager.GetTextValue("STRING_TRAVEL_GUARDS_WIN");
        STRING_TRAVEL_GUARDS_LOSE = languageManager.GetTextValue("STRING_TRAVEL_GUARDS_LOSE");
        STRING_TRAVEL_SAVAGES_SURRENDER_HIDGOLD = languageManager.GetTextValue("STRING_TRAVEL_SAVAGES_SURRENDER_HIDGOLD");
        STRING_TRAVEL_SAVAGES_SURRENDER = languageManager.GetTextValue("STRING_TRAVEL_SAVAGES_SURRENDER");
        STRING_TRAVEL_THIEF_RAN = languageManager.GetTextValue("STRING_TRAVEL_THIEF_RAN");
        STRING_TRAVEL_THIEF_STOLE = languageManager.GetTextValue("STRING_TRAVEL_THIEF_STOLE");
        STRING_TRAVEL_GUARDS_FOUNDILLEGAL = languageManager.GetTextValue("STRING_TRAVEL_GUARDS_FOUNDILLEGAL");
        STRING_TRAVEL_GUARDS_NOILLEGAL = languageManager.GetTextValue("STRING_TRAVEL_GUARDS_NOILLEGAL");


        // Quest keys are mixed here with STRING_TRAVEL_STRANGER_PUNISHMENT and
        // STRING_TRAVEL_STRANGER_REWARD. Placement does not matter, because every line stands
        // alone.
        STRING_QUEST_ACCEPTED = languageManager.GetTextValue("STRING_QUEST_ACCEPTED");
        STRING_QUEST_MILESTONE = languageManager.GetTextValue("STRING_QUEST_MILESTONE");
        STRING_TRAVEL_STRANGER_PUNISHMENT = languageManager.GetTextValue("STRING_TRAVEL_STRANGER_PUNISHMENT");
        STRING_TRAVEL_STRANGER_REWARD = languageManager.GetTextValue("STRING_TRAVEL_STRANGER_REWARD");
        STRING_QUEST_QS_NAME = languageManager.GetTextValue("STRING_QUEST_QS_NAME");
        STRING_QUEST_QS_TARGET = languageManager.GetTextValue("STRING_QUEST_QS_TARGET");
        STRING_QUEST_QTQS_REWARD = languageManager.GetTextValue("STRING_QUEST_QTQS_REWARD");
        STRING_QUEST_QT_TARGET = languageManager.GetTextValue("STRING_QUEST_QT_TARGET");
        STRING_QUEST_QT_NAME = languageManager.GetTextValue("STRING_QUEST_QT_NAME");
        STRING_QUEST_QT_TARGET_SHORT = languageManager.GetTextValue("STRING_QUEST_QT_TARGET_SHORT");

        // Fourteen goods keys, from GRAIN to WEAPON, are read separately. Nothing in this method
        // ties any of these fields to a goods index or an order.
        STRING_GOODS_GRAIN = languageManager.GetTextValue("STRING_GOODS_GRAIN");
        STRING_GOODS_COAL = languageManager.GetTextValue("STRING_GOODS_COAL");
        STRING_GOODS_FRUITS = languageManager.GetTextValue("STRING_GOODS_FRUITS");
        STRING_GOODS_FISHES = languageManager.GetTextValue("STRING_GOODS_FISHES");
        STRING_GOODS_SALT = languageManager.GetTextValue("STRING_GOODS_SALT");
        STRING_GOODS_WINE = languageManager.GetTextValue("STRING_GOODS_WINE");
        STRING_GOODS_SPICES = languageManager.GetTextValue("STRING_GOODS_SPICES");
        STRING_GOODS_MEDICINES = languageManager.GetTextValue("STRING_GOODS_MEDICINES");
        STRING_GOODS_IRON = languageManager.GetTextValue("STRING_GOODS_IRON");
        STRING_GOODS_NARCOTICS = languageManager.GetTextValue("STRING_GOODS_NARCOTICS");
        STRING_GOODS_POISON = languageManager.GetTextValue("STRING_GOODS_POISON");
        STRING_GOODS_BRONZE = languageManager.GetTextValue("STRING_GOODS_BRONZE");
        STRING_GOODS_RUBIES = languageManager.GetTextValue("STRING_GOODS_RUBIES");
        STRING_GOODS_WEAPON = languageManager.GetTextValue("STRING_GOODS_WEAPON");

        // STRING_LOST1 to STRING_LOST5 are five separate fields, filled in ascending order only by
        // layout.
        STRING_LOST1 = languageManager.GetTextValue("STRING_LOST1");
        STRING_LOST2 = languageManager.GetTextValue("STRING_LOST2");
        STRING_LOST3 = languageManager.GetTextValue("STRING_LOST3");
        STRING_LOST4 = languageManager.GetTextValue("STRING_LOST4");
        STRING_LOST5 = languageManager.GetTextValue("STRING_LOST5");

        // ITEM_NAME runs from 1 to 6, one entry longer than the five-entry CARAVAN_NAME and LOST
        // series.
        STRING_ITEM_NAME1 = languageManager.GetTextValue("STRING_ITEM_NAME1");
        STRING_ITEM_NAME2 = languageManager.GetTextValue("STRING_ITEM_NAME2");
        STRING_ITEM_NAME3 = languageManager.GetTextValue("STRING_ITEM_NAME3");
        STRING_ITEM_NAME4 = languageManager.GetTextValue("STRING_ITEM_NAME4");
        STRING_ITEM_NAME5 = languageManager.GetTextValue("STRING_ITEM_NAME5");
        STRING_ITEM_NAME6 = languageManager.GetTextValue("STRING_ITEM_NAME6");

        // The four TOMODIFY keys are filled like the rest. This method applies no formatting or
        // substitution to the text it copies.
        STRING_TOMODIFY_CARAVANSPEED = languageManager.GetTextValue("STRING_TOMODIFY_CARAVANSPEED");
        STRING_TOMODIFY_CHANCETOFLEE = languageManager.GetTextValue("STRING_TOMODIFY_CHANCETOFLEE");
        STRING_TOMODIFY_PARTYATTACK = languageManager.GetTextValue("STRING_TOMODIFY_PARTYATTACK");
        STRING_TOMODIFY_PARTYDEFENSE = languageManager.GetTextValue("STRING_TOMODIFY_PARTYDEFENSE");

        // STRING_RATE_TEXT is a single lookup with no related keys.
        STRING_RATE_TEXT = languageManager.GetTextValue("STRING_RATE_TEXT");
        // EDITOR_QUEST_ACCEPT is the only key in this method without the STRING_ prefix. It
        // follows the same rule, though: the field name and key text are identical, so a search
        // for STRING_ keys alone would miss it.
        EDITOR_QUEST_ACCEPT = languageManager.GetTextValue("EDITOR_QUEST_ACCEPT");
    }
}
