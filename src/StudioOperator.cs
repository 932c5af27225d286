/*
 * Two small holders that are read-only from outside: a command struct with a type string and an
 * untyped payload, and a named integer story variable.
 */
using UnityEngine;

public struct ReceiveCommand
{
    public string type { get; private set; }
    public object data { get; private set; }

    public ReceiveCommand(string type, object data)
    {
        this.type = type;
        this.data = data;
    }
}

public class StoryVariableData
{
    public string name { get; private set; }
    public int value { get; private set; }

    public StoryVariableData(string name, int value)
    {
        this.name = name;
        this.value = value;
    }
}
