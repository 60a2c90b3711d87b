// Builds the objects that the game's scene would hold, the way Unity loads a scene: one object for each screen,
// panel and manager, serialized fields filled with child objects, prefab fields with templates, controls bound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scene
{
    public static GameObject root, prefabs;
    static readonly Dictionary<Type, Component> singles = new Dictionary<Type, Component>();
    static readonly Assembly game = typeof(Main).Assembly;
    const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // Components the scene gives an object ("Class" or "Class.field") beside its own, as the game takes them with GetComponent;
    // for a prefab field, its template's components where the field's name does not say them.
    static readonly Dictionary<string, Type[]> with = new Dictionary<string, Type[]>
    {
        { "GameCell", new[] { typeof(Image) } },
        { "EditorCell", new[] { typeof(Image) } },
        { "Number", new[] { typeof(Text), typeof(Outline) } },
        { "PButton", new[] { typeof(Image), typeof(Button) } },
        { "PButtonSlot", new[] { typeof(Image), typeof(Button) } },
        { "ButtonPuzzle", new[] { typeof(Image), typeof(Button) } },
        { "PanelColors", new[] { typeof(ColorPicker) } },
        { "Congratulations.textNormal", new[] { typeof(Outline) } },
        { "PanelBrowser", new[] { typeof(ToggleGroup) } },
        { "ScreenTutorialBeginner.stepsPart", new[] { typeof(StepInputTexts) } },
        { "ScreenTutorialExpert.stepsPart", new[] { typeof(StepInputTexts) } },
        { "ScreenPuzzle", new[] { typeof(MouseBlocker) } },
        { "ScreenLevels.prefabButtonPuzzlesGroup", new[] { typeof(Image), typeof(Button) } },
        { "EditorGrid.cellPrefab", new[] { typeof(EditorCell) } },
        { "PanelBrowser.prefabElement", new[] { typeof(Toggle), typeof(Button), typeof(BrowserElement) } },
    };
    // Fields the scene leaves empty (the code sets them), and objects the scene holds inactive.
    static readonly string[] unset = { "CellCursor.grid", "Toggle.m_Group" };
    static readonly string[] inactive = { "GameGrid.congratulations" };
    // Screens with a GridLineController beside them, pointed at their TutoGrid.
    static readonly Type[] lines = { typeof(ScreenTutorialBeginner), typeof(ScreenTutorialExpert) };
    // Objects' positions set in the inspector.
    static readonly Dictionary<string, Vector3> positions = new Dictionary<string, Vector3>
    {
        { "ScreenCredits.content", new Vector3(0, 900, 0) },
    };
    // Arrays the code indexes, with their sizes (the inspector's lists).
    static readonly Dictionary<string, int> sizes = new Dictionary<string, int>
    {
        { "ScreenProfiles.buttonSlots", 3 },
        { "ScreenCustomLevels.elements", 50 },
        { "PuzzleRating.stars", 5 },
        { "ParticlesManager.particles", 2 },
        { "Awards.awards", 3 },
        { "Awards.awardsBkg", 3 },
        { "ButtonPuzzle.iconsAwards", 3 },
        { "PanelPalette.buttons", 8 },
    };
    // Navigation lists whose order the code indexes.
    static readonly Dictionary<string, string[]> navs = new Dictionary<string, string[]>
    {
        { "PanelGeneral", new[] { "buttonClose", "buttonSettings", "buttonInfo" } },
        { "PanelMessage", new[] { "button1", "button2" } },
    };
    // The EventTrigger select handlers ("Class[.field]" -> method).
    static readonly Dictionary<string, string> onSelect = new Dictionary<string, string>
    {
        { "ButtonPuzzle", "OnSelect" },
        { "PanelBrowser.inputFileName", "OnFocusInput" },
    };
    // Object names the code compares against, and the scene's name of an object whose field says another (the lock on the expert lesson).
    static readonly Dictionary<string, string[]> names = new Dictionary<string, string[]>
    {
        { "ScreenProfiles.buttonSlots", new[] { "SLOT A", "SLOT B", "SLOT C" } },
        { "ScreenTutorialBeginner.stepsPart", Steps("Beginner") },
        { "ScreenTutorialExpert.stepsPart", Steps("Expert") },
        { "ScreenTutorial.buttonBeginner", new[] { "buttonExpert" } },
    };

    // The tutorial's step parts, one named after each step in Resources.
    static string[] Steps(string tuto)
    {
        string dir = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Tuto", tuto);
        return System.IO.Directory.GetFiles(dir, "*.json").Select(System.IO.Path.GetFileNameWithoutExtension).OrderBy(n => n, StringComparer.Ordinal).ToArray();
    }
    // Tab groups: their tabs in the order the code indexes (toggle PToggle<name>, panel Tab<name> or a plain TTab).
    static readonly Dictionary<string, string[]> tabs = new Dictionary<string, string[]>
    {
        { "PanelGeneral.groupSettings", new[] { "Hints", "Game", "Graphics", "Audio" } },
        { "PanelGeneral.groupInfo", new[] { "Controls", "Awards" } },
    };
    // Values set in the inspector.
    static readonly Dictionary<string, object> values = new Dictionary<string, object>
    {
        { "Main.bonusPuzzlesId", new[] { "0151", "0152", "0153" } },
        { "PanelEdit.maxColumns", 25 },
        { "PanelEdit.maxRows", 25 },
        { "PanelPalette.paletteColors", new[] { Color.black, Color.white, new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0), new Color(0, 1, 1), new Color(1, 0, 1) } },
        { "PanelShuffle.screen", typeof(ScreenLevels) },
        { "PanelRandom.screen", typeof(ScreenPlay) },
    };
    // Sliders' inspector range (min, max; whole numbers).
    static readonly Dictionary<string, float[]> ranges = new Dictionary<string, float[]>
    {
        { "PanelShuffle.sliderSizeMin", new[] { 5f, 25f } },
        { "PanelShuffle.sliderSizeMax", new[] { 5f, 25f } },
        { "PanelRandom.sliderSizeMin", new[] { 5f, 25f } },
        { "PanelRandom.sliderSizeMax", new[] { 5f, 25f } },
    };
    // Handlers whose name does not follow the control's: "Class.field" (or "Class": the component's own button) -> method.
    static readonly Dictionary<string, string> handlers = new Dictionary<string, string>
    {
        { "PButtonSlot", "OnClickSelect" },
        { "BrowserElement", "OnClick" },
        { "PanelGeneral.buttonClose", "Close" },
        { "PanelAwards.buttonClose", "Close" },
        { "PanelEdit.toggleLayerPicture", "OnClickSwitchPicture" },
        { "PanelEdit.toggleLayerPuzzle", "OnClickSwitchPuzzle" },
        { "PanelEdit.sliderColumns", "OnNbColumnsChanged" },
        { "PanelEdit.sliderRows", "OnNbRowsChanged" },
        { "PanelEdit.inputPuzzleName", "OnEditTitle" },
        { "PanelEdit.inputPuzzleTheme", "OnEditTag" },
        { "ScreenTutorial.buttonBeginner", "OnClickExpert" },
        { "ScreenTutorialBeginner.buttonContinue", "OnClickNextStep" },
        { "ScreenTutorialExpert.buttonContinue", "OnClickNextStep" },
    };
    // Toggles in one ToggleGroup; a tool toggle with its siblings, in a group, each calling OnClick<name>;
    // a field's object inside another object of its owner (a sibling field's, or a box the code shows and hides), made if missing.
    static readonly Dictionary<string, string[]> groups = new Dictionary<string, string[]>
    {
        { "PanelEdit", new[] { "toggleLayerPicture", "toggleLayerPuzzle" } },
    };
    static readonly Dictionary<string, string[]> toggles = new Dictionary<string, string[]>
    {
        { "PanelEdit.lastToggle", new[] { "ToolPencil", "ToolEraser", "ToolFill", "ToolMove", "ToolPickColor" } },
    };
    static readonly Dictionary<string, string> within = new Dictionary<string, string>
    {
        { "PanelEdit.lastToggle", "panel" },
        { "PanelChecking.iconBad", "result" },
        { "PanelChecking.iconGood", "result" },
        { "PanelChecking.textResult", "result" },
        { "PanelMessage.button2", "button2Box" },
        { "PanelPause.buttonSuspend", "buttonSuspendBox" },
    };
    // Colours set in the inspector, by object path.
    static readonly Dictionary<string, Color> colors = new Dictionary<string, Color>
    {
        { "PanelEdit/uiPuzzle/primaryColor/image", Color.black },
        { "PanelEdit/uiPuzzle/secondaryColor/image", Color.clear },
    };

    public static void Build(string dataPath, RuntimePlatform platform)
    {
        Engine.Reset();
        Engine.dataPath = dataPath;
        Engine.platform = platform;
        singles.Clear();
        bound.Clear();
        root = new GameObject("Canvas");
        root.SetActive(false);
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // The web build's scene holds ScreenMainWeb as its main screen, the object named ScreenMain.
        bool web = platform == RuntimePlatform.WebGLPlayer;
        // SteamManager first, so that Steam is up when the others' OnEnable registers its callbacks.
        var types = typeof(SteamManager).Assembly.GetTypes().Concat(game.GetTypes())
            .Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType && InScene(t) && !(web && t == typeof(ScreenMain)))
            .Concat(new[] { typeof(EventSystem) }).ToList();
        foreach (var t in types)
            singles[t] = Add(new GameObject(web && t == typeof(ScreenMainWeb) ? "ScreenMain" : t.Name), t, root.transform);
        foreach (var c in singles.Values.ToList())
            Fill(c, 0);
        foreach (var g in groups)
        {
            ToggleGroup tg = Single(g.Key).gameObject.AddComponent<ToggleGroup>();
            foreach (var f in g.Value) ((Toggle)Field(g.Key + "." + f)).group = tg;
        }
        foreach (var t in lines)
            singles[t].gameObject.AddComponent<GridLineController>().grid = singles[t].gameObject.GetComponentInChildren<TutoGrid>(true);
        foreach (var screen in singles.Values.OfType<TScreen>().ToList())
            foreach (var f in screen.GetType().GetFields(Inst).Where(Serialized))
            {
                Component part = f.GetValue(screen) as Component;
                if (part != null && !(part is TScreen) && part.transform.parent == root.transform && singles.ContainsValue(part))
                    part.transform.SetParent(screen.transform);
            }
        foreach (var g in tabs)
        {
            GroupTabs group = (GroupTabs)Field(g.Key);
            ToggleGroup toggleGroup = group.gameObject.AddComponent<ToggleGroup>();
            group.tabs = g.Value.Select(n => new Tabs { button = (PToggleTab)Add(new GameObject("PToggle" + n), typeof(PToggleTab), group.transform),
                panel = (TTab)Add(new GameObject("Tab" + n), game.GetType("Tab" + n) ?? typeof(TTab), group.transform) }).ToArray();
            foreach (var t in group.tabs) { Fill(t.button, 1); Fill(t.panel, 1); t.button.toggle.group = toggleGroup; }
            group.tabs[0].button.toggle.isOn = true;
        }
        foreach (var n in navs)
        {
            Component c = Single(n.Key);
            c.GetComponent<NavigationGroup>().selectables = n.Value.Select(f => c.GetType().GetField(f).GetValue(c))
                .Select(v => v is PButton ? ((PButton)v).GetComponent<Button>() : (Selectable)v).ToArray();
        }
        ScreenManager sm = (ScreenManager)singles[typeof(ScreenManager)];
        sm.screens = singles.Values.OfType<TScreen>().ToArray();
        ((PanelManager)singles[typeof(PanelManager)]).panels = singles.Values.OfType<TPanel>().ToArray();
        foreach (var p in positions) ((Component)Field(p.Key)).transform.localPosition = p.Value;
        foreach (var c in root.GetComponentsInChildren<MonoBehaviour>(true).Concat(prefabs.GetComponentsInChildren<MonoBehaviour>(true)).ToList())
            Bind(c);
        // A screen's or panel's click handler that no field's control reaches has a button of its own (a screen lists it in buttons).
        foreach (var c in singles.Values.OfType<MonoBehaviour>().Concat(root.GetComponentsInChildren<TTab>(true)).ToList())
        {
            var own = c.GetType().GetMethods().Where(m => m.Name.StartsWith("OnClick") && m.GetParameters().Length == 0 && !bound.Contains(c.GetType().Name + "." + m.Name)).ToList();
            var made = own.Select(m => (PButton)Add(new GameObject("button" + m.Name.Substring(7)), typeof(PButton), c.transform)).ToList();
            for (int i = 0; i < made.Count; i++)
            {
                Fill(made[i], 1);
                Bind(made[i].GetComponent<Button>(), c, own[i]);
            }
            // A screen lists its buttons, the locked ones too (Open runs their lock's Check).
            if (c is TScreen) ((TScreen)c).buttons = ((TScreen)c).buttons.Concat(made).Concat(c.GetType().GetFields().Select(f => f.GetValue(c)).OfType<PButtonLock>()).ToArray();
        }
        foreach (var c in colors) Commands.Find(c.Key).GetComponent<Graphic>().color = c.Value;
        // The logo holds its cells (a blank placeholder grid), scaled in by index.
        Transform logo = ((Logo)Field("PanelLogo.logo")).transform;
        for (int i = 0; i < 25; i++)
        {
            LogoCell cell = (LogoCell)Add(new GameObject("LogoCell" + i), typeof(LogoCell), logo);
            cell.index = i;
            Fill(cell, 1);
        }
        // The level browser's puzzle buttons navigate only once their page is selected (ScreenLevels.SelectGroup);
        // the tutorial menu's navigation starts on the beginner lesson.
        ((GameObject)Field("ScreenLevels.prefabButtonPuzzle")).GetComponent<Button>().navigation = new Navigation();
        Commands.Find("ScreenTutorial/buttonBeginner").transform.SetSiblingIndex(0);
        root.SetActive(true);
    }

    // The scene's object of the named class, and the value of a "Class.field" in it.
    static Component Single(string name)
    {
        return singles.Values.First(x => x.GetType().Name == name);
    }

    static object Field(string key)
    {
        Component c = Single(key.Split('.')[0]);
        return c.GetType().GetField(key.Split('.')[1]).GetValue(c);
    }

    // Screens, panels, managers, the editor's test panel (its screen and edit panel share it), the scene's listeners and whatever the code reaches through a static field of its own type.
    static bool InScene(Type t)
    {
        if (typeof(TScreen).IsAssignableFrom(t) || typeof(TPanel).IsAssignableFrom(t) || t == typeof(SteamManager) || t == typeof(PanelTest) || t == typeof(AchievementListener))
            return true;
        for (Type b = t.BaseType; b != null; b = b.BaseType)
            if (b.IsGenericType && b.GetGenericTypeDefinition() == typeof(Singleton<>))
                return true;
        return t.GetFields(BindingFlags.Static | BindingFlags.Public).Any(f => f.FieldType == t) && t.Namespace == null
            && !new[] { "Congratulations", "GroupTabs" }.Contains(t.Name);
    }

    static Component Add(GameObject go, Type t, Transform parent, string key = "")
    {
        if (go.GetComponent<RectTransform>() == null) go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent);
        if (inactive.Contains(key)) go.SetActive(false);
        Type[] extra;
        if (with.TryGetValue(t.Name, out extra) || with.TryGetValue(key, out extra))
            foreach (var e in extra) if (go.GetComponent(e) == null) go.AddComponent(e);
        if ((typeof(TScreen).IsAssignableFrom(t) || typeof(TPanel).IsAssignableFrom(t) || typeof(TTab).IsAssignableFrom(t) && t != typeof(TTab)) && go.GetComponent<NavigationGroup>() == null)
            go.AddComponent<NavigationGroup>();
        if (typeof(Selectable).IsAssignableFrom(t) && go.GetComponent<Image>() == null)
            go.AddComponent<Image>();
        Component c = go.GetComponent(t) ?? go.AddComponent(t);
        if (extra != null)
            foreach (var e in extra) if (e.Namespace == null) Fill(go.GetComponent(e), 1);
        if (typeof(Selectable).IsAssignableFrom(t) && go.GetComponentInChildren<Text>(true) == null)
            Add(new GameObject("Text"), typeof(Text), go.transform);
        return c;
    }

    static bool Serialized(FieldInfo f)
    {
        return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsLiteral
            && !f.IsDefined(typeof(HideInInspector), true) && !f.IsDefined(typeof(NonSerializedAttribute), true)
            && !typeof(Delegate).IsAssignableFrom(f.FieldType);
    }

    // Fills the null serialized fields of obj (a component or a [Serializable] object held by owner).
    static void Fill(object obj, int depth, Component owner = null, Transform at = null)
    {
        owner = owner ?? (Component)obj;
        if (depth > 4) return;
        foreach (var f in obj.GetType().GetFields(Inst).Where(Serialized))
        {
            object v = f.GetValue(obj);
            Type t = f.FieldType;
            string key = owner.GetType().Name + "." + f.Name;
            if (unset.Contains(key)) continue;
            if (values.ContainsKey(key)) { f.SetValue(obj, values[key] is Type ? singles[(Type)values[key]] : values[key]); continue; }
            if (t == typeof(string)) { if (v == null) f.SetValue(obj, ""); continue; }
            if (v is UnityEngine.Object ? (UnityEngine.Object)v != null : v != null && !(v is Array) && !(v is IList)) continue;
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                int n = sizes.ContainsKey(key) ? sizes[key] : names.ContainsKey(key) ? names[key].Length : 0;
                if (v != null && ((IList)v).Count >= n) continue;
                IList list = t.IsArray ? (IList)Array.CreateInstance(e, n) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < n; i++)
                {
                    string name = names.ContainsKey(key) ? names[key][i] : f.Name + i;
                    object item = Make(e, name, owner, depth, f, i, at);
                    if (t.IsArray) list[i] = item; else list.Add(item);
                }
                f.SetValue(obj, list);
            }
            else f.SetValue(obj, Make(t, names.ContainsKey(key) ? names[key][0] : f.Name, owner, depth, f, -1, at));
        }
    }

    static object Make(Type t, string name, Component owner, int depth, FieldInfo f, int index, Transform at)
    {
        string key = owner.GetType().Name + "." + f.Name;
        at = at ?? owner.transform;
        if (typeof(Component).IsAssignableFrom(t))
        {
            Component single = index < 0 ? singles.Values.Where(s => t.IsInstanceOfType(s)).SingleOrDefaultOrNull() : null;
            if (single != null && single != owner) return single;
            if (t == typeof(Transform) || t == typeof(RectTransform)) return Add(new GameObject(name), typeof(RectTransform), at);
            Transform parent = !within.ContainsKey(key) ? at : at.Cast<Transform>().FirstOrDefault(x => x.name == within[key])
                ?? Add(new GameObject(within[key]), typeof(RectTransform), at).transform;
            Component c = Add(new GameObject(toggles.ContainsKey(key) ? "toggle" + toggles[key][0] : name), t, parent, key);
            FieldInfo idx = t.GetField("index");
            if (index >= 0 && idx != null && idx.FieldType == typeof(int)) idx.SetValue(c, index);
            FieldInfo label = t.GetField("textLabel");
            if (label != null) label.SetValue(c, name);
            Fill(c, depth + 1);
            if (toggles.ContainsKey(key)) Tools((Toggle)c, (MonoBehaviour)owner, toggles[key]);
            if (ranges.ContainsKey(key)) { Slider sl = (Slider)c; sl.wholeNumbers = true; sl.minValue = ranges[key][0]; sl.maxValue = ranges[key][1]; }
            return c;
        }
        if (t == typeof(GameObject))
        {
            if (!name.ToLower().Contains("prefab")) return Add(new GameObject(name), typeof(RectTransform), at, key).gameObject;
            GameObject go = new GameObject(name);
            Type[] comps;
            if (!with.TryGetValue(key, out comps))
            {
                string wanted = name.Replace("prefab", "").Replace("Prefab", "");
                comps = game.GetTypes().Where(g => string.Equals(g.Name, wanted, StringComparison.OrdinalIgnoreCase)).ToArray();
            }
            Add(go, typeof(RectTransform), prefabs.transform);
            foreach (var ct in comps) Fill(Add(go, ct, null), depth + 1);
            return go;
        }
        if (t.IsClass && t.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null
            && (t.Namespace == null || typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t)))
        {
            object o = Activator.CreateInstance(t);
            // A group of parts sits in an object named after the group's field.
            bool group = index < 0 && t.GetFields().Any(g => typeof(Component).IsAssignableFrom(g.FieldType));
            if (t.Namespace == null) Fill(o, depth + 1, owner, group ? Add(new GameObject(name), typeof(RectTransform), at).transform : at);
            return o;
        }
        return null;
    }

    static void Tools(Toggle first, MonoBehaviour owner, string[] tools)
    {
        ToggleGroup g = first.transform.parent.gameObject.AddComponent<ToggleGroup>();
        for (int i = 0; i < tools.Length; i++)
        {
            Toggle t = i == 0 ? first : (Toggle)Add(new GameObject("toggle" + tools[i]), typeof(Toggle), first.transform.parent);
            t.group = g;
            Bind(t, owner, owner.GetType().GetMethod("OnClick" + tools[i], Inst));
        }
    }

    static T SingleOrDefaultOrNull<T>(this IEnumerable<T> items) where T : class
    {
        var list = items.Take(2).ToList();
        return list.Count == 1 ? list[0] : null;
    }

    // The inspector's bindings: a control field named after an action calls its handler (buttonPlay -> OnClickPlay).
    static void Bind(MonoBehaviour c)
    {
        string name = c.GetType().Name;
        if (handlers.ContainsKey(name)) Bind(c.GetComponent<Button>(), c, c.GetType().GetMethod(handlers[name], Inst));
        if (onSelect.ContainsKey(name)) Trigger(c.gameObject, c, onSelect[name]);
        foreach (var f in c.GetType().GetFields(Inst).Where(Serialized))
        {
            object v = f.GetValue(c);
            if (v is PButton) v = ((PButton)v).GetComponent<Button>();
            Selectable s = v as Selectable;
            if (s == null) continue;
            if (onSelect.ContainsKey(name + "." + f.Name)) Trigger(s.gameObject, c, onSelect[name + "." + f.Name]);
            string action = Action(f.Name);
            string method;
            if (!handlers.TryGetValue(name + "." + f.Name, out method))
                method = new[] { "OnClick" + action, "On" + action + "Changed", "On" + action + "ValueChanged", "OnEdit" + action, "On" + action }
                    .FirstOrDefault(m => c.GetType().GetMethod(m, Inst) != null);
            // A handler the component lacks is its owner's: the nearest object up the tree that has it.
            MonoBehaviour at = c;
            for (Transform up = c.transform; method == null && up != null; up = up.parent)
                foreach (var owner in up.gameObject.GetComponentsInChildren<MonoBehaviour>(true).Where(m => m.transform == up))
                    if (method == null && owner.GetType().GetMethod("OnClick" + action, Inst) != null) { at = owner; method = "OnClick" + action; }
            if (method != null) Bind(s, at, at.GetType().GetMethod(method, Inst));
        }
    }

    static void Trigger(GameObject go, MonoBehaviour c, string method)
    {
        SelectTrigger t = go.AddComponent<SelectTrigger>();
        t.target = c;
        t.method = method;
    }

    // A persistent call, as the inspector makes: no argument, the control itself, or the event's value.
    static readonly HashSet<string> bound = new HashSet<string>();

    static void Bind(Selectable s, MonoBehaviour c, MethodInfo m)
    {
        bound.Add(c.GetType().Name + "." + m.Name);
        object ev = s is Button ? ((Button)s).onClick : s is Toggle ? ((Toggle)s).onValueChanged : s is Slider ? ((Slider)s).onValueChanged
            : s is Dropdown ? ((Dropdown)s).onValueChanged : s is InputField ? (object)((InputField)s).onEndEdit : null;
        if (ev == null) return;
        ParameterInfo[] p = m.GetParameters();
        if (p.Length == 0)
            ((UnityEngine.Events.UnityEventBase)ev).AddPersistentListener((UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), c, m));
        else if (typeof(Component).IsAssignableFrom(p[0].ParameterType))
        {
            Type a = typeof(UnityEngine.Events.UnityAction<>).MakeGenericType(p[0].ParameterType);
            typeof(UnityEngine.Events.UnityEventBase).GetMethods().First(x => x.Name == "AddPersistentListener" && x.IsGenericMethod)
                .MakeGenericMethod(p[0].ParameterType).Invoke(ev, new object[] { Delegate.CreateDelegate(a, c, m), s.GetComponent(p[0].ParameterType) });
        }
        else
        {
            Type a = typeof(UnityEngine.Events.UnityAction<>).MakeGenericType(p[0].ParameterType);
            ev.GetType().GetMethod("AddPersistentListener", new[] { a }).Invoke(ev, new object[] { Delegate.CreateDelegate(a, c, m) });
        }
    }

    // The action a control's field names: the word after its kind (buttonPlay -> Play), else the whole name (button1 -> Button1).
    static string Action(string field)
    {
        foreach (var p in new[] { "button", "toggle", "slider", "dropdown", "input" })
            if (field.StartsWith(p) && field.Length > p.Length && char.IsUpper(field[p.Length])) return field.Substring(p.Length);
        return char.ToUpper(field[0]) + field.Substring(1);
    }

    // The memory test components a test scene holds (host option --memory-test): Enter or Space starts them.
    public static void AddMemoryTests()
    {
        GameObject go = new GameObject("MemoryTest");
        go.transform.SetParent(root.transform);
        go.AddComponent<ThreadTest>();
        go.AddComponent<NoThreadTest>();
    }
}
