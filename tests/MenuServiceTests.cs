// The island map, the title screen and the persistent services (music, sound, leaderboards, banner,
// log viewer, spinner), through the example's scenes.
using System.Globalization;
using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using SmartLocalization;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// GameTest has already loaded preload and waited one second, so each test starts on the island map
/// that Map() finds.
/// </summary>
public class MenuServiceTests : GameTest
{
    /// <summary>
    /// The leaderboard id that the host log lines report scores under.
    /// </summary>
    private const string Board = "YOUR_LEADERBOARD_ID";

    private static MainMenuManager Map()
    {
        return Object.FindObjectOfType<MainMenuManager>();
    }

    private static Button[] Islands()
    {
        // The map's buttons in island order: index 0 is island 1.
        return Field<Button[]>(Map(), "islands");
    }

    private static AudioSource Music()
    {
        return Field<AudioSource>(AudioManager.instance, "musicAudioSource");
    }

    private static string[] Frame()
    {
        Engine.Frame();
        // Drains after the frame, so each call returns only the lines not drained before.
        return HostLog.Drain();
    }

    private static PlayMenuManager TitleScreen()
    {
        // "play" is the title screen scene.
        SceneManager.LoadScene("play");
        Engine.Frame();
        return Object.FindObjectOfType<PlayMenuManager>();
    }

    /// <summary>A new run of the program: the save file read again, then preload.</summary>
    private static void NextRun()
    {
        PlayerPrefs.Save();
        // Assigning the path to itself makes PlayerPrefs read the file again, so the next run sees
        // only what Save wrote.
        PlayerPrefs.filePath = PlayerPrefs.filePath;
        Engine.Reset();
        SceneManager.LoadScene("preload");
        // One frame after preload the map has not started yet; callers that need it wait a second.
        Engine.Frame();
    }

    [Fact]
    public void IslandMapPlaysMenuMusicLocksIslandsDriftsMarkersAndTypesTheTutorialOnce()
    {
        MainMenuManager map = Map();
        Assert.Equal("mainMenuThemeMusic", Music().clip.name);
        // The map plays the menu theme; only island 1 is playable, and the others show their
        // Unlock marker.
        Assert.True(Music().isPlaying);
        Assert.True(Islands()[0].interactable);
        Assert.All(Islands().Skip(1), b => Assert.False(b.interactable));
        Assert.All(Islands().Skip(1), b => Assert.True(b.transform.Find("Unlock").gameObject.activeSelf));

        GameObject tutorial = Field<GameObject>(map, "tutorialPanel");
        Text typed = tutorial.transform.Find("Text").GetComponent<Text>();
        Assert.True(tutorial.activeSelf);
        Assert.StartsWith("Welcome", typed.text);
        // The tutorial text is typed a few letters at a time: under 40 characters at first, all of
        // it after 7 seconds.
        Assert.True(typed.text.Length < 40);
        Engine.Wait(7f);
        Assert.Equal(LanguageManager.Instance.GetTextValue("STRING_TUTORIAL_MAINMENU"), typed.text);
        map.CloseTutorial();
        Assert.False(tutorial.activeSelf);

        Slider[] paths = Enumerable.Range(1, 5).Select(i => Field<Slider>(map, "path" + i)).ToArray();
        foreach (Slider p in paths) p.value = 0.5f;
        Engine.Wait(1f);
        // Each path marker moves 0.05 a second in its own direction: 0.5 becomes 0.55 going
        // forward or 0.45 going back.
        for (int i = 0; i < 5; i++) Assert.Equal(Field<bool>(map, "path" + (i + 1) + "forward") ? 0.55f : 0.45f, paths[i].value, 3);
        paths[0].value = 0.99f;
        Engine.Wait(1f);
        Assert.False(Field<bool>(map, "path1forward"));
        // A marker going forward at 0.99 passes the end and turns back, so one second later it is
        // at 0.94.
        Assert.Equal(0.94f, paths[0].value, 3);
        paths[0].value = 0.01f;
        Engine.Wait(1f);
        Assert.True(Field<bool>(map, "path1forward"));
        // At 0.01 it turns forward again (0.06), and its image is flipped on x.
        Assert.Equal(0.06f, paths[0].value, 3);
        Assert.Equal(-1f, Field<Image>(map, "path1Img").transform.localScale.x);

        // An island once played is playable; the tutorial does not come back; Polish from the machine.
        Island(2);
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("pl-PL");
            SceneManager.LoadScene("menu");
            Engine.Frame();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        // The map reloaded under a Polish culture takes its texts from the Polish strings.
        Assert.StartsWith("Witaj, kupcze!", Field<string>(Map(), "STRING_TUTORIAL_MAINMENU"));
        // Island 2, once played, is playable, and the tutorial is not shown again.
        Assert.False(Field<GameObject>(Map(), "tutorialPanel").activeSelf);
        Assert.True(Islands()[1].interactable);
        Assert.True(Islands()[1].transform.Find("TextPlay").gameObject.activeSelf);
        Assert.All(Islands().Skip(2), b => Assert.False(b.interactable));
    }

