/*
 * Checks that a game, shop and hint pack served while the app runs replace the ones in use and are
 * written to the save folder, and that later requests which get no data keep the cached ones. The
 * test writes edited server files, restarts, and asks for the game while the second loading scene
 * is active. It then deletes the shop and hint-pack files and goes offline to show that the
 * current values stay. A final restart shows that the saved game is read back at boot.
 */
using System.IO;
using System.Threading;
using UnityEngine.Hosting;
using UnityEngine.SceneManagement;
using Xunit;

public class ContentTests : GameTest
{
    [Fact]
    public void ServedGameShopAndHintPackReplaceTheCurrentOnesAndAreCachedWhileMinusOneKeepsThem()
    {
        BootToMenu();
        var player = MyAnalyticsManager.instance.Player;
        var bundled = File.ReadAllText(Path.Combine(System.AppContext.BaseDirectory, "Resources", "Game Levels", "DefaultGames", "GameForVersion1.3.3new.json"));
        // Only the name field changes, so the served game is the bundled one renamed "served", and
        // the asserts can tell it from the default.
        File.WriteAllText(Path.Combine(serverData, "game.json"), bundled.Replace("\"name\": \"default\"", "\"name\": \"served\""));
        File.WriteAllText(Path.Combine(serverData, "shop.json"), "{\"name\":\"served shop\",\"coinPacks\":[{\"price\":1,\"coinCount\":2,\"bazaarId\":\"coin_pack_1\"}],\"doubleCoin\":{\"active\":0}}");
        File.WriteAllText(Path.Combine(serverData, "hint-pack.json"), "{\"name\":\"served pack\",\"type\":\"DAY_RES\",\"maxUseInDay\":5,\"initialCoins\":81}");

        // The game is asked for while the second loading scene shows its progress bar.
        Restart();
        Host.LoadScene(0);
        // Each pass drains pending work until build index 1 is active, so getGame is called while
        // that loading scene is up.
        Assert.True(Host.RunUntil(() => { Host.RunUntilIdle(); return SceneManager.GetActiveScene().buildIndex == 1; }));
        LevelsRepo.instance.getGame();
        // The answer comes while the loading scene still shows.
        while (Host.PendingRequests > 0) Thread.Sleep(1);
        EconomyInitializer.instance.getShop(player.group, player.id, "1.3.3");
        EconomyInitializer.instance.getHintPack(player.group, player.id, "1.3.3");
        Settle();

        Assert.Equal("served", LevelsRepo.instance.currentGame.name);
        Assert.Contains("served", File.ReadAllText(SavePath("gameData.dat")));
        Assert.Equal("served shop", EconomyInitializer.instance.currentShop.name);
        Assert.Contains("served shop", File.ReadAllText(SavePath("shopData.dat")));
        Assert.Equal(5, EconomyInitializer.instance.currentHintPack.maxUseInDay);
        Assert.Contains("served pack", File.ReadAllText(SavePath("hintPackData.dat")));

        // With the files removed, and then with the network off, the requests get nothing back;
        // neither case may clear the cached shop or hint pack.
        File.Delete(Path.Combine(serverData, "shop.json"));
        File.Delete(Path.Combine(serverData, "hint-pack.json"));
        EconomyInitializer.instance.getShop(player.group, player.id, "1.3.3");
        EconomyInitializer.instance.getHintPack(player.group, player.id, "1.3.3");
        Online(false);
        EconomyInitializer.instance.getShop(player.group, player.id, "1.3.3");
        Settle();
        Assert.Equal("served shop", EconomyInitializer.instance.currentShop.name);
        Assert.Equal("served pack", EconomyInitializer.instance.currentHintPack.name);

        // The network is still off here, so the served name after boot can only come from what was
        // saved.
        Restart();
        Boot();
        Assert.Equal("served", LevelsRepo.instance.currentGame.name);
    }
}
