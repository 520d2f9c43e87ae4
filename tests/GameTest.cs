// Shared start of every test: a fresh engine and an empty save file, the example's build settings,
// the preload scene, then the island map.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    private readonly string prefs = Path.Combine(Path.GetTempPath(), "test-" + Guid.NewGuid() + ".prefs.json");

    protected GameTest()
    {
        Engine.Reset();
        PlayerPrefs.filePath = prefs;
        UnityPurchasing.TestReset();
        UnityEngine.Random.InitState(7);
        Program.BuildSettings();
        SceneManager.LoadScene("preload");
        Engine.Wait(1f);
    }

    public void Dispose()
    {
        Engine.Reset();
        UnityPurchasing.TestReset();
        File.Delete(prefs);
    }

    /// <summary>Opens island n from the map, as its button does, and lets it start.</summary>
    protected GameManager Island(int n)
    {
        GameObject.FindObjectOfType<MainMenuManager>().LoadIsland(n);
        Engine.Frame();
        return GameManager.instance;
    }

    protected static T Field<T>(object owner, string name)
    {
        return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
    }

    protected static void SetField(object owner, string name, object value)
    {
        owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).SetValue(owner, value);
    }

    protected static GameObject Named(string name)
    {
        return GameObject.FindObjectsOfType<GameObject>(true).First(go => go.name == name);
    }

    protected static string Shown(string name)
    {
        return Named(name).GetComponent<Text>().text;
    }
}