    [Fact]
    public void UnlockIslandWithItsMapFoundUnlocksItAndWithoutItOpensTheBuyPanel()
    {
        // The store already holds island 3's receipt, so UnlockIsland(3) unlocks it with no
        // purchase.
        UnityPurchasing.TestGiveReceipt("unlockisland3");
        SceneManager.LoadScene("menu");
        Frame();
        MainMenuManager map = Map();
        map.UnlockIsland(3);
        string[] shown = Frame();
        Assert.Equal("New island unlocked!", Field<GameObject>(map, "console").GetComponent<Text>().text);
        Assert.Contains("sound: play guiIslandUnlockClip volume 1 pitch 1", shown);
        Assert.True(Islands()[2].interactable);

        GameObject buyPanel = Field<GameObject>(map, "buyIslandPanel");
        // Island 4 has no receipt, so UnlockIsland opens the buy panel instead.
        map.UnlockIsland(4);
        Assert.True(buyPanel.activeSelf);
        map.IAP_BuyUnlockIsland();
        // The purchase is unpaid and fails; the failure is logged, and no unlock key is saved.
        Assert.Contains("log: OnPurchaseFailed: FAIL. Product: unlockisland4, PurchaseFailureReason: PaymentDeclined", Frame());
        Assert.False(PlayerPrefs.HasKey("UnlockedIsland4"));
        Assert.False(Islands()[3].interactable);
        map.CloseBuyIslandPanel();
        Assert.False(buyPanel.activeSelf);

        NextRun();
        Engine.Wait(1f);
        // After a new run island 3 stays unlocked and island 4 stays locked.
        Assert.True(Islands()[2].interactable);
        Assert.False(Islands()[3].interactable);
    }

    [Fact]
    public void LoadIslandOpensThatIsland()
    {
        GameManager gm = Island(3);
        Assert.Equal("island3", SceneManager.GetActiveScene().name);
        Assert.Same(gm, Object.FindObjectOfType<GameManager>());
        Assert.Equal("5000", Shown("GoldText"));
        // The Island3 key marks the island as played.
        Assert.True(PlayerPrefs.HasKey("Island3"));
        Assert.Equal("mainThemeMusic", Music().clip.name);
        Assert.True(Music().isPlaying);
    }

