// The example program: it does the engine's part for the game's scripts, on the stand-in in stubs/.
// It builds each scene in code, runs its frames, takes typed commands one a line and prints the
// screen after each. Art is left out: an object's name says what it shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using NinjaLock.PatternGeneration;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Runs the game's scripts with no engine. Main loads the Menu scene, then turns each console
/// command into button clicks, pointer moves or bare frames, and prints the scene after each
/// command. Load empties the shared state (the scene's root objects, the clicks table and the set
/// of started scripts) and then calls the scene's builder from the scenes table. The builders
/// create the objects and store each button's action in clicks, because a Button here holds no
/// handler. Frame runs the scripts by reflection and follows any scene request, and Print reads the
/// scene back from the objects' names and components.
/// </summary>
public static class Example {
    /// <summary>
    /// One frame lasts 0.02 s, so wait 1 runs Math.Round(1 / 0.02) = 50 frames.
    /// </summary>
    private const float FrameTime = 0.02f;
    /// <summary>
    /// Maps each name the scripts can pass to Application.LoadLevel onto that scene's builder; Load
    /// throws KeyNotFoundException for any other name.
    /// </summary>
    private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action> {
        ["Menu"] = BuildMenu, ["Level"] = BuildLevel, ["HelpMenu"] = BuildHelpMenu,
        ["Help"] = BuildHelp, ["Game"] = BuildGame, ["End"] = BuildEnd
    };
    /// <summary>
    /// Holds the action for each button's object; AddButton fills it and Load empties it.
    /// </summary>
    private static readonly Dictionary<GameObject, Action> clicks = new Dictionary<GameObject, Action>();
    /// <summary>
    /// Holds the scripts whose Start has run; HashSet.Add returns true only for a script not seen
    /// before, so Start runs once per script per scene.
    /// </summary>
    private static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
    private static string sceneName;

