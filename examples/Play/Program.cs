// The host's part (what the Unity player does): starts the stand-in engine, creates the objects of the game's
// first scene (blank placeholders in their inspector fields), lets the game's own start-up run, then reads
// typed commands from standard input:
//   tick [n]                    run n frames (default 1)
//   key K                       press and release key K (a KeyCode name) over two frames
//   mouse X Y [down|up]         move the mouse (and press or release the left button), one frame
//   click PATH                  click the UI object at PATH (Button, Toggle ...)
//   open TYPE [f=v ...]         create a component as its prefab would (e.g. a mini-game's manager), with
//                               inspector values set before its Awake (f#=N gives an array or list N placeholders);
//                               TYPE1+TYPE2 puts several components on one placeholder object (FirstPersonScene+RanQuMiMaManager)
//   add PATH NAME [TYPE ...]    give the object at PATH a child NAME carrying components TYPE ... (game or stand-in
//                               types; made as a prefab's blank placeholder child if missing; "/" for a root)
//   set PATH.member VALUE       set a field or property of a component of the object at PATH
//   call PATH.Method [args]     call a method of a component of the object at PATH, or of the object (SetActive)
//   show PATH                   print the object's state and its components' public fields
//   log                         print the Debug lines written since the last `log`
//   quit
// PATH is an object's name path from a root ("Canvas_Main/Hint"), inactive objects included. A member may be a
// field of a field (meshRange.widght); a list or array value is its elements separated by ';' (0,1;2,3).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;

/// <summary>
/// Runs the first scene and then one typed command per line. A command's exception is printed, and
/// reading goes on with the next line.
/// </summary>
public static class Program
{
    // The managers the game's first scene holds (the player, the boss and the 3D mini-game scenes come from MainManager's prefabs).
    static readonly string[] FirstScene = { "SDKManager", "Loading", "MainManager", "Canvas_Main", "GameManager", "AudioManager",
        "AdvertisingManager", "WeatherManager", "TutorialsManager", "DialogueManager", "StageManager", "ADWaitPanel",
        "DifficultyManager", "CartoonsManager", "GameOverManager", "CameraEffectsManager", "ToolUIManager",
        "MoneyShopManager", "YYSMapManager", "GameMarkManager", "WindowGrilleManager" };
    // The sound clips the AudioManager prefab holds: blank placeholders named after the sounds the game plays.
    static readonly string[] Sounds = ("Ambient_1 Ambient_8 BalanceMove Dart DartThud DownDesk DownMirBtn DownTray DropWater DrumDown Emitted FireUp " +
        "GainTool MuYuYin OpenCap OpenChair OpenStoneBoard OpenStoneDoor PokerChip PokerFlip PokerPlaced SendPai TrapAtk TrapTrigger " +
        "airAttack bossFind bossKill bossSkill chouZhi click_addtive click_passive coliderTruck dropBall dropFen dropQi dropStone " +
        "dropYaoCai gaizhang gemCharge heartbeat heartbeatRapid jiaoShui lightShadowFinish lightUp lightUpTower moveBall " +
        "moveSmallStoneBoard musicbox1 musicbox2 musicbox3 openLock pressPhone rotateStoenBoard shLightOff shLightUp shuzi_dropDown " +
        "slideBlock sliderIce talkingPanle_0 talkingPanle_1 talkingPanle_2 trunButton turnAroundLine turnMuOu turnOnLock yaoFangKill").Split(' ');
    /// <summary>
    /// Any game type reaches the game's assembly. The FirstScene names are resolved in it, and
    /// TypeNamed tries it first.
    /// </summary>
    static readonly Assembly GameCode = typeof(ConstPara).Assembly;
    /// <summary>
    /// How many Debug lines `log` has printed so far.
    /// </summary>
    static int logShown;

