/*
 * Runs the island-selection menu: it picks the interface language, shows which islands are
 * playable, animates five slider handles back and forth, and slides a notification console in and
 * out. Unlock state lives in PlayerPrefs under two key families: "UnlockedIsland"+n marks an
 * island as bought and "Island"+n marks it as playable. UnlockIsland either turns a bought island
 * playable or opens the purchase panel, remembering the island in islandClicked so
 * IAP_BuyUnlockIsland can request the matching purchase. Each purchase answer writes the bought
 * key and calls UnlockIsland again, which then takes the playable branch.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using SmartLocalization;

public class MainMenuManager : MonoBehaviour {

    private const int ISLANDS_COUNT = 5;

    /// <summary>
    /// Island number last passed to UnlockIsland; read by IAP_BuyUnlockIsland to pick which
    /// purchase to request.
    /// </summary>
    private int islandClicked;

    private LanguageManager languageManager;

    private string STRING_TUTORIAL_MAINMENU;
    private string STRING_NOTIFICATION_ISLANDUNLOCKED;

    [SerializeField]
    private Button[] islands;

    [SerializeField]
    private GameObject console;
    [SerializeField]
    private GameObject tutorialPanel;

    [SerializeField]
    private Slider path1, path2, path3, path4, path5;

    [SerializeField]
    private Image path1Img, path2Img, path3Img, path4Img, path5Img;

    /// <summary>
    /// Per-slider direction: true moves the value up, false moves it down.
    /// </summary>
    private bool path1forward, path2forward, path3forward, path4forward, path5forward;

    /// <summary>
    /// Index i holds whether island i+1 has its "Island" key, i.e. is playable.
    /// </summary>
    private bool[] islandsTriggers = new bool[ISLANDS_COUNT];

    [SerializeField]
    GameObject buyIslandPanel;

    /// <summary>
    /// While true, Update moves the console toward its shown height; otherwise it returns to its
    /// hidden height.
    /// </summary>
    private bool showNotification;

    void OnLevelWasLoaded()
    {
        // Puts time back at normal speed whenever a scene finishes loading.
        Time.timeScale = 1;
    }

    void Awake()
    {
        languageManager = LanguageManager.Instance;
    }

    void Start() 
    {
        AudioManager.instance.PlayMenuMusic ();
        islandClicked = 0;
        // Subscribed before ChangeLanguage so the localized strings, including the tutorial text
        // used below, are filled by SetupLocalizedText.
        languageManager.OnChangeLanguage += SetupLocalizedText;
        // Polish systems get "pl"; every other system language falls back to "en".
        string lang = "en";
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                lang = "en";
                break;
            case SystemLanguage.Polish:
                lang = "pl";
                break;
            default:
                lang = "en";
                break;
        }
        languageManager.ChangeLanguage(lang);

        // Start values lie inside the 0.02–0.98 turnaround band, so no handle flips direction on
        // its first step.
        path1.value = Random.Range(0.03f, 0.97f);
        path2.value = Random.Range(0.03f, 0.97f);
        path3.value = Random.Range(0.03f, 0.97f);
        path4.value = Random.Range(0.03f, 0.97f);
        path5.value = Random.Range(0.03f, 0.97f);

        for (int i = 0; i < islandsTriggers.Length; i++)
        {
            // A missing key leaves the island locked, so a first run shows only the islands the
            // scene leaves enabled.
            if(PlayerPrefs.HasKey("Island"+(i+1).ToString()))
            {
                islandsTriggers[i] = true;
            }
            else
            {
                islandsTriggers[i] = false;
            }
            SetIslandsLocked();
        }

        // The key is written at once, so the tutorial appears only on the first launch.
        if (!PlayerPrefs.HasKey("MainMenuTutorial"))
        {
            PlayerPrefs.SetString("MainMenuTutorial", "true");
            tutorialPanel.SetActive(true);
            StartCoroutine(AutoTypeText(STRING_TUTORIAL_MAINMENU, 0, tutorialPanel.transform.FindChild("Text").GetComponent<Text>(), 0.025f));
        }

        path1forward = true;
        path2forward = true;
        path3forward = true;
        path4forward = true;
        path5forward = true;

        PurchaseManager.CheckBoughtIslands();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        if (showNotification)
        {
            Vector3 tempCon = console.transform.position;
            // Both branches keep x and z and move only y, at 2 units per second, so the console
            // glides rather than jumps.
            console.transform.position = Vector3.MoveTowards(tempCon, new Vector3(tempCon.x, 4.376241f, tempCon.z), Time.deltaTime * 2);
        }
        else
        {
            Vector3 tempCon = console.transform.position;
            console.transform.position = Vector3.MoveTowards(tempCon, new Vector3(tempCon.x, 5.6f, tempCon.z), Time.deltaTime * 2);
        }
    }

    void FixedUpdate()
    {
        // At either end of the range the direction flips and the handle image is mirrored; the
        // value then moves 0.05 per second, so a full 0.02–0.98 sweep takes about 19 seconds.
        if (path1.value >= 0.98f || path1.value <= 0.02f)
        {
            path1forward = ChangeFloatDirection(path1, path1Img, path1forward);
        }

        if (path2.value >= 0.98f || path2.value <= 0.02f)
        {
            path2forward = ChangeFloatDirection(path2, path2Img, path2forward);
        }

        if (path3.value >= 0.98f || path3.value <= 0.02f)
        {
            path3forward = ChangeFloatDirection(path3, path3Img, path3forward);
        }

        if (path4.value >= 0.98f || path4.value <= 0.02f)
        {
            path4forward = ChangeFloatDirection(path4, path4Img, path4forward);
        }

        if (path5.value >= 0.98f || path5.value <= 0.02f)
        {
            path5forward = ChangeFloatDirection(path5, path5Img, path5forward);
        }

        if (path1forward)
            path1.value += 0.05f * Time.deltaTime;
        else
            path1.value -= 0.05f * Time.deltaTime;

        if (path2forward)
            path2.value += 0.05f * Time.deltaTime;
        else
            path2.value -= 0.05f * Time.deltaTime;

        if (path3forward)
            path3.value += 0.05f * Time.deltaTime;
        else
            path3.value -= 0.05f * Time.deltaTime;

        if (path4forward)
            path4.value += 0.05f * Time.deltaTime;
        else
            path4.value -= 0.05f * Time.deltaTime;

        if (path5forward)
            path5.value += 0.05f * Time.deltaTime;
        else
            path5.value -= 0.05f * Time.deltaTime;
    }

    void OnDestroy()
    {
        // Unsubscribing keeps the language manager from calling back into this destroyed object.
        languageManager.OnChangeLanguage -= SetupLocalizedText;
    }

    private void SetupLocalizedText(LanguageManager languageManager)
    {
        STRING_TUTORIAL_MAINMENU = languageManager.GetTextValue("STRING_TUTORIAL_MAINMENU");
        STRING_NOTIFICATION_ISLANDUNLOCKED = languageManager.GetTextValue("STRING_NOTIFICATION_ISLANDUNLOCKED");
    }

    /// <summary>
    /// Sets the console text, keeps it shown for time seconds, then lets Update slide it back.
    /// </summary>
    IEnumerator ShowNotification(string message, float time)
    {
        showNotification = true;
        console.GetComponentInChildren<Text>().text = message;
        yield return new WaitForSeconds(time);
        showNotification = false;
    }

    /// <summary>
    /// Appends message[counter] to the text, waits speed seconds, then starts itself again with the
    /// next index until the text equals the message; with speed 0.025 a 40-character message takes
    /// about one second.
    /// </summary>
    IEnumerator AutoTypeText(string message, int counter, Text targetText, float speed)
    {
        targetText.text += message[counter];
        counter++;
        yield return new WaitForSeconds(speed);
        if (!targetText.text.Equals(message))
            StartCoroutine(AutoTypeText(message, counter, targetText, speed));
    }

    public void ShowMeNotification(string notification, float time)
    {
        // A request made while a notification is showing is dropped, not queued.
        if (showNotification)
            return;

        StartCoroutine(ShowNotification(notification, time));
    }

    void SetIslandsLocked()
    {
        // Starts at index 1, so the first island's button is never changed here and keeps its
        // scene setup; playable islands show "TextPlay", locked ones show "Text" and "Unlock".
        for (int i = 1; i < islandsTriggers.Length; i++)
        {
            if (islandsTriggers[i])
            {
                islands[i].interactable = true;
                islands[i].transform.FindChild("Text").gameObject.SetActive(false);
                islands[i].transform.FindChild("Unlock").gameObject.SetActive(false);
                islands[i].transform.FindChild("TextPlay").gameObject.SetActive(true);
            }
            else
            {
                islands[i].interactable = false;
                islands[i].transform.FindChild("Text").gameObject.SetActive(true);
                islands[i].transform.FindChild("Unlock").gameObject.SetActive(true);
                islands[i].transform.FindChild("TextPlay").gameObject.SetActive(false);
            }
        }
    }

    public void LoadIsland(int islandNumber)
    {
        // For example, islandNumber 3 loads the scene named "island3".
        SceneManager.LoadScene("island" + islandNumber);
    }

    public void UnlockIsland(int islandNumber)
    {
        islandClicked = islandNumber;
            // A bought island becomes playable: notification, sound, saved key, and an immediate
            // button refresh through islandsTriggers[islandNumber-1].
            if (PlayerPrefs.HasKey("UnlockedIsland" + islandNumber))
            {
                ShowMeNotification(STRING_NOTIFICATION_ISLANDUNLOCKED, 2.0f);
                SfxManager.Instance.PlayGUIIslandUnlock();
                PlayerPrefs.SetString("Island" + islandNumber.ToString(), "true");
                islandsTriggers[islandNumber-1] = true;
                SetIslandsLocked();
            }
            else
            {
                ShowBuyIslandPanel();
            }
    }

    private void ShowBuyIslandPanel()
    {
        buyIslandPanel.SetActive(true);
    }

    public void CloseBuyIslandPanel()
    {
        buyIslandPanel.SetActive(false);
    }

    public void CloseTutorial()
    {
        tutorialPanel.SetActive(false);
    }

    /// <summary>
    /// Returns the new direction: at 0.98 or above it turns downward with unmirrored scale, at 0.02
    /// or below upward with the x scale set to -1; in between it returns forward unchanged.
    /// </summary>
    public bool ChangeFloatDirection(Slider path, Image handleImg, bool forward)
    {
        if (path.value >= 0.98f)
        {
            handleImg.transform.localScale = new Vector3(1f, 1f, 1f);
            forward = false;
        }
        else if (path.value <= 0.02f)
        {
            handleImg.transform.localScale = new Vector3(-1f, 1f, 1f);
            forward = true;
        }
        return forward;
    }

    public void PlayButtonSound()
    {
        SfxManager.Instance.PlayGUITouch();
    }

    public void IAP_BuyUnlockIsland()
    {
        // Only islands 2–5 have a purchase; any other islandClicked value does nothing.
        switch (islandClicked)
        {
            case 2:
                PurchaseManager.Instance.BuyUnlockIsland2();
                break;
            case 3:
                PurchaseManager.Instance.BuyUnlockIsland3();
                break;
            case 4:
                PurchaseManager.Instance.BuyUnlockIsland4();
                break;
            case 5:
                PurchaseManager.Instance.BuyUnlockIsland5();
                break;
        }
    }

    public void IAP_BuyUnlockIsland2_Answer()
    {
        // The bought key is saved first so UnlockIsland takes its unlock branch instead of
        // reopening the buy panel.
        PlayerPrefs.SetString("UnlockedIsland2", "true");
        UnlockIsland(2);
    }

    public void IAP_BuyUnlockIsland3_Answer()
    {
        PlayerPrefs.SetString("UnlockedIsland3", "true");
        UnlockIsland(3);
    }

    public void IAP_BuyUnlockIsland4_Answer()
    {
        PlayerPrefs.SetString("UnlockedIsland4", "true");
        UnlockIsland(4);
    }

    public void IAP_BuyUnlockIsland5_Answer()
    {
        PlayerPrefs.SetString("UnlockedIsland5", "true");
        UnlockIsland(5);
    }
}
