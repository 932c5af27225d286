/// <summary>
/// Gathers the room commands for one novel step, keeping the latest of each kind and one character
/// command per position slot, then flattens them into a list. SetupCommand should run once after
/// all AssignCommand calls. It appends to the list without clearing it, in a fixed order:
/// characters by slot, then background, foreground, mini foreground, music, CG and image.
/// GetCommand hands back that same list instance.
/// </summary>
public class NovelCommand
{
    private readonly RoomCommand.NovelCharacterCommand[] charCommand;
    private RoomCommand.BGCommand bgCommand;
    private RoomCommand.FGCommand fgCommand;
    private RoomCommand.FGMiniCommand fgminiCommand;
    private RoomCommand.MusicCommand musicCommand;
    private RoomCommand.CGCommand cgCommand;
    private RoomCommand.NovelImageCommand imageCommand;
    private readonly System.Collections.Generic.List<RoomCommand.ICommand> command;

    public NovelCommand()
    {
        // The array has one slot per Position name, and AssignCommand indexes it with the cast
        // PositionSlot, so a later command for the same position replaces the earlier one.
        charCommand = new RoomCommand.NovelCharacterCommand[System.Enum.GetNames(typeof(RoomCommand.NovelCharacterCommand.Position)).Length];
        bgCommand = null;
        fgCommand = null;
        fgminiCommand = null;
        // Music starts as an "empty" command, and AssignCommand never stores null, so SetupCommand
        // always adds a music entry.
        musicCommand = new RoomCommand.MusicCommand("empty");
        cgCommand = null;
        imageCommand = null;
        command = new System.Collections.Generic.List<RoomCommand.ICommand>();
    }

    public void AssignCommand(RoomCommand.ICommand item)
    {
        // Items of other types, and null, match no case and are ignored.
        switch (item)
        {
            case RoomCommand.BGCommand cmd:
                bgCommand = cmd;
                break;
            case RoomCommand.FGCommand cmd:
                fgCommand = cmd;
                break;
            case RoomCommand.FGMiniCommand cmd:
                fgminiCommand = cmd;
                break;
            case RoomCommand.MusicCommand cmd:
                musicCommand = cmd;
                break;
            case RoomCommand.CGCommand cmd:
                cgCommand = cmd;
                break;
            case RoomCommand.NovelImageCommand cmd:
                imageCommand = cmd;
                break;
            case RoomCommand.NovelCharacterCommand cmd:
                charCommand[(int)cmd.PositionSlot] = cmd;
                break;
        }
    }

    public void SetupCommand()
    {
        foreach (RoomCommand.NovelCharacterCommand c in charCommand)
        {
            if (c != null)
            {
                command.Add(c);
            }
        }
        // Background, foreground, CG and image commands are dropped when IsEmpty; character and
        // music commands are not checked.
        if (bgCommand != null && !bgCommand.IsEmpty)
        {
            command.Add(bgCommand);
        }
        if (fgCommand != null && !fgCommand.IsEmpty)
        {
            command.Add(fgCommand);
        }
        if (fgminiCommand != null && !fgminiCommand.IsEmpty)
        {
            command.Add(fgminiCommand);
        }
        if (musicCommand != null)
        {
            command.Add(musicCommand);
        }
        if (cgCommand != null && !cgCommand.IsEmpty)
        {
            command.Add(cgCommand);
        }
        if (imageCommand != null && !imageCommand.IsEmpty)
        {
            command.Add(imageCommand);
        }
    }

    public System.Collections.Generic.List<RoomCommand.ICommand> GetCommand()
    {
        return command;
    }
}
