using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.Hosting;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test is a fresh install: its own save folder, server stand-in (with its own copy of the data
// folder) and engine. A test fails when the host counted an exception it did not expect.
public abstract class GameTest : IDisposable
{
    protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected readonly string serverData;
    protected readonly GameServer server;
    protected int expectedExceptions;

    protected GameTest()
    {
        serverData = Path.Combine(saveDir, "server");
        Directory.CreateDirectory(serverData);
        foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data")))
            File.Copy(file, Path.Combine(serverData, Path.GetFileName(file)));
        server = new GameServer(serverData);
        server.Start();
        Online(true);
        Restart();
    }

    protected void Online(bool online) =>
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", online ? server.Url : null);

    // A new run of the game on the same device: fresh engine and statics, saves kept.
    protected void Restart()
    {
        Host.Reset(Path.Combine(saveDir, "save"), typeof(GameManager).Assembly);
        Scenes.Register();
    }

    protected void Boot() => Commands.Boot();

    // Boots, records the tutorial level's win as the game does, and boots again to the menu.
    protected void BootToMenu()
    {
        Boot();
        GameManager.instance.goToNextLevel(LevelState.SOLVED);
        Restart();
        Boot();
        Assert.Equal(Constants.scene_menu, Scene);
    }

    // From the menu: Continue to the last level, then open its clue card so the pieces are built.
    protected void PlayFromMenu()
    {
        Click("ContinueButton");
        Assert.Equal(Constants.scene_gamePlay, Scene);
        Click("CluePreviewButton");
    }

    // The drags (blockCode to cell) that solve each bundled level and the served daily level.
    static readonly Dictionary<int, (int block, int x, int y)[]> solutions = new Dictionary<int, (int, int, int)[]>
    {
        [0] = new[] { (3, -2, 0), (4, -2, -1), (5, -2, -2) },
        [1] = new[] { (2, 0, 0), (1, 1, 0), (3, 0, -1) },
        [2] = new[] { (3, -1, 0), (4, 1, -1) },
        [3] = new[] { (1, 1, 0), (4, 0, -1) },
        [4] = new[] { (3, -1, 0), (4, 1, -1) },
        [8] = new[] { (3, -1, 0), (4, 1, -1) },
        [9001] = new[] { (2, -1, 0), (1, 0, 0), (4, -2, -1) },
    };

    protected static void Solve()
    {
        foreach (var (block, x, y) in solutions[GameManager.instance.getCurrentLevelCode()]) Drag(block, x, y);
    }

    protected static void Drag(int block, int x, int y)
    {
        Assert.True(Commands.Drag(block, x, y), "no block " + block);
        Settle(1);
    }

    protected static Vector2 Cell(int block) => Commands.FindBlock(block).alphabetBlock.position;
    protected static int Group(int block) => Commands.FindBlock(block).alphabetBlock.attachCode;

    protected static int Scene => SceneManager.GetActiveScene().buildIndex;
    protected static void Settle(float seconds = 2) => Commands.Settle(seconds);

    protected static void Click(string name, int n = 0)
    {
        Assert.True(Commands.Click(name, n), "no tappable button " + name);
        Settle();
    }

    protected static GameObject Find(string name) => Host.SceneObjects.First(g => g.name == name);
    protected static bool Shown(string name) => Host.SceneObjects.Any(g => g.name == name && g.activeInHierarchy);
    protected static string TextOf(string name) => Find(name).GetComponent<Text>().text;
    protected static int Coins => GameManager.instance.getStoreInstance().getCoinsAmount();
    protected string SavePath(string file) => Path.Combine(saveDir, "save", file);
    protected int Reports(string path) => server.Reports.Count(r => r.Path == path);

    public void Dispose()
    {
        int exceptions = Host.ExceptionCount;
        string what = string.Join("\n", Host.Exceptions);
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        server.Dispose();
        try { Directory.Delete(saveDir, true); } catch (IOException) { }
        Assert.True(exceptions == expectedExceptions, what);
    }
}
