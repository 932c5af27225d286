/*
 * Acts as a static story cursor shared by every caller. It holds a command list, the position of
 * the next command, a label-to-index map and the current choices. SetStoryCommands loads commands,
 * and GetCommandUntilAsk hands them out in batches that end at the next choice or goto.
 * ChooseChoice turns the picked choice into a player message plus a jump or the next batch,
 * applies any variable updates, and sends the result through the callback registered in Setup.
 * Setup supplies that callback and the story type, and SetLabelIndexDict supplies the targets for
 * label jumps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RoomCommand;
using Pritaza.Network;

public static class LocalStoryHelper
{
    /// <summary>
    /// Filled by SetChoiceData and indexed by ChooseChoice. ClearData resets it to null.
    /// </summary>
    public static ChoiceData[] currentChoice { get; private set; }
    /// <summary>
    /// Index of the next command to hand out. It moves forward only past a choice command, or to a
    /// label's index on a jump.
    /// </summary>
    private static int currentCommandIndex = 0;
    private static List<ICommand> storyCommands;
    private static Action<List<ICommand>> sendCommand = null;
    private static Dictionary<string, int> labelIndexDict = new();
    private static StoryType storyType = StoryType.NOVEL;

    public enum StoryType
    {
        NOVEL,
        CHAT,
    }

    public struct SetupParam
    {
        public Action<List<ICommand>> onReceiveCommandsCallback;
        public StoryType storyType;
    }

    public static void Setup(SetupParam param)
    {
        sendCommand = param.onReceiveCommandsCallback;
        storyType = param.storyType;
    }

    public static void SetStoryCommands(ICommand[] commands, Action callback)
    {
        // An empty array returns before ClearData runs, so the previous story stays loaded and the
        // callback is not invoked.
        if (commands.Length == 0) return;
        ClearData();
        storyCommands = commands.ToList();
        // Makes sure the list ends with an EndRoomCommand. For example, [A, B] becomes [A, B,
        // End], while [A, End] is left unchanged.
        if ((commands[commands.Length-1] is EndRoomCommand) == false)
        {
            storyCommands.Add(new EndRoomCommand());
        }
        callback?.Invoke();
    }

    public static void SetLabelIndexDict(Dictionary<string, int> dict)
    {
        labelIndexDict = dict;
    }

    /// <summary>
    /// Collects commands from the current index up to and including the first choice, then moves
    /// the index past that choice. For example, [Msg, Msg, Choice, Msg] at index 0 returns the
    /// first three and sets the index to 3. A goto also ends the batch but leaves the index where
    /// it was, so calling again returns the same batch until GetCommandUntilAskFromLabel moves the
    /// index.
    /// </summary>
    public static ICommand[] GetCommandUntilAsk()
    {
        var commands = new List<ICommand>();
        for (int i = currentCommandIndex; storyCommands != null && i < storyCommands.Count; i++)
        {
            var command = storyCommands[i];
            // A null entry ends the batch early and leaves the index unchanged.
            if (command == null) return commands.ToArray();
            commands.Add(command);
            if (command is ChatChoiceCommand|| command is NovelChoiceCommand)
            {
                currentCommandIndex = i + 1;
                break;
            }
            else if (command is GotoCommand || command is GotoWithConditionCommand)
            {
                break;
            }
        }
        return commands.ToArray();
    }

    public static ICommand[] GetCommandUntilAskFromLabel(string label)
    {
        var commands = new List<ICommand>();
        // An unknown label returns an empty array and leaves the index where it was.
        if (labelIndexDict.ContainsKey(label))
        {
            currentCommandIndex = labelIndexDict[label];
            commands.AddRange(GetCommandUntilAsk());
        }
        return commands.ToArray();
    }

    public static void ChooseChoice(int index)
    {
        var choice = currentChoice[index];
        if(choice != null)
        {
            var commands = new List<ICommand>();
            ICommand messageCommand;
            var message = choice.Choice;
            // The chosen text is echoed as a message from avatar id "me", built in novel or chat
            // form according to the story type given to Setup.
            if(storyType == StoryType.NOVEL)
            {
                messageCommand = new NovelMessageCommand(message, "me", "");
            }
            else
            {
                messageCommand = new ChatMessageCommand(message, "me", "default", 0.85f, "Player Name",new string[]{});
            }
            commands.Add(messageCommand);

            // The first goto entry that applies wins. An entry of the form "label if condition" is
            // used only when its condition passes, and a plain entry is always used. For example,
            // with ["a if x", "b"] the result is goto a when x holds, and goto b otherwise.
            if (choice.Goto.Length > 0)
            {
                foreach (var _goto in choice.Goto)
                {
                    var gotoSplit = _goto.Split(" if ");
                    if (gotoSplit.Length > 1)
                    {
                        if (StoryConditionHelper.CheckCondition(gotoSplit[1]) == false) continue;
                        commands.Add(new GotoCommand(gotoSplit[0].Trim()));
                        break;
                    }
                    else
                    {
                        commands.Add(new GotoCommand(_goto.Trim()));
                        break;
                    }
                }
            }
            // A count below 2 means no goto was added, so the next batch from the current index
            // (just after the choice) follows the message.
            if (commands.Count < 2) commands.AddRange(GetCommandUntilAsk());
            // Variables are updated before the commands are sent, so any receiver already sees the
            // new values.
            UpdateVariable(choice.Update);
            sendCommand?.Invoke(commands);
        }
    }

    private static void UpdateVariable(string[] update)
    {
        if (update.Length == 0) return;
        foreach (var variable in update)
        {
            // Each entry reads "name += n" or "name -= n". For example, "gold -= 5" adds -5 to
            // gold. Entries without either operator, or with a value that is not an integer, are
            // skipped.
            var strs = variable.Split(new[]{"+=", "-="}, StringSplitOptions.None);
            if (strs.Length == 2)
            {
                var mode = variable.Contains("+=") ? "+=" : "-=";
                var name = strs[0].Trim();
                var value_text = strs[1].Trim();
                int value;
                if (!int.TryParse(value_text, out value)) continue;
                if (mode.Equals("+=") || mode.Equals("-="))
                {
                    if (mode.Equals("-=")) value = -value;
                    LocalStoryVariable.UpdateVariable(name, value);
                }
            }
        }
    }

    public static void SetChoiceData(ChoiceData[] choice)
    {
        currentChoice = choice;
    }

    /// <summary>
    /// Resets only the cursor, the commands and the choices. The label map, the send callback and
    /// the story type set by Setup stay as they are.
    /// </summary>
    public static void ClearData()
    {
        if (storyCommands != null) storyCommands.Clear();
        currentCommandIndex = 0;
        currentChoice = null;
        storyCommands = null;
    }
}
