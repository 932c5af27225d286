// Stand-in for the vendor library Dml.Command (also Pritaza.Command): the console's command registry and a typed command-line runner.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Dml.Command
{
    // An argument of a command: registered as a named prototype, handed to the handler with the parsed value.
    public abstract class CommandArgument
    {
        internal string Name = "";

        internal abstract CommandArgument Parse(string token, out string error);
    }

    public class Int : CommandArgument
    {
        public Int(int value)
        {
            Value = value;
        }

        public int Value { get; }

        internal override CommandArgument Parse(string token, out string error)
        {
            error = int.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? null : $"'{token}' is not an integer";
            return error == null ? new Int(v) { Name = Name } : null;
        }

        public static explicit operator int(Int arg) => arg.Value;

        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
    }

    public class UInt : CommandArgument
    {
        internal UInt(uint value)
        {
            Value = value;
        }

        public uint Value { get; }

        internal override CommandArgument Parse(string token, out string error)
        {
            error = uint.TryParse(token, NumberStyles.None, CultureInfo.InvariantCulture, out uint v) ? null : $"'{token}' is not an unsigned integer";
            return error == null ? new UInt(v) { Name = Name } : null;
        }

        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
    }

    public class Text : CommandArgument
    {
        private readonly string value;
        internal (string label, string value)[] Choices = Array.Empty<(string, string)>();

        public Text(string value)
        {
            this.value = value;
        }

        // With choices, the word must be one of them (its value or its label) and the handler gets the value.
        internal override CommandArgument Parse(string token, out string error)
        {
            error = null;
            if (Choices.Length == 0)
            {
                return new Text(token) { Name = Name };
            }
            foreach (var choice in Choices)
            {
                if (string.Equals(choice.value, token, StringComparison.OrdinalIgnoreCase) || choice.label == token)
                {
                    return new Text(choice.value) { Name = Name, Choices = Choices };
                }
            }
            error = $"'{token}' is not one of: " + string.Join(", ", Choices.Select(c => $"{c.value} ({c.label})"));
            return null;
        }

        public static explicit operator string(Text text) => text?.value;

        public override string ToString() => value;
    }

    public interface IGroupCommandRegister
    {
        IGroupCommandRegister RegisterGroupCommand(string name, string desc);

        void RegisterCommand(string name, string desc, Action<string> handler);

        void RegisterCommand<T1>(string name, string desc, T1 arg1, Action<string, T1> handler)
            where T1 : CommandArgument;

        void RegisterCommand<T1, T2>(string name, string desc, T1 arg1, T2 arg2, Action<string, T1, T2> handler)
            where T1 : CommandArgument where T2 : CommandArgument;

        void RegisterCommand<T1, T2, T3>(string name, string desc, T1 arg1, T2 arg2, T3 arg3, Action<string, T1, T2, T3> handler)
            where T1 : CommandArgument where T2 : CommandArgument where T3 : CommandArgument;
    }

    // A level of the command tree: its commands and its sub-groups. Registering a name again replaces it.
    internal class CommandGroup : IGroupCommandRegister
    {
        internal sealed class Entry
        {
            internal string Name;
            internal CommandArgument[] Arguments;
            internal Action<string, CommandArgument[]> Run;
        }

        internal readonly string Name;
        internal readonly List<CommandGroup> Groups = new List<CommandGroup>();
        internal readonly List<Entry> Commands = new List<Entry>();

        internal CommandGroup(string name)
        {
            Name = name;
        }

        public IGroupCommandRegister RegisterGroupCommand(string name, string desc)
        {
            var group = Groups.Find(g => g.Name == name);
            if (group == null)
            {
                group = new CommandGroup(name);
                Groups.Add(group);
            }
            return group;
        }

        public void RegisterCommand(string name, string desc, Action<string> handler) =>
            Add(name, new CommandArgument[0], (line, a) => handler(line));

        public void RegisterCommand<T1>(string name, string desc, T1 arg1, Action<string, T1> handler)
            where T1 : CommandArgument =>
            Add(name, new CommandArgument[] { arg1 }, (line, a) => handler(line, (T1)a[0]));

        public void RegisterCommand<T1, T2>(string name, string desc, T1 arg1, T2 arg2, Action<string, T1, T2> handler)
            where T1 : CommandArgument where T2 : CommandArgument =>
            Add(name, new CommandArgument[] { arg1, arg2 }, (line, a) => handler(line, (T1)a[0], (T2)a[1]));

        public void RegisterCommand<T1, T2, T3>(string name, string desc, T1 arg1, T2 arg2, T3 arg3, Action<string, T1, T2, T3> handler)
            where T1 : CommandArgument where T2 : CommandArgument where T3 : CommandArgument =>
            Add(name, new CommandArgument[] { arg1, arg2, arg3 }, (line, a) => handler(line, (T1)a[0], (T2)a[1], (T3)a[2]));

        private void Add(string name, CommandArgument[] arguments, Action<string, CommandArgument[]> run)
        {
            Commands.RemoveAll(c => c.Name == name);
            Commands.Add(new Entry { Name = name, Arguments = arguments, Run = run });
        }

        // How many tokens from 'start' spell 'name' (names may hold spaces), or 0.
        internal static int MatchLength(string name, List<string> tokens, int start)
        {
            for (int count = 1; start + count <= tokens.Count; count++)
            {
                var joined = string.Join(" ", tokens.GetRange(start, count));
                if (string.Equals(joined, name, StringComparison.OrdinalIgnoreCase))
                {
                    return count;
                }
                if (joined.Length >= name.Length)
                {
                    break;
                }
            }
            return 0;
        }
    }

    public class CommandManager : IGroupCommandRegister
    {
        public static CommandManager Instance { get; } = new CommandManager();

        private readonly CommandGroup root = new CommandGroup("");

        public IGroupCommandRegister RegisterGroupCommand(string name, string desc) => root.RegisterGroupCommand(name, desc);

        public void RegisterCommand(string name, string desc, Action<string> handler) =>
            root.RegisterCommand(name, desc, handler);

        public void RegisterCommand<T1>(string name, string desc, T1 arg1, Action<string, T1> handler)
            where T1 : CommandArgument =>
            root.RegisterCommand(name, desc, arg1, handler);

        public void RegisterCommand<T1, T2>(string name, string desc, T1 arg1, T2 arg2, Action<string, T1, T2> handler)
            where T1 : CommandArgument where T2 : CommandArgument =>
            root.RegisterCommand(name, desc, arg1, arg2, handler);

        public void RegisterCommand<T1, T2, T3>(string name, string desc, T1 arg1, T2 arg2, T3 arg3, Action<string, T1, T2, T3> handler)
            where T1 : CommandArgument where T2 : CommandArgument where T3 : CommandArgument =>
            root.RegisterCommand(name, desc, arg1, arg2, arg3, handler);

        // Runs one typed line: group names, then the command name, then its arguments, separated by
        // spaces ("_dev currency ticket ticket 5"); a name or argument with spaces may be quoted.
        // Missing trailing arguments reach the handler as null. An unknown command, a bad argument or
        // a surplus argument is reported with Debug.LogWarning and nothing runs. The handler's first
        // parameter is the line as typed. Returns whether the handler ran to the end.
        public bool Execute(string line)
        {
            var tokens = Tokenize(line ?? "");
            if (tokens.Count == 0)
            {
                return false;
            }

            var group = root;
            int pos = 0;
            CommandGroup.Entry command = null;
            while (command == null)
            {
                if (pos >= tokens.Count)
                {
                    return Fail($"'{line}': '{group.Name}' is a group; commands: {Names(group)}");
                }
                int best = 0;
                CommandGroup nextGroup = null;
                foreach (var c in group.Commands)
                {
                    int n = CommandGroup.MatchLength(c.Name, tokens, pos);
                    if (n > best) { best = n; command = c; }
                }
                foreach (var g in group.Groups)
                {
                    int n = CommandGroup.MatchLength(g.Name, tokens, pos);
                    if (n > best) { best = n; command = null; nextGroup = g; }
                }
                if (best == 0)
                {
                    return Fail($"unknown command '{tokens[pos]}' in '{line}'; known: {Names(group)}");
                }
                pos += best;
                if (command == null)
                {
                    group = nextGroup;
                }
            }

            var given = tokens.Count - pos;
            if (given > command.Arguments.Length)
            {
                return Fail($"'{line}': '{command.Name}' takes {command.Arguments.Length} argument(s), {given} given");
            }
            var values = new CommandArgument[command.Arguments.Length];
            for (int i = 0; i < given; i++)
            {
                values[i] = command.Arguments[i].Parse(tokens[pos + i], out string error);
                if (error != null)
                {
                    return Fail($"'{line}': argument '{command.Arguments[i].Name}': {error}");
                }
            }

            try
            {
                command.Run(line, values);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
        }

        private static bool Fail(string message)
        {
            Debug.LogWarning("[console] " + message);
            return false;
        }

        private static string Names(CommandGroup group) =>
            string.Join(", ", group.Groups.Select(g => g.Name + "/").Concat(group.Commands.Select(c => c.Name)));

        private static List<string> Tokenize(string line)
        {
            var tokens = new List<string>();
            var current = new StringBuilder();
            bool quoted = false, inToken = false;
            foreach (var ch in line)
            {
                if (ch == '"')
                {
                    quoted = !quoted;
                    inToken = true;
                }
                else if (char.IsWhiteSpace(ch) && !quoted)
                {
                    if (inToken)
                    {
                        tokens.Add(current.ToString());
                        current.Clear();
                        inToken = false;
                    }
                }
                else
                {
                    current.Append(ch);
                    inToken = true;
                }
            }
            if (inToken)
            {
                tokens.Add(current.ToString());
            }
            return tokens;
        }
    }
}

namespace Pritaza.Command
{
    using Dml.Command;

    public static class Utility
    {
        public static Int Int(string name) => new Int(0) { Name = name };

        public static UInt UInt(string name) => new UInt(0) { Name = name };

        public static Text Text(string name, params (string label, string value)[] choices) =>
            new Text(null) { Name = name, Choices = choices ?? Array.Empty<(string, string)>() };
    }
}
