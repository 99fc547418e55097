// The host program's part of the engine: the Game scene, built in code from the scripts' own fields
// as a designer fills them in the Inspector, and the typed commands that play it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using DoozyUI;
using Lean.Touch;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>
    /// The path and tile sizes. Piece centres each box at half of PieceHeight, 6.4 units up, so a
    /// piece covers y 0 to 12.8 above its pivot and x -1.8 to 1.8. Tile stacks tiles PieceHeight
    /// apart: index 2 sits at y 25.6.
    /// </summary>
    public const float PieceHeight = 12.8f, PathWidth = 3.6f;
    /// <summary>
    /// Path_1 to Path_12 each carry an obstacle; with Path_Start first and Path_End last, the paths
    /// list holds 14 pieces.
    /// </summary>
    public const int NumberedPieces = 12;

    // What the host reads back from the scene it built last.
    public static GameManager_EventMaster Manager;
    public static MenuManager Menu;
    public static PathController Path;
    public static PlayerController Player;
    public static AudioManager Audio;
    public static ObjectPool Pool;
    public static PatternController Patterns;
    public static GradientController Gradients;
    public static ParallaxController Parallax;
    public static EventDispatcher Dispatcher;
    public static Image Prompt;
    /// <summary>
    /// Keyed by the name given to Button, so a second button with the same name replaces the first;
    /// Do's click command and Usage both read these keys.
    /// </summary>
    public static readonly Dictionary<string, UIButton> Buttons = new Dictionary<string, UIButton>();
    /// <summary>
    /// Filled by Panel during Build; Status lists the names of those whose isVisible is set.
    /// </summary>
    static readonly List<UIElement> panels = new List<UIElement>();
    /// <summary>
    /// Set by Build before any UI call; UI parents every new element to it, so UI, Text, Button and
    /// Panel must not run before it is assigned.
    /// </summary>
    static Transform canvas;

    public static void Start(string prefsFile)
    {
        // The prefs path is set first, so PlayerPrefs reloads from that file before any script
        // reads saved data.
        PlayerPrefs.FilePath = prefsFile;
        string[] layers = { "Player", "Path", "Obstacle", "LevelEnd" };
        // Names layers 8 to 11, so that Box, Mask and NameToLayer in Build can resolve them; with
        // Path at index 9, Mask("Path") is 1 << 9 = 512.
        for (int i = 0; i < layers.Length; i++) LayerMask.layerNames[8 + i] = layers[i];
        // LoadScene runs Build and only afterwards syncs each behaviour, so every field set by
        // With is in place before Awake and OnEnable.
        SceneManager.Register("Game", Build);
        LeanTouch.Up();
        SceneManager.LoadScene("Game");
        // One frame runs every Start, so the first Status already shows the started scene.
        Engine.Frame();
    }

    static void Build()
    {
        // Cleared on each build, so a reloaded scene does not keep the buttons and panels of
        // destroyed objects.
        Buttons.Clear();
        panels.Clear();
        New("AdController").AddComponent<AdController>();
        New("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
        Dispatcher = New("EventDispatcher").AddComponent<EventDispatcher>();

        // The pool: path pieces span 12.8 units up from their pivot, with the safe line at x = 0.
        var pool = New("ObjectPool");
        var paths = new List<GameObject>();
        // Added first, so paths[0] is the start piece given to PathController as PathStartPrefab.
        Piece("Path_Start", pool, paths);
        for (int i = 1; i <= NumberedPieces; i++)
            Box(New("Obstacle", Piece("Path_" + i, pool, paths).transform, 1.2f, 6.4f), "Obstacle", 0, 0, 1.2f, 10.8f);
        var end = Piece("Path_End", pool, paths);
        // The box is centred 0.5 up and is the path's full width, so it spans y 0 to 1 of the end
        // piece.
        Box(New("LevelEnd", end.transform, 0, 0.5f), "LevelEnd", 0, 0, PathWidth, 1);
        var parts = New("DestroyedParts", pool.transform);
        // This one inactive object is shared: the pool keeps it as DestroyedPartsPlayer and the
        // player as DestroyedParts.
        parts.SetActive(false);
        var echoes = new List<GameObject>();
        for (int i = 0; i < 10; i++)
        {
            var go = New("Echo_" + i, pool.transform);
            var sprite = go.AddComponent<SpriteRenderer>();
            var echo = go.AddComponent<PlayerEcho>().With(new { spriteRenderer = sprite });
            echo.animation = go.AddComponent<DOTweenAnimation>();
            echo.animation.duration = 0.5f;
            // DOTweenAnimation starts its fade in OnEnable, so each time an echo is activated it
            // fades for 0.5 s and then calls ReadyToDisable.
            echo.animation.onComplete.AddListener(echo.ReadyToDisable);
            go.SetActive(false);
            echoes.Add(go);
        }
        Pool = pool.AddComponent<ObjectPool>().With(new
        {
            Paths = paths,
            ParallaxPatterns = Tiles(pool, "PatternTile", ObjectPool.ObjectType.ParallaxPattern, 2, false),
            ParallaxGradients = Tiles(pool, "GradientTile", ObjectPool.ObjectType.ParallaxGradient, 2, false),
            PlayerEchos = echoes,
            DestroyedPartsPlayer = parts
        });

        var levels = ScriptableObject.CreateInstance<Levels>();
        // One Path component per pooled piece, in creation order: Path_Start, Path_1 to Path_12,
        // Path_End.
        levels.PathsForLevels = paths.Select(p => p.GetComponent<Path>()).ToArray();
        var colors = ScriptableObject.CreateInstance<ColorCombinations>();
        // Each gradientToLastColor is the player colour with alpha 0.
        colors.combinationList = new List<Combination>
        {
            new Combination { playerColor = new Color(1, 0.3f, 0.3f), gradientToLastColor = new Color(1, 0.3f, 0.3f, 0) },
            new Combination { playerColor = new Color(0.3f, 0.6f, 1), gradientToLastColor = new Color(0.3f, 0.6f, 1, 0) },
            new Combination { playerColor = new Color(0.3f, 1, 0.5f), gradientToLastColor = new Color(0.3f, 1, 0.5f, 0) }
        };
        Manager = New("GameManager").AddComponent<GameManager_EventMaster>().With(new
        {
            PlayerData = ScriptableObject.CreateInstance<PlayerData>(), levels, colorCombinations = colors
        });
        Path = New("Path").AddComponent<PathController>().With(new { PathSpeed = 4f, PathMaxSpeed = 8f, PathStartPrefab = paths[0], PathEndPrefab = end });

        var ball = New("Ball");
        // This relies on the layer names that Start has already set.
        ball.layer = LayerMask.NameToLayer("Player");
        var ballSprite = ball.AddComponent<SpriteRenderer>();
        var ballCollider = ball.AddComponent<CircleCollider2D>();
        ballCollider.radius = 0.3f;
        var crash = New("CrashFX");
        crash.SetActive(false);
        Player = ball.AddComponent<PlayerController>().With(new
        {
            LayerMaskPlayer = Mask("Player"), LayerMaskPath = Mask("Path"), LayerMaskObstacle = Mask("Obstacle"),
            TrailRenderer = ball.AddComponent<TrailRenderer>(), DestroyedParts = parts, PlayerCrashFX = crash,
            PlayerHoldEffects = new[] { New("HoldEffect", ball.transform) }, PlayerCollider = ballCollider, SpriteRenderer = ballSprite
        });
        // This must come after Path is assigned, since it reads Path.transform.
        New("PlayerEffects").AddComponent<PlayerEffectController>().With(new
        {
            playerTransform = ball.transform, pathTransform = Path.transform, playerSprite = ballSprite, startTimeBetween = 0.1f
        });

        canvas = New("Canvas").transform;
        Prompt = UI<Image>("ImageWantToContinue", typeof(RectTransform));
        // Scale zero makes Status report the prompt as down until something scales it up.
        Prompt.transform.localScale = Vector3.zero;
        Menu = New("MenuManager").AddComponent<MenuManager>().With(new
        {
            TextScore = Text("TextScore"), TextLevelFrom = Text("TextLevelFrom"), TextLevelTo = Text("TextLevelTo"),
            SliderLevel = UI<Slider>("SliderLevel"), TextPercentage = Text("TextPercentage"), TextBestScore = Text("TextBestScore"),
            SoundOffImage_GameOver = New("SoundOffImage_GameOver", canvas), TextLevelCompleted = Text("TextLevelCompleted"),
            TextBestScore_LevelUp = Text("TextBestScore_LevelUp"), SoundOffImage_Levelup = New("SoundOffImage_Levelup", canvas),
            ScreenShotName = "screenshot.png", Message = "Can you beat my score?", WatchToContinueButton = Button("WatchToContinue"),
            ImageWantToContinue = Prompt, HowManySecondsToWaitForContinue = 5f,
            StartMenu = Panel("StartMenu", true), InGame = Panel("InGame", true),
            GameOverMenu = Panel("GameOverMenu", false), LevelUpMenu = Panel("LevelUpMenu", false)
        });
        var menu = Menu;
        // The lambda reads Dispatcher when clicked, not when the listener is added.
        Button("Retry").OnClick.AddListener(() => Dispatcher.HandleEvent("RetryGame"));
        Button("Sound").OnClick.AddListener(menu.ToggleAudio);
        Button("Share").OnClick.AddListener(menu.ShareScreen);
        Button("Leaderboard").OnClick.AddListener(menu.OpenLeaderboard);

        var audio = New("AudioManager");
        Audio = audio.AddComponent<AudioManager>().With(new
        {
            AudioSource = audio.AddComponent<AudioSource>(), AudioSourceMusic = audio.AddComponent<AudioSource>(),
            Audio_Success = Named<AudioClip>("success"), Audio_Failure = Named<AudioClip>("failure"),
            Audio_Music = Named<AudioClip>("music"), Audio_FastMusic = Named<AudioClip>("fast_music")
        });

        var pattern = New("PatternController");
        Patterns = pattern.AddComponent<PatternController>().With(new
        {
            PatternSpeed = 1f, allPatterns = Sprites("pattern_1", "pattern_2", "pattern_3"),
            Pattern_1 = Tile("Pattern_1", pattern, 0), Pattern_2 = Tile("Pattern_2", pattern, 1), Pattern_3 = Tile("Pattern_3", pattern, 2)
        });
        var gradient = New("GradientController");
        Gradients = gradient.AddComponent<GradientController>().With(new
        {
            ParallaxSpeed = 1f, allGradients = Sprites("a_b", "b_c", "c_a"),
            Gradient_1 = Tile("Gradient_1", gradient, 0), Gradient_2 = Tile("Gradient_2", gradient, 1), Gradient_3 = Tile("Gradient_3", gradient, 2)
        });
        var parallax = New("ParallaxController");
        Parallax = parallax.AddComponent<ParallaxController>().With(new
        {
            ParallaxSpeed = 2f,
            parallaxPatterns = Tiles(parallax, "PatternTile", ObjectPool.ObjectType.ParallaxPattern, 3, true),
            parallaxGradients = Tiles(parallax, "GradientTile", ObjectPool.ObjectType.ParallaxGradient, 3, true)
        });
    }

    static GameObject New(string name, Transform parent = null, float x = 0, float y = 0)
    {
        var go = new GameObject(name);
        if (parent) go.transform.SetParent(parent);
        // Set after parenting, so x and y are relative to the parent; with no parent they are
        // world coordinates.
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    static GameObject Box(GameObject go, string layer, float x, float y, float width, float height)
    {
        go.layer = LayerMask.NameToLayer(layer);
        var box = go.AddComponent<BoxCollider2D>();
        box.offset = new Vector2(x, y);
        box.size = new Vector2(width, height);
        return go;
    }

    // A path piece, pooled: a Path-layer box 12.8 units up from its pivot.
    static GameObject Piece(string name, GameObject pool, List<GameObject> paths)
    {
        // The box offset is PieceHeight / 2 = 6.4 and its size 3.6 by 12.8, so the pivot is the
        // bottom edge of the piece.
        var go = Box(New(name, pool.transform), "Path", 0, PieceHeight / 2, PathWidth, PieceHeight);
        go.AddComponent<DeSpawnObject>().Type = ObjectPool.ObjectType.Path;
        go.AddComponent<Path>();
        go.SetActive(false);
        // Pieces are added in creation order; Build depends on that order for paths[0] and for the
        // levels list.
        paths.Add(go);
        return go;
    }

    static GameObject Tile(string name, GameObject parent, int index)
    {
        var go = New(name, parent.transform, 0, index * PieceHeight);
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    static List<GameObject> Tiles(GameObject parent, string name, ObjectPool.ObjectType type, int count, bool active) =>
        Enumerable.Range(0, count).Select(i =>
        {
            // Inactive tiles all get index 0, so they sit at y 0; active ones are stacked i * 12.8
            // up.
            var go = Tile(name, parent, active ? i : 0);
            go.AddComponent<DeSpawnObject>().Type = type;
            go.SetActive(active);
            return go;
        }).ToList();

    static T UI<T>(string name, params Type[] types) where T : Component, new()
    {
        // The extra component types are added before T, so Prompt has its RectTransform before its
        // Image.
        var go = new GameObject(name, types);
        go.transform.SetParent(canvas);
        return go.AddComponent<T>();
    }

    static TextMeshProUGUI Text(string name) => UI<TextMeshProUGUI>(name);

    /// <summary>
    /// Also used for WatchToContinue inside the Menu initializer, so that button can be clicked by
    /// name too.
    /// </summary>
    static UIButton Button(string name) => Buttons[name] = UI<UIButton>(name);

    static UIElement Panel(string name, bool visible)
    {
        var panel = UI<UIElement>(name);
        panel.isVisible = visible;
        panels.Add(panel);
        return panel;
    }

    /// <summary>
    /// A mask with only this layer's bit set, converted implicitly from int: Path at layer 9 gives
    /// 512.
    /// </summary>
    static LayerMask Mask(string layer) => 1 << LayerMask.NameToLayer(layer);

    /// <summary>
    /// A new object whose only set value is its name; Sprites builds its list in argument order.
    /// </summary>
    static T Named<T>(string name) where T : UnityEngine.Object, new() => new T { name = name };

    static List<Sprite> Sprites(params string[] names) => names.Select(Named<Sprite>).ToList();

    // Sets fields as the Inspector does, private [SerializeField] ones included.
    static T With<T>(this T target, object fields)
    {
        // Each property of the anonymous object must match an instance field declared on T, the
        // compile-time type; a private field declared on a base class is not found. A missing name
        // gives null from GetField, and SetValue then throws NullReferenceException.
        foreach (var p in fields.GetType().GetProperties())
            typeof(T).GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, p.GetValue(fields));
        return target;
    }

    // One typed command, then one frame (wait: S seconds of frames); returns what the screen shows.
    public static string Do(string command)
    {
        // Empty entries are dropped, so repeated spaces are allowed; a missing word makes words[i]
        // throw IndexOutOfRangeException, which Program.cs catches and answers with Usage.
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Invariant culture, so "1.5" parses the same way on any machine; text that is not a
        // number throws FormatException.
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        switch (words[0])
        {
            // The touch is only recorded here; its events are raised by LeanTouch.Step inside the
            // frame at the end of Do.
            case "down": LeanTouch.Down(Number(1), Number(2)); break;
            case "move": LeanTouch.Move(Number(1), Number(2)); break;
            case "up": LeanTouch.Up(); break;
            // No extra frame is run after wait. Run rounds seconds / FrameTime: wait 1 runs 60
            // frames, wait 0.01 runs 1, and wait 0 runs none.
            case "wait": Engine.Run(Number(1)); return Status();
            // An unknown button name fails the guard and falls through to Usage. Safely logs an
            // exception thrown by a listener instead of throwing it, so the frame still runs.
            case "click" when Buttons.ContainsKey(words[1]): Engine.Safely(Buttons[words[1]].OnClick.Invoke); break;
            case "texture":
                var texture = DynamicLight2D.Resources2DDL.getTexture2D(int.Parse(words[1]));
                // Like an unknown command, texture returns without running a frame.
                return $"texture {words[1]}: {texture.width} x {texture.height}";
            default: return Usage;
        }
        Engine.Frame();
        return Status();
    }

    public static string Usage => "commands: down X Y | move X Y | up | wait S | click " + string.Join("/", Buttons.Keys) + " | texture N";

    public static string Status()
    {
        // Newlines become spaces, so each Status stays on one line.
        string T(TextMeshProUGUI text) => text.text.Replace("\n", " ");
        var ball = Player.transform.position;
        return $"score {T(Menu.TextScore)} | level {T(Menu.TextLevelFrom)} -> {T(Menu.TextLevelTo)} | slider {Menu.SliderLevel.value:F2}"
               + $" | panels {string.Join(" ", panels.Where(p => p.isVisible).Select(p => p.gameObject.name))}"
               + $" | game over \"{T(Menu.TextPercentage)}\" \"{T(Menu.TextBestScore)}\" | level up \"{T(Menu.TextLevelCompleted)}\""
               + $" | ball {(Player.SpriteRenderer.enabled ? "shown" : "hidden")} at ({ball.x:F2}, {ball.y:F2})"
               + $" | continue prompt {(Prompt.transform.localScale.x > 0.01f ? "up" : "down")}";
    }
}