    /// <summary>
    /// Shows the menu after its first frame, then handles one command per line until input ends or
    /// a script asks to quit; the quit check comes before Print, so that last screen is not
    /// printed.
    /// </summary>
    public static void Main() {
        Load("Menu");
        Frame();
        Print();
        string line;
        while ((line = Console.ReadLine()) != null) {
            // Repeated spaces are dropped; an empty line has no words, so FirstOrDefault gives
            // null and the help text is printed.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault()) {
                case "click":
                    // Button names may hold spaces, so the remaining words are joined back with
                    // single spaces; a hidden or locked button matches nothing, yet a frame still
                    // runs.
                    Button button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.gameObject.name == string.Join(" ", words.Skip(1)) && b.interactable);
                    if (button != null) {
                        clicks[button.gameObject]();
                    }
                    Frame();
                    break;
                case "trace":
                    // The press lasts only the first frame, because Frame clears it; cell n moves
                    // the pointer to (n % 3, -(n / 3)), e.g. 5 gives (2, -1), the same point as
                    // board position n; a cell that is not a number makes int.Parse throw.
                    Input.mouseButtonDown = true;
                    foreach (int cell in words.Skip(1).Select(int.Parse)) {
                        Input.mousePosition = new Vector3(cell % 3, -(cell / 3), 0);
                        Frame();
                    }
                    Input.mouseButtonUp = true;
                    Frame();
                    break;
                case "wait":
                    // The invariant culture makes 0.5 mean half a second; 0.5 / 0.02 = 25 frames,
                    // and a wait shorter than half a frame rounds to none; a missing argument
                    // throws IndexOutOfRangeException.
                    for (int i = (int) Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameTime); i > 0; i--) {
                        Frame();
                    }
                    break;
                case "unfocus":
                    foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>()) {
                        Call(behaviour, "OnApplicationFocus", false);
                    }
                    Frame();
                    break;
                default:
                    Console.WriteLine("commands: click NAME, trace A B C ..., wait SECONDS, unfocus");
                    break;
            }
            if (Application.quitRequested) {
                Console.WriteLine("quit");
                return;
            }
            Print();
        }
    }

    /// <summary>
    /// Start once for each new script, then Update and OnGUI for all; a scene that was asked for
    /// replaces this one after the frame, and has its first frame at once.
    /// </summary>
    private static void Frame() {
        // Every frame has the same fixed length, so script timers advance by exactly 0.02 per
        // frame.
        Time.deltaTime = FrameTime;
        // Only this frame's OnGUI calls are kept, so Print shows the labels of the last frame
        // alone.
        GUI.labels.Clear();
        // The list is taken once, so an object created or shown during this frame is first run
        // next frame, while one destroyed during it still gets its calls.
        MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
        foreach (MonoBehaviour behaviour in behaviours.Where(started.Add)) {
            Call(behaviour, "Start");
        }
        foreach (string method in new[] { "Update", "OnGUI" }) {
            foreach (MonoBehaviour behaviour in behaviours) {
                Call(behaviour, method);
            }
        }
        // The press and release each last one frame, so a script sees each of them once.
        Input.mouseButtonDown = Input.mouseButtonUp = false;
        // Load clears the request, and the nested Frame gives the new scene its first frame; a
        // request made in that frame is followed at once as well.
        if (Application.requestedLevel != null) {
            Load(Application.requestedLevel);
            Frame();
        }
    }

    /// <summary>
    /// A script without the method is skipped; if the argument count differs from the method's,
    /// Invoke throws, and an exception inside the method comes back wrapped in
    /// TargetInvocationException.
    /// </summary>
    private static void Call(MonoBehaviour behaviour, string method, params object[] arguments) {
        behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, arguments);
    }

    /// <summary>
    /// The old scene's objects, actions and Start records are dropped before building, so nothing
    /// carries over; the request is cleared so that Frame does not load this scene again.
    /// </summary>
    private static void Load(string name) {
        Application.requestedLevel = null;
        SceneManager.rootObjects.Clear();
        clicks.Clear();
        started.Clear();
        sceneName = name;
        scenes[name]();
    }

    /// <summary>
    /// The scene's name, then each shown text, button, cell, demo slot and line, the GUI labels of
    /// the last frame and the sounds played since the last screen; a blank line ends it.
    /// </summary>
    private static void Print() {
        Console.WriteLine("== " + sceneName + " ==");
        // Only active objects are listed, each parent before its children, in the order they were
        // added.
        foreach (Transform t in Object.FindObjectsOfType<Transform>()) {
            GameObject go = t.gameObject;
            Text text = go.GetComponent<Text>();
            Button button = go.GetComponent<Button>();
            Transform streak = t.Find("streak");
            if (text != null) {
                Console.WriteLine(go.name + ": " + text.text);
            }
            if (button != null) {
                Console.WriteLine("[" + go.name + "]" + (button.interactable ? "" : " locked"));
            }
            if (go.GetComponent<Cell>() != null) {
                // A cell placed under a board position prints that position's name; one without a
                // parent prints its position field.
                string place = t.parent == null ? "cell " + go.GetComponent<Cell>().position : t.parent.gameObject.name;
                // A first child with z above 0 prints as ? instead of its name.
                string unit = t.childCount == 0 ? "" : t.GetChild(0).position.z > 0 ? " with ?" : " with " + t.GetChild(0).gameObject.name;
                // A red component under 1 adds * to the line.
                Console.WriteLine(place + ": " + go.name + unit + (go.GetComponent<SpriteRenderer>().color.r < 1 ? " *" : ""));
            }
            else if (go.GetComponent<Unit>() != null && t.parent.GetComponent<Cell>() == null) {
                Console.WriteLine(t.parent.gameObject.name + ": " + go.name);
            }
            if (streak != null) {
                // A streak without a material prints nothing after the colon.
                Console.WriteLine("line " + go.name + ": " + streak.GetComponent<SpriteRenderer>().material?.name);
            }
        }
        GUI.labels.ForEach(label => Console.WriteLine("gui: " + label.Trim()));
        if (AudioSource.played.Count > 0) {
            Console.WriteLine("sounds: " + string.Join(", ", AudioSource.played));
            // Clearing after printing means each sound is shown on one screen only.
            AudioSource.played.Clear();
        }
        Console.WriteLine();
    }

    /// <summary>
    /// A child is attached only through the parent setter, which also takes it out of the roots.
    /// </summary>
    private static GameObject Add(string name, GameObject parent = null) {
        GameObject go = new GameObject(name);
        if (parent == null) {
            SceneManager.rootObjects.Add(go);
        }
        else {
            go.transform.parent = parent.transform;
        }
        return go;
    }

    private static Text AddText(string name, string text = "", GameObject parent = null) {
        Text component = Add(name, parent).AddComponent<Text>();
        component.text = text;
        return component;
    }

    private static Button AddButton(string name, Action onClick, bool locked = false, GameObject parent = null) {
        GameObject go = Add(name, parent);
        clicks[go] = onClick;
        Button button = go.AddComponent<Button>();
        button.interactable = !locked;
        return button;
    }

    /// <summary>
    /// The object is named after the script's type, e.g. MenuUI.
    /// </summary>
    private static T AddScript<T>() where T : MonoBehaviour, new() {
        return Add(typeof(T).Name).AddComponent<T>();
    }

    /// <summary>
    /// Slots are named with a space and an index from 0, e.g. bgPeasants 0 and bgPeasants 1.
    /// </summary>
    private static GameObject[] AddSlots(string name, int count) {
        return Enumerable.Range(0, count).Select(i => Add(name + " " + i)).ToArray();
    }

    /// <summary>
    /// The 15 cell backgrounds, index = colour × 3 + shape, each with a collider.
    /// </summary>
    private static GameObject[] CellPrefabs() {
        // These are made with new GameObject rather than Add, so they stay outside the scene until
        // copied; index 7 gives colour 7 / 3 = 2 and shape 7 % 3 = 1, with ID 7.
        return Enumerable.Range(0, 15).Select(i => {
            GameObject prefab = new GameObject((ColorType) (i / 3) + " " + (ShapeType) (i % 3));
            Cell cell = prefab.AddComponent<Cell>();
            cell.cellColor = (ColorType) (i / 3);
            cell.ID = i;
            prefab.AddComponent<SpriteRenderer>();
            prefab.AddComponent<BoxCollider2D>();
            return prefab;
        }).ToArray();
    }

    /// <summary>
    /// The 30 unit sprites, six for each colour in UnitType order, without a collider.
    /// </summary>
    private static GameObject[] UnitPrefabs() {
        // Index 14 gives colour 14 / 6 = 2 and unit type 14 % 6 = 2, and ID 2 as well.
        return Enumerable.Range(0, 30).Select(i => {
            GameObject prefab = new GameObject((ColorType) (i / 6) + " " + (UnitType) (i % 6));
            Unit unit = prefab.AddComponent<Unit>();
            unit.unitType = (UnitType) (i % 6);
            unit.ID = i % 6;
            prefab.AddComponent<SpriteRenderer>();
            return prefab;
        }).ToArray();
    }

    private static void BuildMenu() {
        MenuUI menu = AddScript<MenuUI>();
        AddButton("Start", menu.onClickStart);
        AddButton("Help", menu.onClickHelp);
        AddButton("Exit", menu.onClickExit);
    }

    private static void BuildLevel() {
        LevelUI level = AddScript<LevelUI>();
        level.buttons = new GameObject[4];
        level.highscores = new GameObject[4];
        for (int i = 0; i < 4; i++) {
            // Copying the counter gives each lambda its own chapter; capturing i would give every
            // button the value the loop ended on.
            int chapter = i + 1;
            // All four chapter buttons start locked.
            level.buttons[i] = AddButton("Chapter " + chapter, () => level.onClickLevel(chapter), true).gameObject;
            level.highscores[i] = AddText("Chapter " + chapter + " best").gameObject;
        }
        level.unlockText = AddText("unlockText");
        AddButton("Back", level.onBack);
    }

    private static void BuildHelpMenu() {
        HelpMenuUI menu = AddScript<HelpMenuUI>();
        // Lesson n calls onClickLevel(n), and only lesson 1 starts unlocked.
        Button[] lessons = Enumerable.Range(1, 4).Select(n => AddButton("Lesson " + n, () => menu.onClickLevel(n), n > 1)).ToArray();
        menu.Btn1 = lessons[0];
        menu.Btn2 = lessons[1];
        menu.Btn3 = lessons[2];
        menu.Btn4 = lessons[3];
        AddButton("Back", menu.onBack);
    }

    private static void BuildHelp() {
        Help help = AddScript<Help>();
        help.bgs = CellPrefabs();
        help.units = UnitPrefabs();
        help.bgPeasants = AddSlots("bgPeasants", 2);
        help.bgShoguns = AddSlots("bgShoguns", 2);
        help.bgSamuris = Add("bgSamuris");
        help.bgNinjas = Add("bgNinjas");
        help.bgSheilds = Add("bgSheilds");
        help.bgArchers = Add("bgArchers");
        help.unitPeasants = AddSlots("unitPeasants", 2);
        help.unitShoguns = AddSlots("unitShoguns", 2);
        help.unitSamurais = AddSlots("unitSamurais", 1);
        help.unitNinjas = AddSlots("unitNinjas", 1);
        help.unitSheilds = AddSlots("unitSheilds", 1);
        help.unitArchers = AddSlots("unitArchers", 1);
        // Each of the 15 steps holds a text showing its number and a Continue button that passes
        // that number; all start hidden.
        help.steps = Enumerable.Range(0, 15).Select(n => {
            GameObject step = Add("step " + n);
            AddText("step", n.ToString(), step);
            AddButton("Continue", () => help.onClickContinue(n), false, step);
            step.SetActive(false);
            return step;
        }).ToArray();
    }

    private static void BuildGame() {
        Controller game = AddScript<Controller>();
        game.cellObjects = CellPrefabs();
        game.cellItems = UnitPrefabs();
        // One line per LineType value in index order, each with a streak child whose material
        // Print reports; these stay outside the scene until copied.
        game.lines = Enumerable.Range(0, 8).Select(i => {
            GameObject line = new GameObject(((LineType) i).ToString());
            GameObject streak = new GameObject("streak");
            streak.AddComponent<SpriteRenderer>();
            streak.transform.parent = line.transform;
            return line;
        }).ToArray();
        game.cellPositions = Enumerable.Range(0, 9).Select(i => {
            GameObject position = Add("position " + i);
            // Position i stands at (i % 3, -(i / 3)), e.g. 7 at (1, -2), one unit apart, so the
            // default 1×1 cell collider around each covers its square.
            position.transform.position = new Vector3(i % 3, -(i / 3), 0);
            return position;
        }).ToArray();
        game.time = AddText("time");
        game.points = AddText("points", "00");
        game.msg = AddText("msg");
        game.next = AddButton("Next", game.onClickNext).gameObject;
        game.next.SetActive(false);
        AddButton("Menu", game.onClickMenuInGame);
        game.menuInGame = Add("menuInGame");
        AddButton("Resume", game.onClickResume, false, game.menuInGame);
        AddButton("Quit", game.onClickQuit, false, game.menuInGame);
        // Hiding the parent also hides Resume and Quit, because searches skip everything under an
        // inactive object.
        game.menuInGame.SetActive(false);
        // These names are what Print shows for a line's streak and under sounds.
        game.greenStreak = new Material { name = "green" };
        game.redStreak = new Material { name = "red" };
        game.swordSound = new AudioClip { name = "sword" };
        game.gongSound = new AudioClip { name = "gong" };
        AddScript<FPSDisplay>();
    }

    private static void BuildEnd() {
        EndUI end = AddScript<EndUI>();
        end.scoreValue = AddText("scoreValue");
        end.highscoreValue = AddText("highscoreValue");
        AddButton("Menu", end.onMenu);
        AddButton("Try again", end.onTryAgain);
    }
}
