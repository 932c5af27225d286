// Stand-in for the vendor library Dml.Console (also Pritaza.Console): the in-game developer console, here a reader of typed command lines on standard input.
using System.Threading;
using Dml.Command;
using Dml.Console;
using UnityEngine;

namespace Pritaza.Console
{
    // The overlay's place and open state (StartPosition, SaveState, DefaultOpen) are kept but not drawn.
    // While Active, each line typed on standard input runs through CommandManager on the frame loop.
    // One console is current at a time: Setup replaces the previous one.
    public class Console
    {
        private static readonly object Gate = new object();
        private static Console current;
        private static Thread reader;

        private ConsoleOption option;
        private volatile bool active;

        protected Console()
        {
        }

        public static Console Setup(ConsoleOption option) => Attach(new Console(), option);

        protected static T Attach<T>(T console, ConsoleOption option) where T : Console
        {
            console.option = option ?? new ConsoleOption();
            lock (Gate)
            {
                if (current != null)
                {
                    current.active = false;
                }
                current = console;
            }
            return console;
        }

        public bool Active
        {
            set
            {
                active = value;
                if (value)
                {
                    StartReader();
                }
            }
        }

        // One background reader for the process; lines typed while no console is active are dropped.
        private static void StartReader()
        {
            lock (Gate)
            {
                if (reader != null)
                {
                    return;
                }
                reader = new Thread(ReadLines) { IsBackground = true, Name = "Console input" };
                reader.Start();
            }
        }

        private static void ReadLines()
        {
            string line;
            while ((line = System.Console.In.ReadLine()) != null)
            {
                var text = line.Trim();
                if (text.Length == 0)
                {
                    continue;
                }
                EngineLoop.Post(() =>
                {
                    Console console;
                    lock (Gate)
                    {
                        console = current;
                    }
                    if (console != null && console.active)
                    {
                        CommandManager.Instance.Execute(text);
                    }
                });
            }
        }
    }
}

namespace Dml.Console
{
    public class ConsoleOption
    {
        public Vector2 StartPosition { get; set; }
        public bool SaveState { get; set; }
        public bool DefaultOpen { get; set; }
    }

    // The same console under its other name.
    public class Console : Pritaza.Console.Console
    {
        protected Console()
        {
        }

        public static new Console Setup(ConsoleOption option) => Attach(new Console(), option);
    }
}
