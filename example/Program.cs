// The host's part, played from typed commands: builds the scene "CurrentGameScene" (which Unity
// would load from its editor), runs the stand-in's frames and prints the screen as text.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the scene builder that the tests also register, and a console loop that turns each typed
/// line into a host command, then runs half a second of frames and prints the state.
/// </summary>
public static class Program
{
    /// <summary>
    /// Printed whenever a line is rejected or names a method no script declares; such a line still
    /// costs the half second of frames that follows it.
    /// </summary>
    const string Commands = "Commands: W, A, S, D (a key for one frame); wait SECONDS; or a public method of the game's "
        + "scripts with an optional whole number, such as modeChosen 2, timeChosen 3, timeUnlimited, challengeChosen 1, "
        + "Back, PauseMenu, Resume, ResetGame, QuitGame, startGameInTimer, GoRight.";

    // The scene's objects, wired as the scripts' fields need them; art, sounds and particles are
    // blank placeholders, and prefabs are assets that never run themselves.
    public static void BuildScene()
    {
        // An asset is left out of Host.objects, so it gets no messages or collisions and only its
        // clones take part; an inactive object stays in the list but is not live until
        // SetActive(true).
        GameObject Make(string name, bool active = true, bool asset = false)
        {
            var made = new GameObject(name, asset);
            made.SetActive(active);
            return made;
        }

        // Both start hidden and are shared: the timer and the menu hold these same two objects.
        var pauseMenu = Make("PauseMenu", false);
        var pauseButton = Make("PauseButton", false);

        var timerObject = Make("Timer", false);
        var timer = timerObject.AddComponent<timerScript>();
        timer.text = timerObject.AddComponent<Text>();
        timer.pauseButton = pauseButton;
        timer.pauseMenu = pauseMenu;

        var scoreObject = Make("Score");
        var score = scoreObject.AddComponent<SetsScoreCounterScript>();
        score.text = scoreObject.AddComponent<Text>();

        var musicObject = Make("Music");
        var audioSource = musicObject.AddComponent<AudioSource>();
        // The music's starting volume; the tests find it halved to 0.3 while paused and back at
        // 0.6 after Resume.
        audioSource.volume = 0.6f;
        var music = musicObject.AddComponent<MusicController>();
        music.audioSource = audioSource;
        music.loop = new AudioClip { name = "loop" };
        music.islooping = true;

        // Hidden at first and placed on cell (8, 8), the middle of a 15 by 15 grid whose tiles sit
        // on whole coordinates 1 to 15.
        var playerCube = Make("PlayerCube", false);
        playerCube.transform.position = new Vector3(8, 8, 0);
        var player = playerCube.AddComponent<PlayerCubeController>();
        player.spriterenderer = playerCube.AddComponent<SpriteRenderer>();
        // Half size, so against a tile's unit box the overlap test needs each offset under 0.75:
        // only the tile on the player's own cell (offset 0) triggers, never a neighbour at offset
        // 1.
        playerCube.AddComponent<Collider2D>().size = new Vector2(0.5f, 0.5f);
        // One prefab per slot of the player's Scale array, whatever its length; their clones are
        // named like Scale[0](Clone).
        for (int n = 0; n < player.Scale.Length; n++) player.Scale[n] = Make($"Scale[{n}]", asset: true);
        player.redparticles = Make("redparticles", asset: true);
        player.inparticles = Make("inparticles", asset: true);
        player.outparticles = Make("outparticles", asset: true);
        player.Highportalsound = Make("Highportalsound", asset: true);
        player.Lowerportalsound = Make("Lowerportalsound", asset: true);
        player.pshewpref = Make("pshewpref", asset: true);
        player.ResetScale = Make("ResetScale", asset: true);
        // The references run both ways (player and timer, player and menu), so each script reaches
        // the others through fields set here before any Start runs.
        player.timer = timer;
        player.score = score;
        timer.player = player;

        var menu = Make("Menu").AddComponent<MenuControllerScript>();
        menu.modeMenu = Make("ModeMenu");
        menu.timeMenu = Make("TimeMenu", false);
        menu.challengeMenu = Make("ChallengeMenu", false);
        menu.pauseMenuUI = pauseMenu;
        menu.howtopause = pauseButton;
        menu.timer = timer;
        menu.timerObject = timerObject;
        menu.audioSource = audioSource;
        menu.player = player;
        player.menu = menu;

        var puzzler = Make("PuzzleMaker").AddComponent<PuzzleMakerController>();
        puzzler.PlayerCube = playerCube;
        puzzler.self = puzzler;
        puzzler.menu = menu;
        // Five sprites fill spritenest slots 0 to 4; Print shows each tile by its sprite name's
        // initial: W, G, R, P or B.
        string[] sprites = { "White", "Green", "Red", "Purple", "Black" };
        for (int n = 0; n < sprites.Length; n++) puzzler.spritenest[n] = new Sprite { name = sprites[n] };
        player.puzzler = puzzler;

        // The tile prefab: Instantiate remaps references to the original and its components onto
        // the clone, so each tile's self, spriterenderer and animator point at its own clone,
        // while the sprite object is shared.
        var square = Make("Square", asset: true);
        var squareController = square.AddComponent<SquareController>();
        squareController.spriterenderer = square.AddComponent<SpriteRenderer>();
        squareController.spriterenderer.sprite = puzzler.spritenest[0];
        squareController.animator = square.AddComponent<Animator>();
        squareController.self = square;
        square.AddComponent<Collider2D>();
        puzzler.SquarePref = square;
    }

