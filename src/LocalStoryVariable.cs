using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// Story variables live only in this static dictionary for the session; nothing here persists them.
/// </summary>
public static class LocalStoryVariable
{
    private static Dictionary<string, StoryVariableData> variables = new Dictionary<string, StoryVariableData>();
    public static event Action<string, int, bool> onVariableUpdated = (name, newValue, isNew) => {};

    public static StoryVariableData Get(string name)
    {
        if (variables.ContainsKey(name))
            return variables[name];
        return null;
    }

    public static List<StoryVariableData> GetAllVariables()
    {
        List<StoryVariableData> result = new List<StoryVariableData>();
        foreach (var v in variables)
        {
            result.Add(v.Value);
        }

        return result;
    }
    /// <summary>
    /// Reduces or adds the variable.
    /// </summary>
    /// <param name="variableName">The name of variable</param>
    /// <param name="updateValue">Add value.(Positive or Negative)</param>
    public static void UpdateVariable(string variableName, int updateValue)
    {
        // A missing variable starts from 0, so adding 3 to an unknown name gives 3.
        var isNew = !variables.ContainsKey(variableName);
        var newValue = updateValue;
        if (!isNew)
            newValue = variables[variableName].value + updateValue;
        // The change event fires only through this path, never through a direct SetVariableValue
        // call with the default arguments.
        SetVariableValue(variableName, newValue, true, isNew);
    }

    /// <summary>
    /// Sets the variable. Negative values are clamped to zero.
    /// </summary>
    /// <param name="variableName">The name of variable</param>
    /// <param name="value">New Value</param>
    public static void SetVariableValue(string variableName, int value, bool invokeOnUpdateAction = false, bool isNew = false)
    {
        if (variables.ContainsKey(variableName))
        {
            // The entry is replaced with a new object each time, so a reference from Get does not
            // see later changes.
            variables[variableName] = new StoryVariableData(variableName, Mathf.Clamp(value, 0, int.MaxValue));
        }
        else
        {
            variables.Add(variableName, new StoryVariableData(variableName, Mathf.Clamp(value, 0, int.MaxValue)));
        }

        if (invokeOnUpdateAction)
            onVariableUpdated?.Invoke(variableName, variables[variableName].value, isNew);
    }

    /// <summary>
    /// Remove the specified varible.
    /// </summary>
    /// <param name="name">VariableName</param>
    public static void Remove(string name)
    {
        if (variables.ContainsKey(name))
            variables.Remove(name);
    }
}