    static void Main(string[] args)
    {
        Boot(args);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Words are split on spaces, so no single argument can hold a space; only `set` joins
            // its value back together.
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            // A missing word or a bad value ends only that command. A method run by `call` throws
            // wrapped in TargetInvocationException, so its inner exception is printed with its
            // stack.
            try { Run(words); }
            catch (Exception ex) { Console.WriteLine("error: " + (ex is TargetInvocationException t ? t.InnerException.ToString() : ex.Message)); }
        }
    }

    /// <summary>The host's start: settings from the options, the first scene's objects, its first frame.</summary>
    public static Component[] Boot(string[] args)
    {
        // An option counts only with a value after it, so a trailing --platform is ignored. Other
        // words are stepped over one at a time.
        for (int i = 0; i + 1 < args.Length; i++)
        {
            // ++i consumes the value so it isn't read as an option. The platform name must match a
            // RuntimePlatform member, case included.
            if (args[i] == "--platform") HostSettings.Platform = Enum.Parse<RuntimePlatform>(args[++i]);
            else if (args[i] == "--data") HostSettings.PersistentDataPath = args[++i];
        }
        var camera = new GameObject("MainCamera", typeof(Camera), typeof(AudioListener)) { tag = "MainCamera" };
        camera.GetComponent<Camera>().orthographic = true;
        camera.transform.position = new Vector3(0, 0, -10);
        new GameObject("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
        // The callback gets the new components and sets what the scene's inspector would hold
        // before the game's start-up runs.
        var scene = Engine.Load(made =>
        {
            var main = made.OfType<MainManager>().First();
            main.PlayerPrefab = Resources.Load<PlayerManager>("Player").gameObject;
            main.BossPrefab = Resources.Load<BossManager>("Boss").gameObject;
            // Three mini-game scene prefabs, smallGameScenePrefab0 to smallGameScenePrefab2.
            main.smallGameScenePrefab = Enumerable.Range(0, 3).Select(i => Resources.Load<GameObject>("smallGameScenePrefab" + i)).ToList();
            var audio = made.OfType<AudioManager>().First();
            audio.sounds = Sounds.Select(n => (AudioClip)Engine.Placeholder(audio.transform, n, typeof(AudioClip))).ToArray();
            var canvas = made.OfType<Canvas_Main>().First();   // the start screen is the login panel's sibling
            canvas.loginPanle.StartGame = (GameObject)Engine.Placeholder(canvas.transform, "StartGame", typeof(GameObject));
            UnityEngine.Object.DestroyImmediate(canvas.SetPanle.gameObject);   // the settings panel is UI: RectTransforms all down
            canvas.SetPanle = (Transform)Engine.Placeholder(canvas.transform, "SetPanle", typeof(RectTransform));
            main.weatherManager = made.OfType<WeatherManager>().First().gameObject;
            var bar = (Transform)Engine.Placeholder(canvas.playPanle, "BackPack", typeof(RectTransform));   // the in-game backpack bar
            var bag = (BackPackManager)Engine.Placeholder(bar, "BackPackManager", typeof(BackPackManager));
            UnityEngine.Object.DestroyImmediate(bag.BackPrefab); bag.BackPrefab = Resources.Load<GameObject>("BackPrefab");   // the tool template is a prefab asset, out of the scene
            bag.BackPrefab.tag = "Tool"; bag.BackPrefab.layer = LayerMask.NameToLayer("Tool") & 31; bag.BackPrefab.AddComponent<BoxCollider2D>();   // a tool in the bag: dragged out by ToolUIManager (no project layers here: NameToLayer gives -1, and the game's 1 << -1 mask is layer 31)
            foreach (var (page, row) in new[] { (bag.ToolCanUse, bag.ToolcanUse), (bag.ToolFile, bag.Toolfile), (bag.ToolSpecial, bag.Toolspecial) })
            {   // the bag panel's pages (closed until the BackPack button opens it), each scrolling the row its tools are made in
                page.transform.SetParent(canvas.BackPackPanle.transform); row.SetParent(page.transform);
                row.gameObject.AddComponent<UnityEngine.UI.HorizontalLayoutGroup>();
                var change = page.AddComponent<ToolChange>(); change.rectTransform = (RectTransform)row; Engine.Fill(change);
            }
            var talk = made.OfType<DialogueManager>().First();   // the NPC dialogue's panels: closed, with their scripts
            talk.ChatPanel.GetComponent<DialogueChat>().dialogueProfad.GetComponent<UnityEngine.UI.Text>(); talk.NPCbk.GetComponent<UnityEngine.UI.Image>();
            talk.ShowPanel.GetComponent<DialogueShow>(); talk.ShowPanel.GetComponent<DialogueToolChange>();
            foreach (var panel in new[] { talk.DialoguePanel, talk.ChatPanel, talk.ShowPanel, talk.MarketPanle }) panel.SetActive(false);
            var over = made.OfType<GameOverManager>().First();   // the game-over video and buttons: hidden until a death
            over.OverVideo.SetActive(false); over.Buttons.SetActive(false);
            var effects = made.OfType<CameraEffectsManager>().First().gameObject;   // the camera filters it switches sit beside it
            effects.AddComponent<CameraFilterPack_TV_Old_Movie>(); effects.AddComponent<CameraFilterPack_AAA_BloodOnScreen>(); effects.AddComponent<CameraFilterPack_Drawing_Paper3>();
        }, FirstScene.Select(n => GameCode.GetType(n)).ToArray());
        // One frame runs before returning, so the first scene's start-up has run before any
        // command is read.
        Engine.Tick();
        Console.WriteLine("started: " + string.Join(", ", FirstScene));
        return scene;
    }

    static void Run(string[] w)
    {
        switch (w[0])
        {
            // With no count, one frame runs. A count that isn't a number throws and is printed as
            // an error.
            case "tick": Engine.Tick(w.Length > 1 ? int.Parse(w[1]) : 1); break;
            case "key":
                // Case-insensitive: `key space` and `key Space` both work.
                var key = Enum.Parse<KeyCode>(w[1], true);
                // Down and up fall in separate frames, so a script sees the key held in one frame
                // and released in the next.
                HostInput.Key(key, true); Engine.Tick();
                HostInput.Key(key, false); Engine.Tick();
                break;
            case "mouse":
                HostInput.Mouse(Num(w[1]), Num(w[2]));
                // Any fourth word other than "down" releases the button.
                if (w.Length > 3) HostInput.MouseButton(0, w[3] == "down");
                Engine.Tick();
                break;
            case "click": HostInput.Click(Find(w[1])); Engine.Tick(); break;
            case "open":
                var types = w[1].Split('+').Select(TypeNamed).ToArray();
                // Each f=v goes to the last component that has the member, so with TYPE1+TYPE2 the
                // later type wins a shared name. Only the first '=' splits, so a value may hold
                // '='. A word with no '=' throws.
                Action<Component[]> values = c => { foreach (var a in w.Skip(2)) { var kv = a.Split('=', 2); Assign(c.Last(x => Has(x, kv[0])), kv[0], kv[1]); } };
                var made = types.Length == 1 ? Engine.Load(values, types) : Together(types, values);
                Console.WriteLine("opened " + made[0].gameObject.name);
                break;
            case "add":
                // "/" makes NAME a root. An existing child or root of that name is reused, not
                // made again.
                var parent = w[1] == "/" ? null : Find(w[1]).transform;
                var child = (parent == null ? Engine.Roots().FirstOrDefault(r => r.name == w[2]) : parent.Find(w[2])?.gameObject)
                            ?? (GameObject)Engine.Placeholder(parent, w[2], typeof(GameObject));
                foreach (var ct in w.Skip(3).Select(TypeNamed))
                    if (child.GetComponent(ct) == null) child.AddComponent(ct);
                Console.WriteLine("added " + child.name);
                break;
            case "set":
                var (target, member) = Member(w[1]);
                // The value is rejoined with single spaces, so it may contain spaces (a run of
                // spaces becomes one).
                Assign(target, member, string.Join(" ", w.Skip(2)));
                break;
            case "call":
                var (owner, name) = Member(w[1]);
                // Takes the first method with that name and as many parameters as words given,
                // non-public and static ones included. Overloads with the same count can't be told
                // apart.
                var method = owner.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                    .First(m => m.Name == name && m.GetParameters().Length == w.Length - 2);
                // Each word is parsed to its parameter's type as `set` would parse it.
                var result = method.Invoke(owner, method.GetParameters().Select((p, i) => Parse(w[i + 2], p.ParameterType, owner)).ToArray());
                if (method.ReturnType != typeof(void)) Console.WriteLine(Show(result));
                break;
            case "show": Print(Find(w[1])); break;
            case "log":
                // Only the lines since the last `log`.
                foreach (var l in Engine.Log.Skip(logShown)) Console.WriteLine(l);
                logShown = Engine.Log.Count;
                break;
            default: Console.WriteLine("unknown command " + w[0]); break;
        }
    }

    // Only what is there, child by child (a placeholder's Transform.Find would make a missing child for the game).
    static GameObject Find(string path)
    {
        var parts = path.Split('/');
        // Roots sharing a name are tried in turn; the first that holds the whole path wins.
        foreach (var root in Engine.Roots().Where(r => r.name == parts[0]))
        {
            // Children are matched by exact name, one level at a time. Once a step finds nothing,
            // the rest of the path stays null.
            var t = parts.Skip(1).Aggregate(root.transform, (p, n) => p == null ? null : p.Cast<Transform>().FirstOrDefault(c => c.name == n));
            if (t != null) return t.gameObject;
        }
        throw new Exception("no object " + path);
    }

    // "PATH.member": the first component of the object at PATH that has that member, else the object itself.
    static (object, string) Member(string text)
    {
        // The dot is searched only after the last '/', so earlier steps may hold dots. "a.b/c.d.e"
        // gives object "a.b/c" and member "d.e". With no dot there, Substring throws.
        int dot = text.IndexOf('.', text.LastIndexOf('/') + 1);
        var go = Find(text.Substring(0, dot));
        var name = text.Substring(dot + 1);
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        // A component wins over the GameObject. The object itself (SetActive, name ...) is used
        // only when no component has the member.
        var c = go.GetComponents<Component>().FirstOrDefault(x => Has(x, name))
                ?? (go.GetType().GetMember(name, all).Length > 0 ? (object)go : throw new Exception(go.name + " has no member " + name));
        return (c, name);
    }

    static void Assign(object c, string member, string value)
    {
        const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        // A trailing '#' asks for N placeholders instead of a parsed value.
        bool count = member.EndsWith("#");
        member = member.TrimEnd('#');
        object owner = c;
        var path = new Stack<(FieldInfo, object)>();
        // Walks the nested fields before the last dot, and only fields, not properties. Each field
        // is kept together with its holder.
        for (int dot; (dot = member.IndexOf('.')) > 0; member = member.Substring(dot + 1))
        {
            var outer = owner.GetType().GetField(member.Substring(0, dot), all);
            path.Push((outer, owner));
            // For a struct field this is a boxed copy; the changes are written back below.
            owner = outer.GetValue(owner);
        }
        var f = owner.GetType().GetField(member, all);
        var p = f == null ? owner.GetType().GetProperty(member, all) : null;
        var type = f?.FieldType ?? p?.PropertyType ?? throw new Exception(owner.GetType().Name + " has no member " + member);
        // Placeholders hang under the component's object and take the last member's name.
        // "a.items#=2" makes items0 and items1.
        object v = count ? Placeholders(c as Component ?? ((GameObject)c).transform, member, type, int.Parse(value)) : Parse(value, type, c);
        if (f != null) f.SetValue(owner, v); else p.SetValue(owner, v);
        // Innermost first: each changed value is stored back into its holder, which is needed
        // where the edited value was a struct copy.
        foreach (var (outer, parent) in path) { outer.SetValue(parent, owner); owner = parent; }
    }

    /// <summary>
    /// Only the first segment, without '#', is checked; the rest belongs to that field's own type.
    /// </summary>
    static bool Has(Component c, string member) => c.GetType().GetMember(member.Split('.')[0].TrimEnd('#'), BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Length > 0;

    // Several components on one placeholder object (missing children made when asked for), as a prefab holds
    // them: filled, given the values, then woken together.
    static Component[] Together(Type[] types, Action<Component[]> values)
    {
        // The object is named after the last type. It stays inactive while components are added,
        // so none wakes before all are present and filled.
        var go = (GameObject)Engine.Placeholder(null, types.Last().Name, typeof(GameObject));
        go.SetActive(false);
        var made = types.Select(go.AddComponent).ToArray();
        // Each component is filled with the whole set, so they can refer to one another.
        foreach (var c in made) Engine.Fill(c, made);
        values(made);
        // Activation wakes them all, after the values are set.
        go.SetActive(true);
        return made;
    }

    // A game type, or a component type of the stand-in (UnityEngine, UnityEngine.UI ...), by its name.
    static Type TypeNamed(string name) => GameCode.GetType(name)
        ?? typeof(Component).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t))
        ?? throw new Exception("no type " + name);

    // An array or list of n blank placeholders (or default values) named after the field.
    static object Placeholders(Component owner, string name, Type type, int n)
    {
        // The element type is an array's element type or the list's first type argument.
        var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
        // Unity objects become placeholders named name0, name1 ...; structs get their default
        // value; other references stay null.
        return Sequence(type, Enumerable.Range(0, n).Select(i =>
            typeof(UnityEngine.Object).IsAssignableFrom(element) ? Engine.Placeholder(owner.transform, name + i, element) : element.IsValueType ? Activator.CreateInstance(element) : null));
    }

    static object Sequence(Type type, IEnumerable<object> items)
    {
        var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
        // Items are gathered in a List<T> first, since their count is known only after
        // enumerating; an array is copied from it.
        var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
        foreach (var item in items) list.Add(item);
        if (!type.IsArray) return list;
        var array = Array.CreateInstance(element, list.Count);
        list.CopyTo(array, 0);
        return array;
    }

    /// <summary>
    /// Invariant culture, so '.' is always the decimal point.
    /// </summary>
    static float Num(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static object Parse(string s, Type type, object context)
    {
        // The word null gives null for every type, strings included, so the text "null" itself
        // can't be set.
        if (s == "null") return null;
        if (type == typeof(string)) return s;
        if (type.IsEnum) return Enum.Parse(type, s, true);
        if (type == typeof(Vector3) || type == typeof(Vector2))
        {
            // "1,2" gives (1, 2, 0). A third number sets z, which a Vector2 drops. Fewer than two
            // numbers throws.
            var n = s.Split(',').Select(Num).ToArray();
            var v = new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0);
            return type == typeof(Vector2) ? (object)(Vector2)v : v;
        }
        // Elements are split on ';' and parsed by element type, so an element can't hold ';' and
        // lists can't nest. For a Vector2 list, "0,1;2,3" gives two vectors.
        if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))   // "a;b;c"
            return Sequence(type, s.Split(';').Select(x => Parse(x, type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0], context)));
        // A reference is a path to an existing object. For a component type it is that object's
        // first component of the type, or null if it has none.
        if (type == typeof(GameObject)) return Find(s);
        if (typeof(Component).IsAssignableFrom(type)) return Find(s).GetComponent(type);
        // Everything else goes through Convert with invariant culture ("1.5", "true").
        return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Arm order matters: strings come before IEnumerable so text isn't listed by character. A
    /// destroyed Unity object prints null through its bool test.
    /// </summary>
    static string Show(object v) => v switch
    {
        null => "null",
        string s => "\"" + s + "\"",
        UnityEngine.Object o => o ? o.name : "null",
        IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Show)) + "]",
        _ => Convert.ToString(v, CultureInfo.InvariantCulture)
    };

    static void Print(GameObject go)
    {
        Console.WriteLine($"{go.name} active={go.activeSelf} inHierarchy={go.activeInHierarchy} position={go.transform.position} children=[{string.Join(", ", go.transform.Cast<Transform>().Select(t => t.name))}]");
        foreach (var c in go.GetComponents<Component>())
        {
            Console.WriteLine("  " + c.GetType().Name);
            // Only public instance fields are shown; properties and non-public fields are not.
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                Console.WriteLine($"    {f.Name} = {Show(f.GetValue(c))}");
        }
    }
}
