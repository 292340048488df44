using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Program;

// The stand-in's state is global, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The jobs of the game, played on the example's scene through the stand-in's frames.
public class JobTests
{
    public JobTests()
    {
        Time.timeScale = 1f; // as a game left running would
        Host.Register("CurrentGameScene", Program.BuildScene);
        Host.Load("CurrentGameScene");
        // One frame sends Start to every live behaviour; after it the tests find time stopped at 0
        // behind the mode menu.
        Host.Frame();
    }

    static GameObject Named(string name) => Host.objects.FirstOrDefault(o => o.name == name);
    /// <summary>
    /// False for a name that matches nothing, as for a clone not yet made.
    /// </summary>
    static bool Shown(string name) => Named(name)?.activeSelf == true;
    static MenuControllerScript Menu => Find<MenuControllerScript>();
    static PlayerCubeController Player => Find<PlayerCubeController>();
    /// <summary>
    /// Matches by rounded position, so a tile mid-slide still counts; First throws if no tile is
    /// there.
    /// </summary>
    static SquareController At(int x, int y) =>
        Squares.First(s => Math.Round(s.transform.position.x) == x && Math.Round(s.transform.position.y) == y);
    /// <summary>
    /// Only clones: the prefab is an asset and never enters Host.objects.
    /// </summary>
    static SquareController[] Squares => Host.objects.Select(o => o.GetComponent<SquareController>()).Where(s => s != null).ToArray();

    // Sets a tile's sprite and Animator bools as SquareController.FixedUpdate does for that
    // colour: 0 plain, 1 green, 2 red, 3 purple, 4 black.
    static void Paint(SquareController square, int colour)
    {
        // sprnest is indexed by the same colour numbers; green sets only isgreen, while the other
        // colours go through the Animator.
        square.spriterenderer.sprite = square.sprnest[colour];
        square.isgreen = colour == 1;
        square.animator.SetBool("IsRed", colour == 2);
        square.animator.SetBool("IsPurple", colour == 3);
        square.animator.SetBool("IsBlack", colour == 4);
    }

    // Starts a game with 45 s, lets the colours be picked, paints every tile plain and shows the player.
    static void Play()
    {
        // Option 2 is a 45 s start with a 10 s bonus, as the theory below checks.
        Menu.timeChosen(2);
        // 75 frames: past the fifty fixed steps after which every tile has picked its colour, so
        // the repaint below is not overwritten.
        Host.Run(1.5);
        foreach (var square in Squares) Paint(square, 0);
        // Brings the total to 2.1 s, just past the 2 s at which the player appears.
        Host.Run(0.6);
    }

    /// <summary>
    /// 15 frames by default; the key is down only in the first, and the tests find that long enough
    /// for a one-cell slide to finish.
    /// </summary>
    static void Press(KeyCode key, double seconds = 0.3)
    {
        Host.Press(key);
        Host.Run(seconds);
    }

    [Fact]
    public void MenusFreezeTheGameUntilAModeAndATimeAreChosen()
    {
        var menu = Menu;
        menu.Back(); // from the mode menu: nothing changes
        Assert.Equal((0f, true, false), (Time.timeScale, Shown("ModeMenu"), Shown("TimeMenu")));
        // Mode 2 is stored in ModeTimeChallenge[0], and the mode menu gives way to the time menu.
        menu.modeChosen(2);
        Assert.Equal((2, false, true), (menu.ModeTimeChallenge[0], Shown("ModeMenu"), Shown("TimeMenu")));
        // Back from the time menu returns to the mode menu.
        menu.Back();
        Assert.Equal((true, false), (Shown("ModeMenu"), Shown("TimeMenu")));
        menu.modeChosen(2);
        // Choosing a time starts the game: time runs, and the timer and the pause button show.
        menu.timeChosen(3);
        Assert.Equal((1f, false, true, true), (Time.timeScale, Shown("TimeMenu"), Shown("Timer"), Shown("PauseButton")));
    }

    [Theory]
    [InlineData(1, 0f, 0f)]
    [InlineData(2, 45f, 10f)]
    [InlineData(3, 30f, 8f)]
    [InlineData(4, 15f, 5.5f)]
    public void TimeOptionsSetTheStartAndTheBonus(int option, float start, float bonus)
    {
        // Option 1 shows no timer and adds no bonus; the other options show the timer, with
        // currentTime and startingtime both at the start value.
        Menu.timeChosen(option);
        var timer = Find<timerScript>();
        Assert.Equal((option > 1, bonus), (Shown("Timer"), Menu.timeToAdd));
        if (option > 1) Assert.Equal((start, start), (timer.currentTime, timer.startingtime));
    }

