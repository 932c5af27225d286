/*
 * Runs console lines through the CommandManager instance that Game.Initialize sets up. Execute
 * returns true for accepted lines and false for unknown commands or bad arguments. Refused lines
 * leave dev mode and the stored server channel as they were.
 */
using Dml.Command;
using UnityEngine;
using Xunit;

public class DevConsoleTests : EngineTest
{
    // Game.Initialize sets up the console with the controllers it builds, as GameInitialize starts it.
    private static CommandManager InitializeGame()
    {
        new GameObject("Game").AddComponent<Game>().Initialize();
        return CommandManager.Instance;
    }

    [Fact]
    public void DevModeOnlyWithItsCode()
    {
        var command = InitializeGame();
        // Any other number is accepted too, but it turns dev mode off.
        Assert.True(command.Execute("devmode 2542"));
        Assert.True(DevConsole.IsDevMode);
        Assert.True(command.Execute("devmode 1"));
        Assert.False(DevConsole.IsDevMode);
    }

    [Fact]
    public void ServerChannelAndRefusedLines()
    {
        var command = InitializeGame();
        command.Execute("devmode 2542");
        Assert.True(command.Execute("server 3"));
        Assert.Equal(3, PlayerPrefs.GetInt("SERVER_CHANNEL"));
        // Server with no argument is still accepted, and the stored channel stays 3.
        Assert.True(command.Execute("server"));
        foreach (var line in new[] { "devmode x", "devmod 1", "server x" })
        {
            Assert.False(command.Execute(line));
        }
        Assert.True(DevConsole.IsDevMode);
        Assert.Equal(3, PlayerPrefs.GetInt("SERVER_CHANNEL"));
    }
}
