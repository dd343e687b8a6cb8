// The engine's part for the scripts in src/: registers the prefabs and the blank placeholder art as
// Resources, builds the Home, Game and Intro scenes with the objects the scripts look up, runs the
// frames, and takes the player's taps as typed commands, one a line on standard input.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// Reflection lookups for commands see only public members, both instance and static, including
    /// inherited ones; a static member works with the null target that a non-component type starts
    /// with.
    /// </summary>
    const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;

    public static void Main(string[] args)
    {
        // With invariant culture, parsing and printing use '.' as the decimal point on any
        // machine, so "wait 0.5" reads as half a second even where the local decimal separator is
        // a comma.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        string saves = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MobileGame");
        Launch(args.Length > 0 ? args[0] : saves);
        // Reads commands until input ends or Execute returns false, after "quit" or once the
        // engine has quit.
        for (string line; (line = Console.ReadLine()) != null && Execute(line);) { }
    }

    /// <summary>A fresh engine on that save folder, then one second of frames from the first scene.</summary>
    public static void Launch(string saveFolder, string firstScene = "Home")
    {
        // Reset comes first so that a second Launch keeps no objects, scenes or assets from the
        // one before.
        Engine.Reset();
        Directory.CreateDirectory(saveFolder);
        Application.persistentDataPath = saveFolder;
        Application.platform = RuntimePlatform.Android;
        // The plug-in's static state is not touched by Engine.Reset, so it is cleared here; a
        // handler left by an earlier launch would otherwise still fire.
        GooglePlayConnection.state = GPConnectionState.STATE_DISCONNECTED;
        GooglePlayConnection.ActionPlayerConnected = GooglePlayConnection.ActionPlayerDisconnected = null;
        GooglePlayManager.ActionLeaderboardsLoaded = null;

        var game = Prefab<GameManager>("GameManager");
        // Gives one threshold per level, appended to the list: with NbLevel 3 it gains 100, 200
        // and 300.
        for (int i = 0; i < game.NbLevel; i++)
            game.ScoreToUnlockNextLevel.Add(100 * (i + 1));
        Prefab<SaveManager>("SaveManager");
        var sound = Prefab<SoundManager>("SoundManager");
        sound.MenuAS = sound.gameObject.AddComponent<AudioSource>();
        sound.GameAS = sound.gameObject.AddComponent<AudioSource>();
        sound.WinAS = sound.gameObject.AddComponent<AudioSource>();
        sound.LookUpAS = sound.gameObject.AddComponent<AudioSource>();
        Prefab<GoogleServiceManager>("GoogleServiceManager");
        Prefab<UtilityManager>("UtilityManager");
        var server = Prefab<ServerManager>("ServerManager");
        server.GameID = 1;
        server.defaultAdNetwork = "admob";
        server.defaultMarketUrl = "market://details?id=com.example.game";
        Resources.Register("DefaultPromoPicture", new Texture2D(256, 256) { name = "DefaultPromoPicture" });
        Resources.Register("lockImage", new Texture2D(64, 64) { name = "lockImage" });

        // The order of the entries is the build index that Engine.Load uses: Home is 0, Game is 1
        // and Intro is 2. Intro builds nothing.
        Engine.Scenes.Add(("Home", BuildHome));
        Engine.Scenes.Add(("Game", BuildGame));
        Engine.Scenes.Add(("Intro", () => { }));
        Application.LoadLevel(firstScene);
        // With FrameTime 0.02, one second is 50 frames.
        Wait(1);
    }

    /// <summary>
    /// Makes a live root object and registers that same object as a resource under its name; unlike
    /// LevelButton, it is not taken out of the scene with Engine.Asset.
    /// </summary>
    static T Prefab<T>(string name) where T : Component, new()
    {
        var component = new GameObject(name).AddComponent<T>();
        Resources.Register(name, component.gameObject);
        return component;
    }

    static void BuildHome()
    {
        Make("InitScene").AddComponent<InitScene>();
        Canvas(GameManager.GameState.MainMenu);
        Canvas(GameManager.GameState.LevelMenu);
        Canvas(GameManager.GameState.ControlMenu);
        Make("ButtonMuteMusic").AddComponent<Button>();
        Make("ButtonMuteSound").AddComponent<Button>();
        Make("ToggleAutoConnect").AddComponent<Toggle>().isOn = true;
        Make("ConnectBt", null, "ConnectBt").AddComponent<Button>();
        Make("DisconnectBt", null, "DisconnectBt").AddComponent<Button>();
        Promo(Make("BtPromo", null, "PromoBt"));
        // Builds LevelItem1 through LevelItem18, each with a Button and a CanvasGroup.
        for (int i = 1; i <= 18; i++)
        {
            var item = Make("LevelItem" + i);
            item.AddComponent<Button>();
            item.AddComponent<CanvasGroup>();
        }

        var scroll = Make("LevelScroll");
        scroll.AddComponent<ScrollRect>();
        var grid = Make("LevelGrid", scroll.transform);
        grid.AddComponent<GridLayoutGroup>();
        var levels = grid.AddComponent<LevelSelectionManager>();
        levels.ScrollBarHorizontalComponent = Make("ScrollbarHorizontal").AddComponent<Scrollbar>();
        levels.ScrollBarVerticalComponent = Make("ScrollbarVertical").AddComponent<Scrollbar>();
        var button = Make("LevelButton");
        button.AddComponent<Button>();
        button.AddComponent<Image>();
        Make("LevelTitle", button.transform).AddComponent<Text>();
        // The names repeat (three "Star" and three "StarOK" children), so a lookup by name finds
        // only the first of each.
        foreach (var star in new[] { "Star", "Star", "Star", "StarOK", "StarOK", "StarOK" })
            Make(star, button.transform);
        // Detaching the button and its children makes it a template outside the scene: Find and
        // the frame loop no longer see it, and it serves only as the itemPrefab.
        levels.itemPrefab = Engine.Asset(button);
    }

    static void BuildGame()
    {
        Canvas(GameManager.GameState.Game);
        var black = Make("BlackPanel");
        black.AddComponent<Image>();
        black.AddComponent<CanvasGroup>();
        // The end and pause canvases are tagged, and each child carries a group tag and a fixed
        // local height, e.g. EndTitle at 200, BtNextLevel at -50 and BtPromoEnd at -250.
        var end = Make("EndCanvas", null, "EndCanvas").transform;
        Make("EndTitle", end, "UI_End", 200);
        Make("BtNextLevel", end, "UI_End", -50);
        Promo(Make("BtPromoEnd", end, "PromoBt", -250));
        var pause = Make("PauseCanvas", null, "PauseCanvas").transform;
        Make("PauseTitle", pause, "UI_Pause", 150);
        Make("BtResume", pause, "UI_Pause", -100);
        Make("BtPromoPause", pause, "Untagged", -300);
    }

    /// <summary>
    /// A new GameObject starts as a scene root; SetParent moves it under the parent. The local
    /// position is set after parenting, as height y.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, string tag = "Untagged", float y = 0)
    {
        var gameObject = new GameObject(name) { tag = tag };
        if (parent != null)
            gameObject.transform.SetParent(parent);
        gameObject.transform.localPosition = new Vector3(0, y, 0);
        return gameObject;
    }

    static void Canvas(GameManager.GameState state)
    {
        // The canvas is named after its state, e.g. "MainMenu", and its SmartAnimator shows it
        // only in that state.
        var canvas = Make(state.ToString());
        canvas.AddComponent<CanvasGroup>();
        canvas.AddComponent<SmartAnimator>().State = state;
    }

    static void Promo(GameObject button)
    {
        button.AddComponent<Button>();
        button.AddComponent<Image>();
    }

    static void Wait(float seconds)
    {
        // The frame count is rounded to the nearest even on a tie: 0.5 s gives 25 frames, while
        // 0.01 s gives Math.Round(0.5) = 0 and runs none. The loop stops early once the engine
        // quits.
        for (int frames = (int)Math.Round(seconds / Engine.FrameTime); frames > 0 && !Engine.HasQuit; frames--)
            Engine.Frame();
    }

    /// <summary>Runs one command, then one frame (wait runs its own); false once the player ends.</summary>
    public static bool Execute(string line)
    {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // A blank line runs no frame.
        if (words.Length == 0)
            return true;
        try
        {
            switch (words[0])
            {
                case "quit":
                    // Ends without running a frame.
                    return false;
                case "wait":
                    Wait(float.Parse(words[1]));
                    // Wait ran its own frames, so no trailing frame is added.
                    return !Engine.HasQuit;
                case "key":
                    // Enum.Parse is case-sensitive, e.g. "key Escape". The key counts only for the
                    // next frame, because Frame clears the keys at its end.
                    Engine.Press(Enum.Parse<KeyCode>(words[1]));
                    break;
                case "click":
                    Click(words[1]);
                    break;
                default:
                    // Any other first word is a member path, e.g. "GameManager.NbLevel" prints a
                    // value and "GameManager.NbLevel 5" sets it.
                    Call(words[0].Split('.'), words.Skip(1).ToArray());
                    break;
            }
        }
        catch (Exception e)
        {
            // Methods called through reflection throw TargetInvocationException, so it is
            // unwrapped to print the script's own error. A missing argument shows up here as an
            // IndexOutOfRangeException, and the frame below still runs.
            e = e is TargetInvocationException ? e.InnerException : e;
            Console.WriteLine(e.GetType().Name + ": " + e.Message);
        }
        Engine.Frame();
        return !Engine.HasQuit;
    }

    static void Click(string name)
    {
        // Find sees only active objects. The implicit bool check treats a destroyed object as
        // missing.
        var found = GameObject.Find(name);
        var button = found ? found.GetComponent<Button>() : null;
        if (button == null)
            Console.WriteLine("No active button " + name);
        else if (!button.interactable)
            Console.WriteLine(name + " is not interactable");
        else
            button.onClick.Invoke();
    }

    /// <summary>Type.Member or Name.Type.Member, on through what a member holds; calls, prints or sets the last.</summary>
    static void Call(string[] path, string[] args)
    {
        // The first segment is tried as a type before it is tried as an object name, so an object
        // named like a script type cannot be reached by its name.
        var type = TypeNamed(path[0]);
        object target = null;
        int next = 1;
        if (type == null)
        {
            var found = GameObject.Find(path[0]);
            // The object form needs at least three segments: the object's name, a component type
            // on it, and a member.
            type = path.Length > 2 ? TypeNamed(path[1]) : null;
            target = found && type != null ? found.GetComponent(type) : null;
            next = 2;
            if (target == null)
            {
                Console.WriteLine(!found ? "No active " + path[0] : path.Length < 3 ? "Give Name.Type.Member" : "No " + path[1] + " on " + path[0]);
                return;
            }
        }
        else if (typeof(Component).IsAssignableFrom(type) && (target = UnityEngine.Object.FindObjectOfType(type)) == null)
        {
            Console.WriteLine("No live " + type.Name);
            return;
        }

        // Every segment but the last walks a field or property. The type is then re-read from the
        // value itself, so the next lookup uses its actual class.
        for (; next < path.Length - 1; next++)
        {
            target = Value(target, type, path[next]);
            if (target == null)
            {
                Console.WriteLine(path[next] + " is null");
                return;
            }
            type = target.GetType();
        }

        string member = path[path.Length - 1];
        // The method is chosen by name and argument count only, and the first such overload wins.
        // A method also wins over a field or property of the same name.
        var method = type.GetMethods(Members).FirstOrDefault(m => m.Name == member && m.GetParameters().Length == args.Length);
        if (method != null)
        {
            var result = method.Invoke(target, method.GetParameters().Select((p, i) => Parse(args[i], p.ParameterType)).ToArray());
            if (method.ReturnType != typeof(void))
                Print(result);
        }
        else if (type.GetField(member, Members) is FieldInfo field)
        {
            // With no argument the value is printed; otherwise the first argument is parsed and
            // set, and any further arguments are ignored.
            if (args.Length == 0)
                Print(field.GetValue(target));
            else
                field.SetValue(target, Parse(args[0], field.FieldType));
        }
        else if (type.GetProperty(member, Members) is PropertyInfo property)
        {
            if (args.Length == 0)
                Print(property.GetValue(target));
            else
                property.SetValue(target, Parse(args[0], property.PropertyType));
        }
        else
            Console.WriteLine("No member " + member + " in " + type.Name);
    }

    static Type TypeNamed(string name) =>
        typeof(GameManager).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && !t.IsNested);

    static object Value(object target, Type type, string member) =>
        type.GetField(member, Members)?.GetValue(target) ?? type.GetProperty(member, Members)?.GetValue(target);

    static object Parse(string text, Type type) =>
        type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);

    static void Print(object value) =>
        Console.WriteLine(value is IEnumerable list && !(value is string)
            ? string.Join(",", list.Cast<object>().Select(Text))
            : Text(value));

    static string Text(object value) => value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
}