    [Fact]
    public void TimeUnlimitedAndAChallengeStartTheGame()
    {
        Menu.modeChosen(1);
        // No timer, yet time runs and the pause button shows.
        Menu.timeUnlimited();
        Assert.Equal((1f, false, false, true), (Time.timeScale, Shown("Timer"), Shown("TimeMenu"), Shown("PauseButton")));
        // A challenge chosen from the pause menu is recorded in ModeTimeChallenge[2] and resumes
        // the game.
        Menu.PauseMenu();
        Menu.challengeChosen(3);
        Assert.Equal((3, 1f, false), (Menu.ModeTimeChallenge[2], Time.timeScale, Shown("PauseMenu")));
    }

    [Fact]
    public void PauseStopsSlidesAndTheTimerUntilResume()
    {
        Play();
        var timer = Find<timerScript>();
        // The tile just right of the player on (8, 8).
        var square = At(9, 8);
        Menu.PauseMenu();
        Assert.Equal((0f, 0.3f, true, false, true), (Time.timeScale, Find<AudioSource>().volume, Shown("PauseMenu"), Shown("PauseButton"), Menu.GameIsPaused));
        float time = timer.currentTime;
        // A full second of frames with D pressed in the first: neither the timer nor the tile
        // moves while paused.
        Press(KeyCode.D, 1);
        Assert.Equal((time, 9.0), (timer.currentTime, Math.Round(square.transform.position.x)));
        Menu.Resume();
        Assert.Equal((1f, 0.6f, false, true, false), (Time.timeScale, Find<AudioSource>().volume, Shown("PauseMenu"), Shown("PauseButton"), Menu.GameIsPaused));
        // No new key is pressed: the D from the pause still slides the tile from 9 to 8 once time
        // runs.
        Host.Run(0.3);
        Assert.Equal(8.0, Math.Round(square.transform.position.x));
    }

    [Fact]
    public void ResetGameLoadsTheSceneAnew()
    {
        Play();
        var squares = Squares;
        Find<SetsScoreCounterScript>().SetsComplete = 2;
        // LoadScene only marks the scene, which loads at the end of a frame, so two frames are
        // run: one that loads it and one that sends Start to the new objects.
        Menu.ResetGame();
        Host.Run(0.04);
        // The new scene's score starts at 0, and its menu freezes time again.
        Assert.Equal((0f, 0, true, false), (Time.timeScale, Find<SetsScoreCounterScript>().SetsComplete, Shown("ModeMenu"), Shown("PlayerCube")));
        // Except compares references, so all 225 tiles are new clones.
        Assert.Equal(225, Squares.Except(squares).Count());
    }

    [Fact]
    public void QuitGameEndsTheProgram()
    {
        Menu.QuitGame();
        Assert.True(Host.quit);
        // Host.quit is static; clearing it keeps it from leaking into later tests.
        Host.quit = false;
    }

    [Fact]
    public void PuzzleMakerBuildsTheGridAndShowsThePlayerTwoSecondsIntoTheGame()
    {
        Assert.Equal(225, Squares.Length);
        foreach (var square in Squares)
        {
            // At the start each tile sits one unit above its zero-based IDs, on cells 1 to 15.
            Assert.Equal(square.SquareIDX + 1, square.transform.position.x);
            Assert.Equal(square.SquareIDY + 1, square.transform.position.y);
            Assert.Same(Find<PlayerCubeController>(), square.playercube);
        }
        Assert.Equal(225, Squares.Select(s => (s.transform.position.x, s.transform.position.y)).Distinct().Count());
        Host.Run(3); // the menu's frozen time: the wait has not begun
        Assert.False(Named("PlayerCube").activeSelf);
        // The player appears between 1.9 s and 2.1 s after the time is chosen.
        Find<MenuControllerScript>().timeChosen(2);
        Host.Run(1.9);
        Assert.False(Named("PlayerCube").activeSelf);
        Host.Run(0.2);
        Assert.True(Named("PlayerCube").activeSelf);
    }

