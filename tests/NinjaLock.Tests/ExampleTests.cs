/*
 * Runs the example program as a child process and checks its text screens with xUnit. Game starts
 * it in a folder, which is a fresh temporary one unless a folder is given. It writes one command
 * per line and reads back a screen, which is the lines up to the next empty line. While reading,
 * it records which unit each cell background has shown, so WinningTrace can rebuild the board
 * after stealth hides units and search it for a path that PatternProvider.CheckPath accepts. The
 * tests walk the menu, lesson, round, pause and time-up flows, and two of them pass a folder so
 * they can check saved progress.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using NinjaLock.PatternGeneration;
using Xunit;
using Path = System.IO.Path;

/// <summary>
/// Plays the example program, as its users start it, in a folder of its own: commands in, screens
/// out.
/// </summary>
public sealed class Game : IDisposable {
    private readonly Process process;
    /// <summary>
    /// The latest screen read. It is replaced after start-up and after each command, so tests can
    /// read it directly as well as from Do's return.
    /// </summary>
    public string Screen;
    /// <summary>
    /// The unit that each cell background has shown, so that a stealth board can be read as well.
    /// </summary>
    private readonly Dictionary<string, UnitType> unitOnBackground = new Dictionary<string, UnitType>();

    /// <summary>
    /// The program is Example.dll next to the test assembly, run through dotnet. A null folder gets
    /// its own new temporary directory, so each such Game starts with no saved progress.
    /// </summary>
    public Game(string folder = null) {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Example.dll")) {
            WorkingDirectory = folder ?? Directory.CreateTempSubdirectory().FullName,
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        process = Process.Start(start);
        // The first screen must be consumed before any command is sent, or every later read would
        // be one screen behind its command.
        Screen = Read();
    }

    public string Do(params string[] commands) {
        foreach (string command in commands) {
            process.StandardInput.WriteLine(command);
            // One screen is read after each command, and only the last screen is returned.
            Screen = Read();
        }
        return Screen;
    }

    private string Read() {
        List<string> lines = new List<string>();
        string line;
        // The loop stops at an empty line or at the end of output, when ReadLine returns null. So
        // after the program quits, the screen is whatever lines came before, such as "quit".
        while (!string.IsNullOrEmpty(line = process.StandardOutput.ReadLine())) {
            lines.Add(line);
            // A cell shown as "?" is hidden by stealth and is skipped, so its background keeps the
            // unit recorded earlier. Otherwise the unit is the second word after " with ": from
            // "cell 4: blue with x Samurai" the key is "blue" and the unit is Samurai.
            if (line.StartsWith("cell ") && !line.Contains("with ?")) {
                unitOnBackground[Background(line)] = Enum.Parse<UnitType>(line.Split(" with ")[1].Split(' ')[1]);
            }
        }
        // The empty terminator line is left out. The trailing "\n" lets tests match whole lines
        // such as "step: 1\n".
        return string.Join("\n", lines) + "\n";
    }

    /// <summary>
    /// From the menu through chapter 1's lesson into a round.
    /// </summary>
    public string StartChapter1() {
        // Chapter 1 opens its lesson at step 1, and seven Continue clicks lead through it into a
        // round.
        Assert.Contains("step: 1\n", Do("click Start", "click Chapter 1"));
        for (int step = 1; step <= 7; step++) {
            Do("click Continue");
        }
        Assert.StartsWith("== Game ==", Screen);
        return Screen;
    }

    /// <summary>
    /// Returns the text between ": " and " with ", the background name used as the key of
    /// unitOnBackground.
    /// </summary>
    private static string Background(string cellLine) {
        return cellLine.Split(" with ")[0].Split(": ")[1];
    }

    /// <summary>
    /// A path over the shown board that the rules let win: a cell's neighbours are the same on
    /// screen as in the board's own rows.
    /// </summary>
    public string WinningTrace() {
        // Cells are taken in screen order, so list index i is board cell i. A background never
        // seen unhidden makes the dictionary indexer throw KeyNotFoundException.
        List<UnitType> units = Screen.Split('\n').Where(line => line.StartsWith("cell "))
            .Select(line => unitOnBackground[Background(line)]).ToList();
        Pattern board = new Pattern(units);
        // Depth-first, lazy enumeration of simple paths that extend the given one. Each path is
        // yielded before its longer versions.
        IEnumerable<List<int>> paths(List<int> path) {
            yield return path;
            int last = path[^1];
            // A next cell must be unused and at most one row and one column away on the 3x3 grid,
            // diagonals included. From cell 4 (row 1, column 1) all eight others qualify; from
            // cell 0 only 1, 3 and 4 do.
            foreach (int next in Enumerable.Range(0, 9).Where(c => !path.Contains(c) && Math.Abs(c % 3 - last % 3) <= 1 && Math.Abs(c / 3 - last / 3) <= 1)) {
                foreach (List<int> longer in paths(path.Append(next).ToList())) {
                    yield return longer;
                }
            }
        }
        // Starts are tried from 0 to 8, and the search stops at the first accepted path of two or
        // more cells, since the program discards one-cell traces. First throws if no path wins.
        List<int> winning = Enumerable.Range(0, 9).SelectMany(start => paths(new List<int> { start }))
            .First(path => path.Count > 1 && PatternProvider.CheckPath(board, path, out _));
        return "trace " + string.Join(" ", winning);
    }

    /// <summary>
    /// Closing standard input ends the program's command stream, and waiting keeps the process from
    /// outliving the test.
    /// </summary>
    public void Dispose() {
        process.StandardInput.Close();
        process.WaitForExit();
    }
}

public class ExampleTests {
    [Fact]
    public void MenuOpensTheChapterAndLessonSelectorsAndExits() {
        using Game game = new Game();
        Assert.Equal("== Menu ==\n[Start]\n[Help]\n[Exit]\n", game.Screen);
        Assert.StartsWith("== Level ==", game.Do("click Start"));
        Assert.StartsWith("== Menu ==", game.Do("click Back"));
        Assert.StartsWith("== HelpMenu ==", game.Do("click Help"));
        Assert.StartsWith("== Menu ==", game.Do("click Back"));
        // After Exit the program prints "quit" and its output ends, which also ends Read.
        Assert.Equal("quit\n", game.Do("click Exit"));
    }

    [Fact]
    public void ChapterSelectorOpensOnlyChapterOneOnTheFirstRun() {
        using Game game = new Game();
        Assert.Equal("== Level ==\n[Chapter 1]\nChapter 1 best: 00\n[Chapter 2] locked\nChapter 2 best: 00\n"
            + "[Chapter 3] locked\nChapter 3 best: 00\n[Chapter 4] locked\nChapter 4 best: 00\n"
            + "unlockText: Need Min 5 Points In Chapter 1 to Unlock Chapter 2\n[Back]\n", game.Do("click Start"));
        // Clicking a locked chapter leaves the selector on screen.
        Assert.StartsWith("== Level ==", game.Do("click Chapter 2"));
    }

    [Fact]
    public void LessonSelectorOpensOnlyLessonOne() {
        using Game game = new Game();
        Assert.Equal("== HelpMenu ==\n[Lesson 1]\n[Lesson 2] locked\n[Lesson 3] locked\n[Lesson 4] locked\n[Back]\n", game.Do("click Help"));
        // A locked lesson does not open either.
        Assert.StartsWith("== HelpMenu ==", game.Do("click Lesson 2"));
        Assert.Contains("step: 1\n[Continue]", game.Do("click Lesson 1"));
    }

    [Fact]
    public void LessonDoneFromTheLessonSelectorReturnsToMenuAndIsSkippedAfter() {
        using Game game = new Game();
        game.Do("click Help", "click Lesson 1");
        // The demo cells wear the saved mapping's backgrounds, and units of the same colour.
        foreach (string unit in new[] { "Shogun", "Peasant", "Samurai", "Ninja", "Archer" }) {
            // The colour is the second-last word of the line ending in the unit's name. The "bg"
            // line found by the unit's first four letters must list it, for example "bgShog" for
            // Shogun.
            string color = game.Screen.Split('\n').First(line => line.EndsWith(" " + unit)).Split(' ')[^2];
            Assert.Contains(": " + color + " ", game.Screen.Split('\n').First(line => line.StartsWith("bg" + unit[..4])));
        }
        // Six clicks move from step 1 to step 7. The seventh ends a lesson opened from the
        // selector and returns to the menu.
        for (int step = 1; step < 7; step++) {
            Assert.Contains("step: " + (step + 1) + "\n", game.Do("click Continue"));
        }
        Assert.StartsWith("== Menu ==", game.Do("click Continue"));
        // Once the lesson is done, chapter 1 goes straight to a round.
        Assert.StartsWith("== Game ==", game.Do("click Start", "click Chapter 1"));
    }

    [Fact]
    public void RoundWonTurnsGreenAndScores() {
        using Game game = new Game();
        string board = game.StartChapter1();
        Assert.Contains("time: 120\npoints: 00\n", board);
        Assert.Matches(@"gui: \d+\.\d ms \(\d+ fps\)", board);
        string screen = game.Do(game.WinningTrace());
        Assert.Contains("points: 01\nmsg: Correct\n[Next]", screen);
        Assert.Contains("line ", screen);
        // After a win no line or cell is marked red.
        Assert.DoesNotContain(": red", screen);
        Assert.Contains("sounds: sword", screen);
    }

    [Fact]
    public void RoundLostTurnsRedAndNextDealsANewBoard() {
        using Game game = new Game();
        game.StartChapter1();
        // A path of two cells never kills the two or more Shoguns that every board holds.
        Assert.Contains("points: 00\nmsg: Wrong\n[Next]", game.Do("trace 0 1"));
        Assert.Contains("line RIGHT: red", game.Screen);
        string next = game.Do("click Next");
        // Next clears the result, so neither the Next button nor any drawn line remains.
        Assert.DoesNotContain("[Next]", next);
        Assert.DoesNotContain("line ", next);
    }

    [Fact]
    public void TraceOfOneCellIsThrownAway() {
        using Game game = new Game();
        game.StartChapter1();
        // A one-cell trace gives no result and leaves no " *" on the screen.
        string screen = game.Do("trace 4");
        Assert.DoesNotContain("[Next]", screen);
        Assert.DoesNotContain(" *", screen);
        // A two-cell trace that follows is judged on its own, and cell 3 to cell 4 draws a line to
        // the RIGHT.
        Assert.Contains("msg: Wrong", game.Do("trace 3 4"));
        Assert.Contains("line RIGHT: red", game.Screen);
    }

    [Fact]
    public void PauseStopsTheCountdownUntilResume() {
        using Game game = new Game();
        game.StartChapter1();
        // One second takes the countdown from 120 to 119.
        Assert.Contains("time: 119", game.Do("wait 1"));
        Assert.Contains("[Resume]\n[Quit]", game.Do("click Menu"));
        Assert.Contains("time: 119", game.Do("wait 5"));
        Assert.DoesNotContain("[Resume]", game.Do("click Resume"));
        Assert.Contains("time: 118", game.Do("wait 1"));
        // Losing focus pauses the round just as the Menu button does.
        Assert.Contains("[Resume]", game.Do("unfocus"));
        Assert.Contains("time: 118", game.Do("wait 5"));
        Assert.StartsWith("== Menu ==", game.Do("click Quit"));
    }

    [Fact]
    public void TimeUpSavesTheRoundAndUnlocksChapterTwoAtFivePoints() {
        // Both Game instances share this folder, so the second one reads what the first one saved.
        string folder = Directory.CreateTempSubdirectory().FullName;
        using (Game game = new Game(folder)) {
            game.StartChapter1();
            // Stealth hides the units; such a round is thrown away with a losing trace.
            while (!game.Screen.Contains("points: 05")) {
                game.Do(game.Screen.Contains("with ?") ? "trace 0 1" : game.WinningTrace(), "click Next");
            }
            // The rounds were queued, and no statistics server runs here.
            string end = game.Do("wait 121");
            Assert.StartsWith("Statistics not sent", end);
            Assert.Contains("== End ==", end);
            Assert.Contains("scoreValue: 05\nhighscoreValue: 05", end);
            // Try again deals a fresh round of the same chapter.
            Assert.StartsWith("== Game ==", game.Do("click Try again"));
        }
        // The saved progress is read again at the next start.
        using (Game game = new Game(folder)) {
            string level = game.Do("click Start");
            Assert.Contains("[Chapter 2]\n", level);
            Assert.Contains("Chapter 1 best: 05", level);
            Assert.Contains("Unlock Chapter 3", level);
            // A round with no trace scores 00, while the best of 05 is kept.
            game.Do("click Chapter 1", "wait 121");
            Assert.Contains("scoreValue: 00\nhighscoreValue: 05", game.Screen);
        }
    }

    [Fact]
    public void MenuAfterTimeUpResetsTheStealthWins() {
        string folder = Directory.CreateTempSubdirectory().FullName;
        using Game game = new Game(folder);
        game.StartChapter1();
        // Rounds are lost until one is announced as Stealth; that round is then won and the time
        // is run out.
        while (!game.Screen.Contains("msg: Stealth")) {
            game.Do("trace 0 1", "click Next");
        }
        game.Do(game.WinningTrace(), "click Next", "wait 121");
        string prefs = Path.Combine(folder, "PlayerPrefs.txt");
        // The prefs file stores one key, a tab and a value per line.
        Assert.Contains("Level1STW\t1\n", File.ReadAllText(prefs));
        Assert.StartsWith("== Menu ==", game.Do("click Menu"));
        Assert.Contains("NowSWin\t0\n", File.ReadAllText(prefs));
    }
}
