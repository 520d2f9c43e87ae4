/*
 * Checks start-up: the preload scene gives way to the menu between 0.4 and 0.6 seconds of waiting,
 * with the menu and audio managers present, and a new first island opens on its starting gold,
 * first date and empty cargo hold.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    [Fact]
    public void PreloadOpensTheIslandMapAfterHalfASecond()
    {
        Engine.Reset();
        SceneManager.LoadScene("preload");
        Engine.Wait(0.4f);
        Assert.Equal("preload", SceneManager.GetActiveScene().name);
        Engine.Wait(0.2f);
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        Assert.NotNull(Object.FindObjectOfType<MainMenuManager>());
        Assert.NotNull(AudioManager.instance);
    }
}

public class IslandStartTests : GameTest
{
    [Fact]
    public void ANewIslandShowsFiveThousandGoldAndTheFirstDay()
    {
        Island(1);
        Assert.Equal("island1", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("5000", Shown("GoldText"));
        Assert.Equal("Monday, 01/01", Shown("DateText"));
        Assert.Equal("0/30", Shown("CargoText"));
    }
}