    [Fact]
    public void SquaresFlickerForFiftyFixedStepsThenKeepAColour()
    {
        Menu.timeChosen(1);
        // 49 frames after choosing a time no tile has picked yet; two more frames pass the
        // fiftieth fixed step.
        Host.Run(0.98);
        Assert.All(Squares, s => Assert.False(s.haspicked));
        Host.Run(0.04);
        foreach (var s in Squares)
        {
            int c = s.SquareIDcolor;
            Assert.Same(s.sprnest[c], s.spriterenderer.sprite);
            // Green sets only isgreen; red, purple and black each set their own bool and enable
            // the Animator.
            Assert.Equal((c == 1, c == 2, c == 3, c == 4, c >= 2 && c <= 4),
                (s.isgreen, s.animator.GetBool("IsRed"), s.animator.GetBool("IsPurple"), s.animator.GetBool("IsBlack"), s.animator.enabled));
        }
    }

    [Fact]
    public void KeysSlideEveryTileOneUnitTheOtherWayWrappingAtTheEdges()
    {
        Play();
        // Each row gives the key, the tile shift, the player's facing in degrees and
        // lastdirection; tiles move against the key, so D slides them left while the player faces
        // 270.
        foreach (var (key, dx, dy, facing, direction) in new[] { (KeyCode.D, -1, 0, 270f, 2), (KeyCode.W, 0, -1, 0f, 1), (KeyCode.A, 1, 0, 90f, 4), (KeyCode.S, 0, 1, 180f, 3) })
        {
            var before = Squares.ToDictionary(s => s, s => (x: Math.Round(s.transform.position.x), y: Math.Round(s.transform.position.y)));
            Press(key);
            Assert.Equal((facing, direction), (Player.transform.rotation.eulerAngles.z, Player.lastdirection));
            foreach (var (s, p) in before)
                Assert.Equal(((p.x + dx + 14) % 15 + 1, (p.y + dy + 14) % 15 + 1), (Math.Round(s.transform.position.x), Math.Round(s.transform.position.y)));
        }
        // The four slides cancel out; the tests then find each ID equal to the position itself.
        Assert.All(Squares, s => Assert.Equal(((int)s.transform.position.x, (int)s.transform.position.y), (s.SquareIDX, s.SquareIDY)));
        var square = At(9, 8);
        // GoRight called on every tile does what D does: the tile at 9 moves to 8 and
        // lastdirection becomes 2.
        foreach (var s in Squares) s.GoRight();
        Host.Run(0.3);
        Assert.Equal((8.0, 2), (Math.Round(square.transform.position.x), Player.lastdirection));
    }

    [Fact]
    public void EightGreensFinishASetThatScoresAndAddsTheBonus()
    {
        Play();
        var timer = Find<timerScript>();
        // Eight greens in row 8, at x = 9 to 15 and 1, so each D press slides the next one onto
        // the player's cell (8, 8).
        var greens = Enumerable.Range(9, 7).Append(1).Select(x => At(x, 8)).ToArray();
        foreach (var s in greens) Paint(s, 1);
        Press(KeyCode.D);
        // The first green makes i = 1 and shows the first Scale clone, and the tile under the
        // player turns plain.
        Assert.Equal((1, true), (Player.i, Shown("Scale[0](Clone)")));
        Assert.Same(greens[0].sprnest[0], greens[0].spriterenderer.sprite);
        Host.Run(0.6);
        Assert.False(Shown("Scale[0](Clone)"));
        float time = timer.currentTime;
        // Seven more presses make eight: the count wraps to 0, one set is scored, and the timer
        // gains the 10 s bonus less the 7 x 0.3 s those presses took.
        for (int n = 1; n < 8; n++) Press(KeyCode.D);
        Assert.Equal((0, 1, 1f), (Player.i, Find<SetsScoreCounterScript>().SetsComplete, timer.completedscales));
        Assert.Equal(time + 10 - 7 * 0.3, timer.currentTime, 0.05);
        // Once the set completes, all eight tiles show green again.
        Assert.All(greens, s => Assert.Same(s.sprnest[1], s.spriterenderer.sprite));
        // A green slid onto the player after the set no longer counts as green.
        Paint(At(9, 8), 1);
        Press(KeyCode.D);
        Assert.False(At(8, 8).isgreen);
    }

    [Fact]
    public void RedTileResetsTheCount()
    {
        Play();
        var green = At(9, 8);
        // The green at 9 scores first; the red at 10 arrives on the next press.
        Paint(green, 1);
        Paint(At(10, 8), 2);
        Press(KeyCode.D);
        Press(KeyCode.D);
        // Red drops the count to 0 and makes the red particles and ResetScale clones; the tile
        // that scored shows green again.
        Assert.Equal((0, true, true), (Player.i, Shown("redparticles(Clone)"), Shown("ResetScale(Clone)")));
        Assert.Same(green.sprnest[1], green.spriterenderer.sprite);
        // One second later the red particles are gone.
        Host.Run(1);
        Assert.False(Shown("redparticles(Clone)"));
    }