    [Fact]
    public void TitleScreenSetsLanguageMusicIconsCreditsLeaderboardsAndOpensTheMap()
    {
        PlayMenuManager title;
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // The title screen picks its language while the culture is Polish; the culture is put
            // back at once.
            CultureInfo.CurrentCulture = new CultureInfo("pl-PL");
            title = TitleScreen();
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Assert.Equal("Nowa wyspa odblokowana!", LanguageManager.Instance.GetTextValue("STRING_NOTIFICATION_ISLANDUNLOCKED"));
        Assert.Equal("mainThemeMusic", Music().clip.name);
        Assert.True(Music().isPlaying);
        // Unmuted buttons show at full alpha.
        Assert.Equal(1f, Field<Image>(title, "musicButton").color.a);
        Assert.Equal(1f, Field<Image>(title, "soundButton").color.a);

        GameObject credits = Field<GameObject>(title, "creditsPanel");
        title.ShowCredits();
        Assert.True(credits.activeSelf);
        // The credits button toggles the panel.
        title.ShowCredits();
        Assert.False(credits.activeSelf);
        title.ShowLeaderboards();
        // No profit was reported yet, so the best score is 0.
        Assert.Contains("leaderboard " + Board + ": best 0", Frame());

        // Starting the game loads the island map and switches to its music.
        title.PlayGame();
        Frame();
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        Assert.Equal("mainMenuThemeMusic", Music().clip.name);
    }

