/*
 * Drives the in-game pause menu: opening it freezes game time and darkens the menu button, and
 * resuming restores both and resets the quit confirmation. It toggles music and sound through
 * AudioManager and shows the muted state as half-transparent icons, read from PlayerPrefs at
 * start. Quitting saves through the GameManager on the same object and loads the menu scene, while
 * a new game first asks for confirmation, then deletes the current island's save keys, named by
 * the active scene's build index, and loads the menu scene without saving. The menu root is chosen
 * in Awake, so Start's child lookups depend on that order.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using UnityEngine.SceneManagement;
public class GameMenu : MonoBehaviour {

    [SerializeField] Transform menuAndroid;
    [SerializeField] Transform menuIOS;
    /// <summary>
    /// Root whose GameMenuBG child holds the Music, Sound, NewGameWarning, Quit and QuitD objects,
    /// all looked up by name.
    /// </summary>
    Transform menu;
    GameObject newGameQuestionPanel;
    /// <summary>
    /// Taken with GetComponent in Start, so a GameManager must sit on the same GameObject as this
    /// component.
    /// </summary>
    GameManager gm;
    Image musicButton;
    Image soundButton;
    [SerializeField] Button menuButton;
    [SerializeField] Button menuButtonBanner;
    [SerializeField] GameObject creditsPanel;

    void Awake()
    {
         // Always uses the Android layout; setting it in Awake ensures it is ready before Start
         // and the button handlers use it.
         menu = menuAndroid;
    }
	// Use this for initialization
	void Start () {
	    musicButton = (menu.FindChild("GameMenuBG").FindChild("Music")).GetComponent<Image>();
        soundButton = (menu.FindChild("GameMenuBG").FindChild("Sound")).GetComponent<Image>();
        newGameQuestionPanel = (menu.FindChild("GameMenuBG").FindChild("NewGameWarning")).gameObject;
        gm = GetComponent<GameManager>();
        // GetInt returns 0 for a missing key, so a fresh install shows music as unmuted; any
        // stored value of 1 or more shows the icon at half alpha.
        if (PlayerPrefs.GetInt("musicmuted") >= 1)
        {
            musicButton.color = new Color(1f, 1f, 1f, 0.5f);
        }
        else
        {
            musicButton.color = new Color(1f, 1f, 1f, 1f);
        }
        if (PlayerPrefs.GetInt("soundmuted") >= 1)
        {
            soundButton.color = new Color(1f, 1f, 1f, 0.5f);
        }
        else
        {
            soundButton.color = new Color(1f, 1f, 1f, 1f);
        }
	}

    public void ShowMenu()
    {
        menu.gameObject.SetActive(true);        
        // A time scale of 0 stops scaled time, pausing anything driven by it while the menu is
        // open; Resume sets it back to 1.
        Time.timeScale = 0.0f;

        // There are two menu buttons, one for when a banner is showing; only the one matching the
        // current banner state is darkened.
        if (gm.ShowingBanner)
        {
            menuButtonBanner.GetComponent<Image>().color = Color.black;
        }
        else
        {
            menuButton.GetComponent<Image>().color = Color.black;
        }
        
    }

    public void Resume()
    {
        menu.gameObject.SetActive(false);
        Time.timeScale = 1.0f;
        // If the quit confirmation was left open, swap back so the next opening shows the plain
        // Quit button instead of QuitD.
        if (!menu.FindChild("GameMenuBG").FindChild("Quit").gameObject.activeSelf)
        {
            menu.FindChild("GameMenuBG").FindChild("Quit").gameObject.SetActive(true);
            menu.FindChild("GameMenuBG").FindChild("QuitD").gameObject.SetActive(false);
        }
        if (gm.ShowingBanner)
        {
            menuButtonBanner.GetComponent<Image>().color = Color.white;
        }
        else
        {
            menuButton.GetComponent<Image>().color = Color.white;
        }
    }

    private void ClearDataOnActualIsland()
    {
        // Every key ends with the active scene's build index, so only the current island's save is
        // removed; in scene 2, for example, Gold2 is deleted and Gold3 is kept.
        PlayerPrefs.DeleteKey("Gold" + SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.DeleteKey("Cargo" + SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.DeleteKey("ActualCaravanName" + SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.DeleteKey("CaravanSpriteName" + SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.DeleteKey("ActualTown" + SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.DeleteKey("ActualTownToUser" + SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.DeleteKey("CrewLimit" + SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.DeleteKey("TravelSpeed" + SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.DeleteKey("Season" + SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.DeleteKey("MaxRumors" + SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.DeleteKey("QTTargetTown" + SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.DeleteKey("QTPackage" + SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.DeleteKey("QTReward" + SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.DeleteKey("QSFound" + SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.DeleteKey("QSTargetTown" + SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.DeleteKey("QSOriginTown" + SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.DeleteKey("QSPackage" + SceneManager.GetActiveScene().buildIndex);
        PlayerPrefs.DeleteKey("QSReward" + SceneManager.GetActiveScene().buildIndex);
        // Runs over 14 goods, so GameManager.goodsRespectively needs at least 14 entries; for each
        // good it removes price and stock for Town1 to Town11 plus the owned and purchase values.
        for (int i = 0; i < 14; i++)
        {
            PlayerPrefs.DeleteKey("Town1" + GameManager.goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town1" + GameManager.goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town2" + GameManager.goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town2" + GameManager.goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town3" + GameManager.goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town3" + GameManager.goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town4" + GameManager.goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town4" + GameManager.goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town5" + GameManager.goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town5" + GameManager.goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town6" + GameManager.goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town6" + GameManager.goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town7" + GameManager.goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town7" + GameManager.goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town8" + GameManager.goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town8" + GameManager.goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town9" + GameManager.goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town9" + GameManager.goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town10" + GameManager.goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town10" + GameManager.goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town11" + GameManager.goodsRespectively[i] + "Price" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Town11" + GameManager.goodsRespectively[i] + "Stock" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Owned" + GameManager.goodsRespectively[i] + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("PurchasePrice" + GameManager.goodsRespectively[i] + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("PurchaseStock" + GameManager.goodsRespectively[i] + SceneManager.GetActiveScene().buildIndex);
        }
        for (int i = 0; i < 4; i++)
        {
            // Builds the names Merc01 to Merc04; for example i = 0 in scene 2 gives the key
            // Merc01Attack2.
            PlayerPrefs.DeleteKey("Merc0" + (i + 1) + "Attack" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Merc0" + (i + 1) + "Defense" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Merc0" + (i + 1) + "Travelling" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Merc0" + (i + 1) + "Name" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Merc0" + (i + 1) + "Wage" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Merc0" + (i + 1) + "Premium" + SceneManager.GetActiveScene().buildIndex);
        }
        for (int i = 0; i < 10; i++)
        {
            // The prefix is Item0 followed by i + 1, so i = 0 gives Item01 and i = 9 gives
            // Item010.
            PlayerPrefs.DeleteKey("Item0" + (i + 1) + "Name" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Item0" + (i + 1) + "WhatToModify" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Item0" + (i + 1) + "Multiplier" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Item0" + (i + 1) + "ToModifyLocalized" + SceneManager.GetActiveScene().buildIndex);
            PlayerPrefs.DeleteKey("Item0" + (i + 1) + "ImageFileName" + SceneManager.GetActiveScene().buildIndex);
        }
    }

    public void NewGame()
    {
        newGameQuestionPanel.SetActive(true);
    }

    public void NewGameConfirm()
    {
        // Keys are deleted before the scene changes and nothing is saved first, so the current
        // island's progress is discarded.
        ClearDataOnActualIsland();
        SceneManager.LoadScene("menu");
    }

    public void NewGameReject()
    {
        newGameQuestionPanel.SetActive(false);
    }

    public void QuitQuestion()
    {
        // Hides Quit and shows QuitD in its place; Resume reverses this if the menu is closed
        // without confirming.
        menu.FindChild("GameMenuBG").FindChild("Quit").gameObject.SetActive(false);
        menu.FindChild("GameMenuBG").FindChild("QuitD").gameObject.SetActive(true);
    }

    public void Quit()
    {
        // Calls GameManager.SavePrefs before the scene load, unlike NewGameConfirm, which deletes
        // the island's keys instead.
        gm.SavePrefs();
        gm = null;
        SceneManager.LoadScene("menu");
    }

    public void MuteMusic()
    {
        // Reads the state from AudioManager rather than a local flag, so the button always flips
        // the actual state and dims its icon to half alpha when muting.
        if (AudioManager.instance.IsMusicMuted())
        {
            AudioManager.instance.MuteMusic(false);
            musicButton.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            AudioManager.instance.MuteMusic(true);
            musicButton.color = new Color(1f, 1f, 1f, 0.5f);
        }
    }

    public void MuteSound()
    {
        if (AudioManager.instance.IsSoundMuted())
        {
            AudioManager.instance.MuteSound(false);
            soundButton.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            AudioManager.instance.MuteSound(true);
            soundButton.color = new Color(1f, 1f, 1f, 0.5f);
        }
    }

    public void ShowCredits()
    {
        // Each call flips the panel's state, so one button both opens and closes the credits.
        if (creditsPanel.activeSelf)
        {
            creditsPanel.SetActive(false);
        }
        else
        {
            creditsPanel.SetActive(true);
        }
    }

}
