/*
 * Runs the start menu: it sets the language from the system language, starts music, and tints the
 * music and sound buttons to show whether each is muted. The buttons toggle mute through
 * AudioManager, open leaderboards or credits, or load the "menu" scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using SmartLocalization;
using UnityEngine.UI;

public class PlayMenuManager : MonoBehaviour
{
    [SerializeField]
    Image soundButton, musicButton;

    [SerializeField]
    private GameObject creditsPanel;

    void Start()
    {
        // Polish systems get "pl"; all others get "en".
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
        LanguageManager.Instance.ChangeLanguage(lang);

        AudioManager.instance.PlayMusic();

        // Stored mute flags are read as ints: 1 or more draws the button at half opacity, anything
        // else at full opacity.
        if (PlayerPrefs.GetInt("musicmuted") >= 1) { musicButton.color = new Color(1f, 1f, 1f, 0.5f); }
        else { musicButton.color = new Color(1f, 1f, 1f, 1f); }

        if (PlayerPrefs.GetInt("soundmuted") >= 1) { soundButton.color = new Color(1f, 1f, 1f, 0.5f); }
        else { soundButton.color = new Color(1f, 1f, 1f, 1f); }
    }

    public void MuteMusic()
    {
        // The current state comes from AudioManager, and the button tint is updated to match the
        // new state.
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

    public void PlayGame()
    {
        SceneManager.LoadScene("menu");
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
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

    public void ShowCredits()
    {
        // Each call flips the credits panel between shown and hidden.
        if(creditsPanel.activeSelf)
        {
            creditsPanel.SetActive(false);
        }
        else
        {
            creditsPanel.SetActive(true);
        }
    }

}
