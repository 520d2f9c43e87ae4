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