    [Fact]
    public void PurpleTilesSlipThePlayerOnWithTheSlipSound()
    {
        Play();
        var stop = At(11, 8);
        Paint(At(9, 8), 3);
        Paint(At(10, 8), 3);
        // One press over two purple tiles: the player keeps slipping across both.
        Press(KeyCode.D, 0.4);
        Assert.InRange(Host.objects.Count(o => o.name == "pshewpref(Clone)"), 1, 7); // at most one every three steps
        Host.Run(0.5);
        // The tile from 11 ends on 8, three cells from one press, and slipping has ended.
        Assert.Equal((8.0, false), (Math.Round(stop.transform.position.x), Player.slipping));
    }

    [Fact]
    public void BlackTilesTakeThePlayerUnderneathToTheNextBlackTile()
    {
        Play();
        // Black at 9 and 12, with a green and a red between them.
        var exit = At(12, 8);
        Paint(At(9, 8), 4);
        Paint(At(10, 8), 1);
        Paint(At(11, 8), 2);
        Paint(exit, 4);
        Press(KeyCode.D);
        // Entering at the first black, the player goes underneath and turns transparent, with the
        // in-particles and the lower portal sound.
        Assert.Equal((true, 0f, true, true), (Player.underneath, Player.spriterenderer.color.a, Shown("inparticles(Clone)"), Shown("Lowerportalsound(Clone)")));
        Host.Run(0.6);
        Assert.Equal((false, 1f, true, true), (Player.underneath, Player.spriterenderer.color.a, Shown("outparticles(Clone)"), Shown("Highportalsound(Clone)")));
        // The green and red passed underneath neither score nor trigger red, and the exit black
        // ends on the player's cell.
        Assert.Equal((0, false, 8.0), (Player.i, Shown("redparticles(Clone)"), Math.Round(exit.transform.position.x)));
    }

    [Fact]
    public void TimerCountsDownRestartsAndLosesAtZero()
    {
        Menu.timeChosen(2);
        Host.Run(3.1);
        var text = Named("Timer").GetComponent<Text>();
        Assert.Equal("41", text.text);
        // Restarts the countdown, so one frame later the text reads 44 rather than continuing down
        // from 41.
        Find<timerScript>().startGameInTimer();
        Host.Frame();
        Assert.Equal("44", text.text);
        // 46 s runs the 45 s timer out: it shows YOU LOSE, stops time and hides the pause button.
        Host.Run(46);
        Assert.Equal(("YOU LOSE", 0f, false), (text.text, Time.timeScale, Shown("PauseButton")));
    }

    [Fact]
    public void ScoreTextShowsTheCompletedSets()
    {
        Find<SetsScoreCounterScript>().SetsComplete = 3;
        // One frame lets the score script write the count into its Text.
        Host.Frame();
        Assert.Equal("3", Named("Score").GetComponent<Text>().text);
    }

    [Fact]
    public void MusicPlaysItsLoop()
    {
        var source = Find<AudioSource>();
        // Already playing after the constructor's single frame.
        Assert.Equal((true, true, "loop"), (source.isPlaying, source.loop, source.clip?.name));
    }

    [Fact]
    public void ResetLeftMovesWhatStaysInIts3DTriggerTenUnitsRight()
    {
        // Objects made after the scene load join Host.objects and take part from the next frame.
        var reset = new GameObject("ResetLeft");
        reset.AddComponent<ResetLeftScript>();
        // Half width 12.5 plus the box's 0.5, so Box stays inside while its x offset is under 13.
        reset.AddComponent<Collider>().size = new Vector3(25, 1, 1);
        var box = new GameObject("Box");
        box.AddComponent<Collider>();
        var flat = new GameObject("Flat");
        // Flat has only a 2D collider, which the 3D overlap check ignores, so it stays at 0.
        flat.AddComponent<Collider2D>();
        // Triggers run only while time runs, and the loaded menu has set it to 0.
        Time.timeScale = 1f;
        // Five fixed steps: Box goes from 0 to 10 to 20, and at 20 it is out of the trigger and
        // stops.
        Host.Run(0.1);
        Assert.Equal((20f, 0f), (box.transform.position.x, flat.transform.position.x));
    }
}
