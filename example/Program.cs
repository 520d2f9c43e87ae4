// The host's part: the build settings (each scene's builder makes what the scene holds, setting only
// what the engine stand-in's rules cannot give) and a console loop that reads one command a line,
// runs a frame and prints what changed on the screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static void Main()
    {
        BuildSettings();
        Run(() => SceneManager.LoadScene("preload"));
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length > 0 && !line.StartsWith("#")) Run(() => Command(line));
        }
        // A phone's app goes to the background before it is closed, so the game saves.
        if (!Application.quitRequested) Engine.Pause(false);
        PlayerPrefs.Save();
    }

    public static void BuildSettings()
    {
        SceneManager.AddToBuildSettings("preload", Preload);
        for (int i = 1; i <= 5; i++) SceneManager.AddToBuildSettings("island" + i, Island);
        SceneManager.AddToBuildSettings("menu", () => Set(new GameObject("MainMenu").AddComponent<MainMenuManager>(), "islands",
            Enumerable.Range(1, 5).Select(i => Child(GameObject.Find("MainMenu"), "Island" + i).AddComponent<Button>()).ToArray()));
        SceneManager.AddToBuildSettings("play", () => new GameObject("PlayMenu").AddComponent<PlayMenuManager>());
    }

    static void Preload()
    {
        new GameObject("Preload").AddComponent<Preload>();
        GameObject keep = new GameObject("Persistent");
        keep.AddComponent<DontDestroy>();
        keep.AddComponent<Reporter>();
        keep.AddComponent<ReporterGUI>();
        keep.AddComponent<AudioSource>();
        keep.AddComponent<AudioManager>();
        keep.AddComponent<SfxManager>();
        keep.AddComponent<AudioSourcePoolManager>();
        keep.AddComponent<LeaderboardsManager>();
        keep.AddComponent<AdMobBanner>();
        keep.AddComponent<PurchaseManager>();
        new GameObject("Spinner").AddComponent<Rotate>();
    }

    // Town places on the map: a few units apart, so that trips take 1 to about 11 days.
    static readonly float[,] townPlaces = { { 0f, 0f }, { 1.5f, 0.5f }, { 3f, -1f }, { 4.5f, 1.5f }, { 6f, -0.5f }, { 7.5f, 2f }, { 9f, 0f }, { 2f, 3.5f }, { 5f, 4f }, { 8f, 5f }, { 10.5f, 3f } };

    static void Island()
    {
        GameObject root = new GameObject("GameManager");
        root.AddComponent<Stats>();
        GameManager gm = root.AddComponent<GameManager>();
        root.AddComponent<GameMenu>();
        new GameObject("Canvas");
        string[] goods = GameManager.goodsRespectively;
        Transform mapPanel = Get<GameObject>(gm, "mapPanel").transform;
        Transform map = mapPanel.Find("Map");
        map.gameObject.SetActive(true);
        for (int i = 0; i < 11; i++)
        {
            GameObject town = Child(map.gameObject, "Town" + (i + 1));
            town.SetActive(true);
            town.tag = "Town";
            town.transform.localPosition = new Vector3(townPlaces[i, 0], townPlaces[i, 1], 0f);
            town.AddComponent<Image>();
            Child(town, "Text").AddComponent<Text>();
        }
        foreach (string suffix in new[] { "Info", "InfoBanner" })
            Set(gm, suffix == "Info" ? "townPanels" : "townPanelsBanner", Enumerable.Range(1, 11).Select(i =>
            {
                Transform panel = mapPanel.Find("Town" + i + suffix);
                foreach (string good in goods) panel.Find("ScrollView/ScrollRect/" + good);
                return panel.gameObject;
            }).ToArray());
        Transform hire = Get<GameObject>(gm, "mercenariesPanel").transform.Find("HireNew");
        Set(gm, "mercenariesToHire", Enumerable.Range(1, 5).Select(i => hire.Find("Mercenary" + i).gameObject).ToArray());
        Transform market = Get<GameObject>(gm, "marketplacePanel").transform;
        Child(market.gameObject, "ActualTownName").AddComponent<Text>();
        foreach (string view in new[] { "ScrollViewNoBanner", "ScrollViewBanner" })
        {
            foreach (string good in goods) market.Find(view + "/ScrollPanel/" + good + "/Image");
            // The ten slots that unlock with profit are the goods after the first four.
            Set(gm, view == "ScrollViewBanner" ? "merchandisesBanner" : "merchandises", goods.Skip(4).Select(good => market.Find(view + "/ScrollPanel/" + good).gameObject).ToArray());
        }
        foreach (string panel in new[] { "itemsPanel", "itemsPanelBanner" })
            Set(gm, panel == "itemsPanel" ? "UIItemsSlots" : "UIItemsSlotsBanner", Enumerable.Range(1, 10).Select(i => Get<GameObject>(gm, panel).transform.Find("Item" + i).gameObject).ToArray());
        Get<Image>(gm, "actualCaravanImage").sprite = new Sprite("caravan1");
        Get<Text>(gm, "goldText").transform.SetParent(Child(root, "GoldBar").transform);
        GameObject travel = Get<GameObject>(gm, "travelPanel");
        travel.AddComponent<Slider>().onValueChanged.AddListener(value => gm.OnSliderValueChanged());
        // Each encounter opens on its question step.
        for (int i = 1; i <= 5; i++) Child(travel.transform.Find("Accident0" + i).gameObject, "First");
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    static T Get<T>(object owner, string field)
    {
        return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(owner);
    }

    static void Set(object owner, string field, object value)
    {
        owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(owner, value);
    }

    /// <summary>Runs one command and a frame, then prints what changed on the screen.</summary>
    public static void Run(Action command)
    {
        int scene = SceneManager.GetActiveScene().buildIndex;
        Dictionary<GameObject, bool> shown = GameObject.FindObjectsOfType<GameObject>(true).ToDictionary(go => go, go => go.activeSelf);
        Dictionary<Text, string> texts = GameObject.FindObjectsOfType<Text>(true).ToDictionary(t => t, t => t.text);
        try
        {
            command();
        }
        catch (Exception e)
        {
            Console.WriteLine("error: " + (e.GetBaseException().Message));
        }
        Engine.Frame();
        if (SceneManager.GetActiveScene().buildIndex != scene) Console.WriteLine("scene " + SceneManager.GetActiveScene().name);
        foreach (Text t in GameObject.FindObjectsOfType<Text>(true))
            if (!texts.TryGetValue(t, out string old) ? t.text.Length > 0 : old != t.text)
                Console.WriteLine(PathOf(t.transform) + ": " + t.text.Replace("\n", " / "));
        foreach (KeyValuePair<GameObject, bool> pair in shown)
            if (pair.Key != null && pair.Key.activeSelf != pair.Value)
                Console.WriteLine((pair.Value ? "-" : "+") + PathOf(pair.Key.transform));
        foreach (GameObject go in GameObject.FindObjectsOfType<GameObject>(true))
            if (!shown.ContainsKey(go) && go.activeSelf) Console.WriteLine("+" + PathOf(go.transform));
        foreach (string line in HostLog.Drain()) Console.WriteLine(line);
    }

    static string PathOf(Transform t)
    {
        return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }

    static void Command(string line)
    {
        string[] words = line.Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : null;
        switch (words[0])
        {
            case "wait": Engine.Wait(float.Parse(arg, CultureInfo.InvariantCulture)); return;
            case "key": Engine.PressKey(Enum.Parse<KeyCode>(arg)); return;
            case "pause": Engine.Pause(); return;
            case "load": SceneManager.LoadScene(arg); return;
        }
        string[] call = words[0].Split('.');
        MonoBehaviour target = GameObject.FindObjectsOfType<MonoBehaviour>(true).FirstOrDefault(b => b.GetType().Name == call[0]);
        if (target == null) throw new ArgumentException("no " + call[0] + " in this scene");
        MethodInfo method = target.GetType().GetMethods().FirstOrDefault(m => m.Name == call[1] && m.GetParameters().Length == (arg == null ? 0 : 1));
        if (method == null) throw new ArgumentException("no button " + words[0] + (arg == null ? "" : " taking one argument"));
        object[] args = arg == null ? new object[0] : new[] { Argument(method.GetParameters()[0].ParameterType, arg) };
        Selectable button = ButtonOf(target, call[1], arg);
        if (call[1].StartsWith("IAP_") && call[1].EndsWith("_Answer")) Console.WriteLine("refused: " + words[0] + " is the store's answer to a purchase; only the store calls it");
        else if (button != null && !button.interactable) Console.WriteLine("refused: the button for " + line + " is not interactable");
        else method.Invoke(target, args);
    }

    /// <summary>The button a press comes from, where the game makes it non-interactable.</summary>
    static Selectable ButtonOf(MonoBehaviour target, string method, string arg)
    {
        switch (method)
        {
            case "LoadIsland": return Get<Button[]>(target, "islands")[int.Parse(arg) - 1];
            case "AcceptQT": return Get<GameObject>(target, "tavernPanel").transform.Find("Innkeeper/Transport/Button").GetComponent<Button>();
            case "AcceptQS": return Get<GameObject>(target, "tavernPanel").transform.Find("Innkeeper/Search/Button").GetComponent<Button>();
            case "Items": return Get<Button>(target, "items");
            case "EnchantedItems": return Get<Button>(target, "enchantedItems");
        }
        return null;
    }

    static object Argument(Type type, string arg)
    {
        if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
        {
            GameObject go = GameObject.FindObjectsOfType<GameObject>(true).FirstOrDefault(o => o.name == arg || PathOf(o.transform).EndsWith("/" + arg));
            if (go == null) throw new ArgumentException("no object " + arg + " in this scene");
            return type == typeof(GameObject) ? go : typeof(GameObject).GetMethod("GetComponent").MakeGenericMethod(type).Invoke(go, null);
        }
        return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }
}
