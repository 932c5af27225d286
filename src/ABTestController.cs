/*
 * Holds A/B test parameters keyed by name, built from an array of records whose type text picks
 * which typed field of a struct receives the parsed default value. Awake publishes the component
 * as the static instance and keeps it across scene loads. Setup fills the table, and before it
 * runs every lookup falls back to an empty result. Callers read a value as a struct through
 * GetParamData or as JSON text, and SetParamValue can overwrite or add entries later.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ABTestController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it stays null until a component wakes, and the last component to wake
    /// replaces any earlier one.
    /// </summary>
    public static ABTestController instance { get; private set; } = null;

    public enum ParamValueType { Boolean, String, Integer, Decimal }

    public static readonly string DISABLE_TUTORIAL  = "disableTutorial";
    public static readonly string STORY_VIEW        = "new_story_view";

    private Dictionary<string, ABTestData> ABTestParamDatas;
    public Dictionary<string, object> defaultParamDatas;

    // A struct is parameter key-value pair.
    public struct ABTestData {
        public string param_name;
        public long param_number;
        public double param_decimal;
        public string param_string;
        public bool param_boolean;
    }

    public bool isAlreadySetup { get; private set; }

    public ABTestController() {
        ABTestParamDatas = new Dictionary<string, ABTestData>(); 
        defaultParamDatas = new Dictionary<string, object>
        {
            { DISABLE_TUTORIAL, true },
            { STORY_VIEW, true },
        };
    }


    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// A name already in the table is skipped, so the first record with a given name wins and a
    /// later call only adds new names. A record whose type text is not one of the four enum names
    /// is dropped silently; case is ignored, so "integer" still matches Integer.
    /// </summary>
    public void Setup(Database.ABTestData[] datas)
    {
        var p = ABTestParamDatas;
        foreach (var param in datas) {
            if (!p.ContainsKey(param.name)) {

                //cast string to enum
                if (!System.Enum.TryParse(typeof(ParamValueType), param.type, true, out object parse)) continue;
                //convert to parse enum type
                ParamValueType pvtype = (ParamValueType)parse;

                // A default value that fails to parse throws out of Setup, and any records added
                // before it stay in the table.
                ABTestData data = FetchParamValue(param.name, param.default_value.ToString(), pvtype);
                ABTestParamDatas.Add(param.name, data);
            }
        }

        Debug.Log("AB Test params" + String.Join(", ", GetABTestParams()));
    }

    /// <summary>
    /// The key is paramName, which does not have to match data.param_name.
    /// </summary>
    public void SetParamValue(string paramName, ABTestData data)
    {
        if (ABTestParamDatas.ContainsKey(paramName)) {
            ABTestParamDatas[paramName] = data;        
            return;
        }

        ABTestParamDatas.Add(paramName, data);
    }

    public string[] GetABTestParams()
    {
        List<string> paramList = new List<string> ();

        foreach (KeyValuePair<string, ABTestData> dataKey in ABTestParamDatas)
        {
            // JsonUtility writes every public field of the struct, so each string carries all five
            // fields, including the unused ones.
            paramList.Add(JsonUtility.ToJson((dataKey.Value)));
        }

        return paramList.ToArray();
    }

    public string GetParamValueText(string paramName)
    {
        // A missing name returns an empty string rather than JSON.
        if (!ABTestParamDatas.ContainsKey(paramName)) return "";

        return JsonUtility.ToJson((ABTestParamDatas[paramName]));
    }

    public ABTestData GetParamData(string name)
    {
        // A missing name returns a default struct with a null name and string, zero numbers and
        // false.
        if (!ABTestParamDatas.ContainsKey(name)) return new ABTestData();

        return ABTestParamDatas[name];
    }

    ABTestData FetchParamValue(string paramName, string defaultValue, ABTestController.ParamValueType valueType)
    {
         ABTestData d = new ABTestData();
         d.param_name = paramName;

         switch (valueType) {
             case ParamValueType.String:
                 d.param_string = defaultValue;
                 break;

             case ParamValueType.Boolean:
                 d.param_boolean = bool.Parse(defaultValue);
                 break;

             case ParamValueType.Integer:
                 // The text is parsed as an int, so a value outside the int range throws even
                 // though the field is a long.
                 d.param_number = int.Parse(defaultValue);
                 break;

             case ParamValueType.Decimal:
                 d.param_decimal = double.Parse(defaultValue);
                 break;
         }
        return d;
    }
}
