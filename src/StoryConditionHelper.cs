/*
 * Evaluates story condition strings against the integer variables held by LocalStoryVariable.
 * CheckCondition splits a condition on " and " and " or ", evaluates each comparison through the
 * numeric helpers below, and folds the results strictly left to right with no precedence.
 * Operators and keywords are recognized only with a single space on both sides.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using System.Linq;

public static class StoryConditionHelper 
{
    /// <summary>
    /// Returns true for a null or blank condition, and false at once if any left-hand variable is
    /// unknown. For "a = 1 or b = 2 and c = 3" it computes ((a = 1) or (b = 2)) and (c = 3).
    /// </summary>
    public static bool CheckCondition(string stringCondition)
    {
        if (string.IsNullOrWhiteSpace(stringCondition))
            return true;

        List<string> conditionKey = new List<string> { " and ", " or "};
        Queue<string> keysQueue = new Queue<string>();

        var result = false;
        var isFirstSubConditionCheck = false;
        var subconditions = stringCondition.Split(conditionKey.ToArray(), StringSplitOptions.RemoveEmptyEntries);
        //add key to queue.
        foreach (var s in stringCondition.Split(' ').ToList())
        {
            // Space-separated tokens equal to "and" or "or" are queued in source order, so the
            // n-th keyword joins the running result with the (n+1)-th subcondition.
            if (conditionKey.Contains(" " + s + " "))
            {
                keysQueue.Enqueue(s);
            }
        }

        //calculation condition 
        foreach (var s in subconditions)
        {
   
            // The first operator found in this order is used; none of them contains another,
            // because each needs a space on both sides.
            var operators = new string[] { " = ", " != ", " > ", " >= ", " < ", " <= " };
            string operatorType = null;
            foreach(var _operator in operators)
            {
                if (s.Contains(_operator))
                {
                    operatorType = _operator;
                    break;
                }
            }

            if(string.IsNullOrEmpty(operatorType))
                throw new Exception("Invalid condition operator: " + s + "(Must be " + string.Join(",", operators) + ")");
            
            // Splitting on every operator keeps only the left name and the first right operand;
            // text after a second operator in the same subcondition is ignored.
            string[] variablesString = s.Trim().Split(operators, StringSplitOptions.None);
            var variableName = variablesString[0].Trim();
            var variableToCheck = variablesString[1].Trim();
            // A right operand that is not a number is read as a variable name, and an unknown one
            // counts as "0"; for example "gold >= cost" with cost unset becomes "gold >= 0".
            if (!double.TryParse(variableToCheck, out _))
            {
                var localVariableData = LocalStoryVariable.Get(variableToCheck);
                if(localVariableData == null)
                {
                    variableToCheck = "0";
                }
                else
                {
                    variableToCheck = localVariableData.value.ToString();
                }
            }

            if (string.IsNullOrWhiteSpace(variableName) || string.IsNullOrWhiteSpace(operatorType) || string.IsNullOrWhiteSpace(variableToCheck))
                return false;

            // Unlike the right side, an unknown left variable makes the whole condition false,
            // even inside an "or" chain.
            var localData = LocalStoryVariable.Get(variableName);
            if (localData == null)
                return false;
            
            var isTrue = false;
            // The stored int is passed as text. "=" and "!=" compare the text, while the ordered
            // operators parse both sides as doubles. Example: gold = 5 with "gold >= 3 and gold <
            // 5" gives true, then IsLess(5, 5) gives false, and "and" yields false.
            switch (operatorType.Trim())
            {
                case ">":
                    isTrue = IsGreater(localData.value.ToString(), variableToCheck);
                    break;
                case ">=":
                    isTrue = IsGreaterOrEquals(localData.value.ToString(), variableToCheck);
                    break;
                case "<":
                    isTrue = IsLess(localData.value.ToString(), variableToCheck);
                    break;
                case "<=":
                    isTrue = IsLessOrEquals(localData.value.ToString(), variableToCheck);
                    break;
                case "=":
                    isTrue = IsEquals(localData.value.ToString(), variableToCheck);
                    break;
                case "!=":
                    isTrue = !IsEquals(localData.value.ToString(), variableToCheck);
                    break;
            }

            // The first subcondition seeds the result; each later one consumes one queued keyword,
            // and if the queue is already empty its result is dropped.
            if (!isFirstSubConditionCheck)
            {
                result = isTrue;
                isFirstSubConditionCheck = true;
            }
            else if(isFirstSubConditionCheck && keysQueue.Count > 0)
            {
                switch (keysQueue.Dequeue())
                {
                    case "and":
                        result = CheckAnd(result, isTrue);
                        break;
                    case "or":
                        result = CheckOr(result, isTrue);
                        break;
                }

            }
        }

        return result;
    }

    public static bool IsEquals<T>(T value1, T value2)
    {
        // Plain Equals, so with strings "5" and "5.0" are not equal, although IsGreater and IsLess
        // read both as the same number.
        return value1.Equals(value2);
    }

    #region Compare Operators
    /// <summary>
    /// Both values go through ToString and double.TryParse; if either fails to parse, the result is
    /// false instead of an exception.
    /// </summary>
    public static bool IsGreater<T>(T value1, T value2)
    {
        var numberValue1 = 0d;
        if (!double.TryParse(value1.ToString(), out numberValue1))
            return false;

        var numberValue2 = 0d;
        if (!double.TryParse(value2.ToString(), out numberValue2))
            return false;

        return numberValue1 > numberValue2;
    }

    public static bool IsLess<T>(T value1, T value2)
    {
        var numberValue1 = 0d;
        if (!double.TryParse(value1.ToString(), out numberValue1))
            return false;

        var numberValue2 = 0d;
        if (!double.TryParse(value2.ToString(), out numberValue2))
            return false;

        return numberValue1 < numberValue2;
    }

    public static bool IsLessOrEquals<T>(T value1, T value2)
    {
        return IsLess(value1, value2) || IsEquals(value1, value2);
    }

    public static bool IsGreaterOrEquals<T>(T value1, T value2)
    {
        return IsGreater(value1, value2) || IsEquals(value1, value2);
    }

    public static bool IsLessAndEquals<T>(T value1, T value2)
    {
        return IsLess(value1, value2) && IsEquals(value1, value2);
    }

    public static bool IsGreaterAndEquals<T>(T value1, T value2)
    {
        return IsGreater(value1, value2) && IsEquals(value1, value2);
    }
    #endregion

    #region Condition (and, or)
    public static bool CheckAnd(bool bool1, bool bool2)
    {
        // Both operands are already evaluated bools, so the non-short-circuit operators behave
        // like && and ||.
        return bool1 & bool2;
    }

    public static bool CheckOr(bool bool1, bool bool2)
    {
        return bool1 | bool2;
    }
    #endregion
}