    [Fact]
    public void EscapeQuitsFromTheMapAndFromTheTitleScreen()
    {
        Engine.PressKey(KeyCode.Escape);
        Assert.Contains("quit", Frame());
        // Escape on the map asks to quit and logs it.
        Assert.True(Application.quitRequested);

        // After a reset the quit request is clear again, and the title screen handles Escape the
        // same way.
        Engine.Reset();
        SceneManager.LoadScene("preload");
        Engine.Wait(1f);
        TitleScreen();
        Assert.False(Application.quitRequested);
        Engine.PressKey(KeyCode.Escape);
        Assert.Contains("quit", Frame());
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void MuteTogglesDimTheIconsSilenceMusicAndEffectsAndResume()
    {
        PlayMenuManager title = TitleScreen();
        Engine.Wait(1f);
        HostLog.Drain();
        // With sound muted, the button sound and the battle loop produce no log lines; muting
        // music only pauses the theme.
        title.MuteMusic();
        title.MuteSound();
        title.PlayButtonSound();
        SfxManager.Instance.PlayBattleLoop();
        Assert.Equal(new[] { "sound: pause mainThemeMusic" }, Frame());
        Assert.Equal(0.5f, Field<Image>(title, "musicButton").color.a);
        Assert.Equal(0.5f, Field<Image>(title, "soundButton").color.a);
        Assert.Equal(1, PlayerPrefs.GetInt("musicmuted"));
        Assert.Equal(1, PlayerPrefs.GetInt("soundmuted"));
        // The music is paused, not stopped: its time stays where it was, past 0.9 seconds.
        Assert.True(Music().time > 0.9f);
        title.MuteMusic();
        // Unmuting resumes the same clip, looping at volume 0.5.
        Assert.Equal(new[] { "sound: resume mainThemeMusic (loop) volume 0.5 pitch 1" }, Frame());
        Assert.Equal(1f, Field<Image>(title, "musicButton").color.a);
        // Muted again, and the setting stays muted on the island.
        title.MuteMusic();

        // Still muted on an island, where the pause menu's toggle starts the island's music.
        title.PlayGame();
        Engine.Frame();
        GameMenu menu = Island(1).GetComponent<GameMenu>();
        Assert.False(Music().isPlaying);
        Assert.Equal(0.5f, Field<Image>(menu, "musicButton").color.a);
        Assert.Equal(0.5f, Field<Image>(menu, "soundButton").color.a);
        menu.ShowMenu();
        HostLog.Drain();
        menu.MuteMusic();
        // On the island the pause menu's toggle starts the island's theme.
        Assert.Equal(new[] { "sound: play mainThemeMusic (loop) volume 0.5 pitch 1" }, Frame());
        Assert.Equal(1f, Field<Image>(menu, "musicButton").color.a);

        // A battle loop asked for while muted never started; one started with sound on and ended
        // after muting is stopped.
        menu.MuteSound();
        // MuteSound toggles: this first call turns sound on.
        Assert.Equal(1f, Field<Image>(menu, "soundButton").color.a);
        SfxManager.Instance.StopBattleLoopClip();
        // This battle loop starts while sound is on. The next MuteSound mutes it, and stopping it
        // is still logged.
        SfxManager.Instance.PlayBattleLoop();
        menu.MuteSound();
        menu.Resume();
        HostLog.Drain();
        SfxManager.Instance.StopBattleLoopClip();
        // The error sound while muted is silent, so only the stop line appears.
        SfxManager.Instance.PlayGUIError();
        Assert.Equal(new[] { "sound: stop battleLoop" }, Frame());
        AudioManager.instance.StopMusic();
        Assert.Equal(new[] { "sound: stop mainThemeMusic" }, Frame());
    }

    [Fact]
    public void SoundEffectsPlayTheirClipsThroughThePool()
    {
        SfxManager sfx = SfxManager.Instance;
        // Seed 3 fixes the random pitches of the touch sound.
        UnityEngine.Random.InitState(3);
        sfx.PlayGUITouch();
        float first = Field<AudioSource>(sfx, "currentAudioSource").pitch;
        sfx.PlayGUITouch();
        float second = Field<AudioSource>(sfx, "currentAudioSource").pitch;
        Assert.NotEqual(first, second);
        Assert.InRange(first, 0.9f, 1.1f);
        Assert.InRange(second, 0.9f, 1.1f);

        sfx.PlayGUIError();
        AudioSource error = Field<AudioSource>(sfx, "currentAudioSource");
        Assert.Equal("guiErrorClip", error.clip.name);
        // The error sound plays at pitch 1, with no random pitch.
        Assert.Equal(1f, error.pitch);
        sfx.PlayGUIIslandUnlock();
        Assert.Equal("guiIslandUnlockClip", Field<AudioSource>(sfx, "currentAudioSource").clip.name);

        sfx.PlayBattleLoop();
        AudioSource loop = Field<AudioSource>(sfx, "currentAudioSource");
        // After four sounds taken from pool sources 1 to 4, the loop takes the next one, 5.
        Assert.Equal("audio pool 5", loop.name);
        Assert.True(loop.isPlaying && loop.loop);
        Assert.Equal("battleLoop", loop.clip.name);
        sfx.StopBattleLoopClip();
        Assert.False(loop.isPlaying);
        Assert.Contains("sound: stop battleLoop", Frame());
    }

    [Fact]
    public void LeaderboardsSignInReportTheProfitAndReportItAgainEveryThirtySeconds()
    {
        Assert.True(PlayGamesPlatform.Instance.localUser.authenticated);
        // Preload has already signed in and saved that it did.
        Assert.Equal(1, PlayerPrefs.GetInt("wasloggedbefore"));
        GameManager gm = Island(1);
        Stats stats = gm.GetComponent<Stats>();
        stats.SetOverallProfit(1234, false);
        // Showing the leaderboards reports the current profit first.
        gm.ShowLeaderboards();
        Assert.Contains("leaderboard " + Board + ": best 1234", Frame());
        stats.SetOverallProfit(2500, false);
        // A new profit is not reported at once: it is still 1234 after 28 more seconds and 2500
        // after 1.5 more, the thirty-second report.
        Engine.Wait(28f);
        Assert.Equal(1234, PlayGamesPlatform.Instance.BestScore(Board));
        Engine.Wait(1.5f);
        Assert.Equal(2500, PlayGamesPlatform.Instance.BestScore(Board));
    }

    [Fact]
    public void BannerShowsUntilRemovalIsBoughtAndTheLayoutFollowsIt()
    {
        // The banner is shown from preload, and the island uses the banner layout.
        Assert.True(BannerView.Last.IsShown);
        GameManager gm = Island(1);
        Transform market = Field<GameObject>(gm, "marketplacePanel").transform;
        Assert.True(gm.ShowingBanner);
        Assert.True(market.Find("ScrollViewBanner").gameObject.activeSelf);
        // Each simulated banner event toggles the banner and swaps the marketplace layout.
        AdMobBanner.instance.TMP_SimulateBanner();
        Assert.False(gm.ShowingBanner);
        Assert.True(market.Find("ScrollViewNoBanner").gameObject.activeSelf);
        Assert.False(market.Find("ScrollViewBanner").gameObject.activeSelf);
        AdMobBanner.instance.TMP_SimulateBanner();
        Assert.True(market.Find("ScrollViewBanner").gameObject.activeSelf);

        // An unpaid removal purchase leaves the banner shown.
        PurchaseManager.Instance.BuyRemoveBanner();
        Assert.True(BannerView.Last.IsShown);
        UnityPurchasing.TestPays = true;
        // A paid one hides the banner, switches to the no-banner layout and logs it.
        PurchaseManager.Instance.BuyRemoveBanner();
        Assert.False(BannerView.Last.IsShown);
        Assert.False(gm.ShowingBanner);
        Assert.True(market.Find("ScrollViewNoBanner").gameObject.activeSelf);
        Assert.Contains("banner hidden", Frame());

        NextRun();
        Engine.Wait(1f);
        // The receipt survives the new run, so no banner view is created and the island shows
        // none.
        Assert.Null(Field<BannerView>(AdMobBanner.instance, "bannerView"));
        Assert.False(Island(1).ShowingBanner);
    }

    [Fact]
    public void ReporterGUIDrawsTheNewLogLinesEachFrame()
    {
        HostLog.Drain();
        PurchaseManager.Instance.BuyGoldTier1();
        // The log lines appear only when the reporter draws them in the next frame.
        Assert.DoesNotContain(HostLog.Drain(), l => l.StartsWith("log:"));
        Assert.Equal(new[] { "log: Purchasing product: goldtier1", "log: OnPurchaseFailed: FAIL. Product: goldtier1, PurchaseFailureReason: PaymentDeclined" }, Frame());
        // Each line is drawn once, so the frame after that is empty.
        Assert.Empty(Frame());
    }

    [Fact]
    public void SpinnerTurnsAHundredDegreesASecondAboutY()
    {
        Engine.Reset();
        SceneManager.LoadScene("preload");
        Engine.Frame();
        Transform spinner = GameObject.Find("Spinner").transform;
        float start = spinner.eulerAngles.y;
        Engine.Wait(0.4f);
        // At 100 degrees a second, 0.4 seconds turns it 40 degrees about y, and x and z stay 0.
        Assert.Equal(start + 40f, spinner.eulerAngles.y, 3);
        Assert.Equal(0f, spinner.eulerAngles.x);
        Assert.Equal(0f, spinner.eulerAngles.z);
    }

    // The rules that the menus and services rest on.

    [Fact]
    public void AutoSignInOnlyOnTheFirstRunOrAfterASuccess()
    {
        // A run after a successful sign-in signs in again.
        NextRun();
        Assert.True(PlayGamesPlatform.Instance.localUser.authenticated);

        PlayerPrefs.SetInt("wasloggedbefore", 0);
        NextRun();
        Engine.Wait(1f);
        // With the saved flag at 0, the new run does not sign in on its own.
        Assert.False(PlayGamesPlatform.Instance.localUser.authenticated);
        HostLog.Drain();
        LeaderboardsManager.instance.ShowLeaderBoardUI();
        // The first call signs in instead of showing the board and saves the flag; the second call
        // shows the board.
        Assert.DoesNotContain(Frame(), l => l.StartsWith("leaderboard"));
        Assert.True(PlayGamesPlatform.Instance.localUser.authenticated);
        Assert.Equal(1, PlayerPrefs.GetInt("wasloggedbefore"));
        LeaderboardsManager.instance.ShowLeaderBoardUI();
        Assert.Contains("leaderboard " + Board + ": best 0", Frame());
    }

    [Fact]
    public void AudioPoolHandsOutItsTwentySourcesInTurn()
    {
        AudioSourcePoolManager pool = AudioSourcePoolManager.Instance;
        // Next starts at source 1 and wraps after 19 back to 0, so the 21st call is source 1
        // again.
        string[] names = Enumerable.Range(0, 21).Select(i => pool.Next().name).ToArray();
        Assert.Equal("audio pool 1", names[0]);
        Assert.Equal("audio pool 19", names[18]);
        Assert.Equal("audio pool 0", names[19]);
        Assert.Equal("audio pool 1", names[20]);
        // The pool holds exactly 20 sources.
        Assert.Equal(20, pool.GetComponentsInChildren<AudioSource>().Count(s => s.name.StartsWith("audio pool")));
    }

    [Fact]
    public void MuteStateIsReadBackFromTheSavedSettingInTheNextRun()
    {
        AudioManager.instance.MuteMusic(true);
        AudioManager.instance.MuteSound(true);
        NextRun();
        // The next run reads both mute settings back from the save.
        Assert.True(AudioManager.instance.IsMusicMuted());
        Assert.True(AudioManager.musicMuted && AudioManager.soundMuted);
        Engine.Wait(1f);
        Assert.Equal("mainMenuThemeMusic", Music().clip.name);
        Assert.False(Music().isPlaying);
        // The menu clip is set but not playing, at volume 0.
        Assert.Equal(0f, Music().volume);
        GameMenu menu = Island(1).GetComponent<GameMenu>();
        Assert.Equal(0.5f, Field<Image>(menu, "musicButton").color.a);
        Assert.False(Music().isPlaying);
        HostLog.Drain();
        SfxManager.Instance.PlayGUITouch();
        SfxManager.Instance.PlayBattleLoop();
        menu.MuteMusic();
        // The touch sound and the battle loop stay silent, and the music toggle starts the
        // island's theme.
        Assert.Equal(new[] { "sound: play mainThemeMusic (loop) volume 0.5 pitch 1" }, Frame());

        // Unmuted in the save: preload (index 0) starts no music, the map starts its own.
        NextRun();
        // That toggle saved music as unmuted while sound stays muted. Preload starts no music, and
        // the map then starts its own.
        Assert.False(AudioManager.musicMuted);
        Assert.True(AudioManager.soundMuted);
        Assert.False(Music().isPlaying);
        Engine.Wait(1f);
        Assert.Equal("mainMenuThemeMusic", Music().clip.name);
        Assert.True(Music().isPlaying);
    }

    [Fact]
    public void APaidIslandPurchaseUnlocksTheIslandAndKeepsIt()
    {
        MainMenuManager map = Map();
        map.IAP_BuyUnlockIsland();
        // With no island chosen, the buy call starts no purchase.
        Assert.DoesNotContain(Frame(), l => l.Contains("Purchasing"));
        UnityPurchasing.TestPays = true;
        map.UnlockIsland(5);
        Assert.True(Field<GameObject>(map, "buyIslandPanel").activeSelf);
        Assert.False(Islands()[4].interactable);
        map.IAP_BuyUnlockIsland();
        string[] shown = Frame();
        // The paid purchase unlocks island 5, plays the unlock clip and saves its key, while
        // islands 2 to 4 stay locked.
        Assert.Contains("log: ProcessPurchase: PASS. Product: unlockisland5", shown);
        Assert.Contains("sound: play guiIslandUnlockClip volume 1 pitch 1", shown);
        Assert.True(PlayerPrefs.HasKey("UnlockedIsland5"));
        Assert.True(Islands()[4].interactable);
        Assert.True(Islands()[4].transform.Find("TextPlay").gameObject.activeSelf);
        Assert.All(Islands().Skip(1).Take(3), b => Assert.False(b.interactable));

        UnityPurchasing.TestPays = false;
        NextRun();
        Engine.Wait(1f);
        Assert.True(Islands()[4].interactable);
        Map().UnlockIsland(5);
        // In the next run, unpaid, island 5 is still playable, and UnlockIsland(5) no longer opens
        // the buy panel.
        Assert.False(Field<GameObject>(Map(), "buyIslandPanel").activeSelf);
    }
}
