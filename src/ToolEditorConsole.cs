/*
 * Creates and activates a console as soon as a ToolEditorConsole is constructed, after obtaining
 * the shared command manager.
 */
using Dml.Command;
using Dml.Console;

public class ToolEditorConsole
{
    public Console console { get; private set; }

    public ToolEditorConsole()
    {
        Setup();
    }

    void Setup()
    {
        var command = CommandManager.Instance;
        SetupCommand(command);
        // The console starts at the right screen edge, opens by default and keeps no saved state.
        var option = new ConsoleOption()
        {
            StartPosition = new UnityEngine.Vector2(UnityEngine.Screen.width, 0),
            SaveState = false,
            DefaultOpen = true,
        };
        console = Console.Setup(option);
        console.Active = true;
    }

    void SetupCommand(CommandManager command)
    {
    }
}