    public static void Main()
    {
        // Set first, so the printed floats and the parsed whole numbers do not depend on the
        // machine's culture.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        Host.Register("CurrentGameScene", BuildScene);
        // Load runs BuildScene; the half second that follows is 25 frames, and the first of them
        // sends Start to every live behaviour.
        Host.Load("CurrentGameScene");
        Host.Run(0.5);
        Print();
        // Reads until the input ends, when ReadLine gives null.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            if (!Command(line.Split(' ', StringSplitOptions.RemoveEmptyEntries))) Console.WriteLine(Commands);
            // Set by Application.Quit, for example through QuitGame; checked before any more
            // frames run.
            if (Host.quit) return;
            // A pressed key is down only in the first of these 25 frames.
            Host.Run(0.5);
            Console.WriteLine($"== after: {line}");
            Print();
        }
    }

    // A key, a wait, or a method called as a UI button would call it, on every live object whose script has it.
    static bool Command(string[] words)
    {
        // One letter W, A, S or D, in either case; longer words such as WA fail the length check
        // and fall through to the method lookup.
        if (words.Length == 1 && words[0].Length == 1 && "WASD".Contains(words[0].ToUpperInvariant()))
        {
            Host.Press(Enum.Parse<KeyCode>(words[0].ToUpperInvariant()));
            return true;
        }
        // An empty line or more than two words is rejected.
        if (words.Length == 0 || words.Length > 2) return false;
        if (words[0] == "wait")
        {
            // Host.Run rounds seconds to frames of 0.02 s: wait 1 runs 50 frames, and the loop
            // then adds 25 more before printing.
            if (words.Length < 2 || !double.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) || seconds < 0) return false;
            Host.Run(seconds);
            return true;
        }
        int argument = 0;
        // A second word must be a whole number; with one word the argument stays unused.
        if (words.Length == 2 && !int.TryParse(words[1], out argument)) return false;
        bool called = false;
        // The snapshot covers every object in the host's list, inactive ones included, and keeps
        // the loop valid when a call creates or clones objects.
        foreach (var script in Host.objects.ToArray().SelectMany(o => o.GetComponents<MonoBehaviour>()))
        {
            var method = script.GetType().GetMethod(words[0]);
            var parameters = method?.GetParameters();
            // Only public methods declared on the script's own class, with all-int parameters,
            // match, so inherited members such as StartCoroutine cannot be called; if several
            // scripts declare the name, each is called.
            if (method == null || method.DeclaringType != script.GetType() || parameters.Length != words.Length - 1
                || parameters.Any(p => p.ParameterType != typeof(int))) continue;
            method.Invoke(script, words.Length == 2 ? new object[] { argument } : null);
            called = true;
        }
        // False when no script matched, so Main prints the command list.
        return called;
    }

    // The grid (top row y = 15) by sprite initial, the player's cell in lower case while it is
    // shown; then the player, the texts, the other active objects, the time scale and the music.
    static void Print()
    {
        // A size by size grid of dots; row 0 is the top line.
        var grid = Enumerable.Range(0, PuzzleMakerController.size).Select(_ => Enumerable.Repeat('.', PuzzleMakerController.size).ToArray()).ToArray();
        var live = Host.objects.Where(o => o.activeSelf).ToList();
        foreach (var square in live.Select(o => o.GetComponent<SquareController>()).Where(s => s != null))
        {
            var cell = Cell(square.transform.position);
            // A tile with no sprite shows '?'; if two tiles round to one cell, the later one in
            // the list wins.
            if (cell.HasValue) grid[cell.Value.row][cell.Value.column] = square.spriterenderer.sprite?.name[0] ?? '?';
        }
        var player = Find<PlayerCubeController>();
        // A transparent player (alpha 0, as when it goes underneath) also counts as hidden.
        bool shown = player.gameObject.activeSelf && player.spriterenderer.color.a > 0;
        var playerCell = Cell(player.transform.position);
        if (shown && playerCell.HasValue)
            grid[playerCell.Value.row][playerCell.Value.column] = char.ToLowerInvariant(grid[playerCell.Value.row][playerCell.Value.column]);
        foreach (var row in grid) Console.WriteLine(new string(row));
        Console.WriteLine($"player: facing {player.transform.rotation.eulerAngles.z} degrees, {(shown ? "shown" : "hidden")}");
        foreach (var text in live.SelectMany(o => o.GetComponents<Text>())) Console.WriteLine($"{text.gameObject.name}: {text.text}");
        // Everything else that is active, such as the menus, the pause button and the clones of
        // particles and sounds.
        var others = live.Where(o => o.GetComponent<SquareController>() == null && o.GetComponent<PlayerCubeController>() == null && o.GetComponent<Text>() == null);
        Console.WriteLine("objects: " + string.Join(", ", others.Select(o => o.name)));
        var audioSource = Find<AudioSource>();
        Console.WriteLine($"time scale: {Time.timeScale}; music: volume {audioSource.volume}, {(audioSource.isPlaying ? "playing" : "stopped")}");
    }

    // The first live object's component of that type, inactive objects included.
    public static T Find<T>() => Host.objects.Select(o => o.GetComponent<T>()).First(c => c != null);

    static (int row, int column)? Cell(Vector3 position)
    {
        // Math.Round rounds halves to even, so a tile caught half way through a slide at x = 8.5
        // counts as cell 8.
        int x = (int)Math.Round(position.x), y = (int)Math.Round(position.y);
        // With size 15, (8, 8) gives row 7, column 7, and (1, 15) gives row 0, column 0; an x or y
        // of 0 or 16 gives null, and that object is not drawn.
        return x >= 1 && x <= PuzzleMakerController.size && y >= 1 && y <= PuzzleMakerController.size
            ? (PuzzleMakerController.size - y, x - 1) : null;
    }
}
