/*
 * Checks a name typed into the input field and reports the result through the callbacks in Param.
 * An empty field, characters outside the allowed set and more than eight characters each raise
 * their own warning. Only a name that passes both checks is handed on, and then the UI closes
 * itself.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class UICreateNameNew : CloseUIEvent
{
    public struct Param
    {
        public Action<string> OnCreateName;
        public Action OnWarnEnterName;
        public Action OnWarnSpecialChar;
        public Action OnWarnOverCharCountLimit;
    }
    
    [SerializeField] private InputField createName;

    private Param param;

    public void Setup(Param param)
    {
        this.param = param;
    }

    public void DoCreateName()
    {
        if(string.IsNullOrEmpty(createName.text))
        {
            // Callbacks run only after Setup has stored a non-default Param; before that every
            // outcome is silent.
            if(!param.Equals(default(Param))) param.OnWarnEnterName?.Invoke();
            return;
        }
        // Characters are checked before length, so a long name that also contains a symbol gets
        // the special character warning.
        if(AlphabetsValidate(createName) && AlphabetsLength(createName))
        {
            if(!param.Equals(default(Param))) param.OnCreateName?.Invoke(createName.text);
            DoClose(null);
            return;
        } else  if(!AlphabetsValidate(createName))
        {
            if (!param.Equals(default(Param))) param.OnWarnSpecialChar?.Invoke();
            return;
        } else if (!AlphabetsLength(createName))
        {
            if (!param.Equals(default(Param))) param.OnWarnOverCharCountLimit?.Invoke();
        }
    }

    private bool AlphabetsValidate(InputField input)
    {
        // Allows only ASCII letters, digits and characters from ก through ๛, with at least one
        // character.
        return new Regex( @"^[A-Za-zก-๛0-9]+$" ).IsMatch(input.text);
    }

    private bool AlphabetsLength(InputField input)
    {
        // Counts UTF-16 characters, so each separate mark in a Thai name counts toward the limit
        // of eight.
        return input.text.Length <= 8;
    }
}
