/*
 * Tracks the player's place in a linear story built from loaded node data, saving the current room
 * label and an active flag in PlayerPrefs. LoadStory fills storyNodeList in order with room and
 * goto nodes and indexes rooms by label. GetStoryRoom resolves the current room, and ExitRoom
 * moves to the following node, resolving goto branches through
 * StoryConditionHelper.CheckCondition. LoadStory has to complete before GetStoryRoom or ExitRoom
 * have nodes to work with.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;

public class StoryStateHelper
{
    public string CurrentLabel { get; private set; }
    public bool IsActiveNextRoomCondition { get; private set; }

    /// <summary>
    /// PlayerPrefs keys: the label is stored as a string, the active flag as 1 or 0.
    /// </summary>
    private string _loadLabelKey = "storyLabel";
    private string _loadActiveConditionKey = "activeCheckNextRoom";

    /// <summary>
    /// Label-to-room lookup, and label-to-position lookup into storyNodeList, which ExitRoom uses
    /// to find the following node.
    /// </summary>
    public Dictionary<string, StoryRoomNode> storyRoomLebel = new Dictionary<string, StoryRoomNode>();
    public Dictionary<string, int> storyRoomIndex = new Dictionary<string, int>();
    public List<StoryNode> storyNodeList = new List<StoryNode>();

    public StoryStateHelper()
    {
        // Restores saved state only; the node collections stay empty until LoadStory runs.
        LoadCurrentState();
    }

    private void LoadCurrentState()
    {
        CurrentLabel = PlayerPrefs.GetString(_loadLabelKey, "");
        IsActiveNextRoomCondition = PlayerPrefs.GetInt(_loadActiveConditionKey, 0) == 1;
    }

    public void UpdateActiveNextRoomCondition(bool active)
    {
        IsActiveNextRoomCondition = active;
        PlayerPrefs.SetInt(_loadActiveConditionKey, active ? 1 : 0);
    }

    public StoryRoomNode GetStoryRoom()
    {
        // With no saved label, or one not among the loaded rooms, the first node is used if it is
        // a room; storyNodeList[0] throws if nothing has been loaded. If the first node is a goto,
        // a room stored under the empty label can still be returned below.
        if (CurrentLabel.Equals("") || !storyRoomLebel.ContainsKey(CurrentLabel))
        {
            if (storyNodeList[0] as StoryRoomNode != null)
                return storyNodeList[0] as StoryRoomNode;
        }
        if (storyRoomLebel.ContainsKey(CurrentLabel))
            return storyRoomLebel[CurrentLabel];

        return null;
    }

    public void LoadStory(ToolAssetsLoader assetLoader, Action<List<StoryRoomNode>> onComplete)
    {
        // Each entry arrives as a key-to-object dictionary; a null result still calls onComplete,
        // with whatever rooms were already indexed.
        assetLoader.LoadStoryData((epDatas) => {
            if (epDatas != null)
            {
                // index counts only added nodes, so it matches each node's position as this load
                // appends to storyNodeList. Endings, empty gotos and entries with neither "novel"
                // nor "chat" are skipped and not counted.
                var index = 0;
                foreach (var e in epDatas)
                {
                    if (e.ContainsKey("ending"))
                    {
                        continue;
                    }
                    else if (e.ContainsKey("goto"))
                    {
                        // A goto value may be a list of labels or a single string; each label may
                        // carry an " if " condition that GetNextRoom reads.
                        if (e["goto"] is List<object>)
                        {
                            var labels = new List<string>();
                            foreach (var label in (e["goto"] as List<object>))
                                labels.Add(label.ToString());
                            storyNodeList.Add(new StoryGotoNode(labels));
                            index++;
                        }
                        else if (!string.IsNullOrEmpty(e["goto"].ToString()))
                        {
                            storyNodeList.Add(new StoryGotoNode( new List<string>() { e["goto"].ToString() }));
                            index++;
                        }
                    }
                    else
                    {
                        var title = "";
                        var feildName = "";
                        var type = "";
                        var label = "";
                        var theme = "";
                        var cost = new Cost() { type = 0, value = 0 };

                        if (e.ContainsKey("title"))
                            title = e["title"].ToString();

                        // "novel" takes priority over "chat"; that key's value becomes the room's
                        // fileName, and only chat rooms read a theme.
                        if (e.ContainsKey("novel"))
                        {
                            type = "novel";
                            feildName = e["novel"].ToString();
                        }
                        else if (e.ContainsKey("chat"))
                        {
                            type = "chat";
                            feildName = e["chat"].ToString();
                            if (e.ContainsKey("theme"))
                                theme = e["theme"].ToString();
                        }
                        else
                        {
                            continue;
                        }

                        if (e.ContainsKey("label"))
                            label = e["label"].ToString();

                        if (e.ContainsKey("cost") && e["cost"] is Dictionary<object, object>)
                        {
                            var costData = e["cost"] as Dictionary<object, object>;
                            if (costData.ContainsKey("type"))
                                cost.type = costData["type"].ToString() == "diamond" ? 1u : 0u;

                            if (costData.ContainsKey("value"))
                                cost.value = uint.Parse(costData["value"].ToString());
                        }

                        var newStoryRoomNode = new StoryRoomNode(type, title, label, feildName, theme, cost);

                        // A repeated label, such as two rooms with no label, both keyed "", keeps its
                        // first room; later ones are only in storyNodeList.
                        storyRoomLebel.TryAdd(label, newStoryRoomNode);
                        // The position lookup also keeps the first index for a repeated label, so
                        // ExitRoom continues after the first such room.
                        storyRoomIndex.TryAdd(label, index);
                        storyNodeList.Add(newStoryRoomNode);

                        index++;
                    }
                }
            }

            // The list comes from the label lookup, so rooms with a repeated label are not in it.
            onComplete?.Invoke(storyRoomLebel.Values.ToList());
        });
    }

    public void EnterRoom(string label)
    {
        // Entering only takes effect while the active flag is set, and unlike SetCurrentLabel it
        // does not write the label to PlayerPrefs.
        if (!IsActiveNextRoomCondition)
            return;

        CurrentLabel = label;
    }

    public void ExitRoom()
    {
        // Nothing happens when the current label is empty or unknown, or when its node is the last
        // one.
        if (CurrentLabel.Equals(string.Empty) || !storyRoomIndex.TryGetValue(CurrentLabel, out var currentRoomIndex)) return;
        if (currentRoomIndex >= storyNodeList.Count - 1) return;

        string nextRoomLabel = GetNextRoom(currentRoomIndex);
        if (string.IsNullOrEmpty(nextRoomLabel)) return;
        // SetCurrentLabel saves the new label, so a later session resumes from it.
        SetCurrentLabel(nextRoomLabel);
    }

    public void SetCurrentLabel(string label)
    {
        CurrentLabel = label;
        PlayerPrefs.SetString(_loadLabelKey, CurrentLabel);
    }

    private string GetNextRoom(int currentIndex)
    {
        // Only the node right after currentIndex is looked at; a room gives its own label and a
        // goto picks one of its targets.
        var nextIndex = currentIndex + 1;
        if (nextIndex > storyNodeList.Count - 1)
            return "";

        var nextLabel = "";

        StoryRoomNode storyRoomNode = storyNodeList[nextIndex] as StoryRoomNode;
        if(storyRoomNode != null)
        {
            nextLabel = storyRoomNode.label;
        }
        else
        {
            StoryGotoNode storyGotoNode = storyNodeList[nextIndex] as StoryGotoNode;
            if(storyGotoNode != null)
            {
                var separator = new string[] { " if " };
                // Each goto entry is "target" or "target if condition". The first entry whose
                // condition holds wins; an entry without a condition, or the last entry, is taken
                // without checking. Example: ["roomB if gold >= 3", "roomC"] with gold 2 fails the
                // first check and returns "roomC".
                for (var i = 0; i < storyGotoNode.labels.Count; i++)
                {
                    var splitData = storyGotoNode.labels[i].Split(separator, StringSplitOptions.None);
                    nextLabel = splitData[0];

                    if (splitData.Length == 1 || i == storyGotoNode.labels.Count - 1)
                    {
                        return nextLabel;
                    }

                    if(StoryConditionHelper.CheckCondition(splitData[1].Trim()))
                    {
                        return nextLabel;
                    }
                }
            }
        }

        // An empty goto list, or a next node of another type, yields "" and ExitRoom leaves the
        // label unchanged.
        return nextLabel;
    }
}

/// <summary>
/// A playable room: type is "novel" or "chat", and fileName holds that key's value from the story
/// data.
/// </summary>
public class StoryRoomNode :StoryNode
{
    public string type;
    public string title;
    public string label;
    public string fileName;
    public string theme;
    public Cost cost;

    public StoryRoomNode(string type, string title, string label, string fileName, string theme, Cost cost)
    {
        this.type = type;
        this.title = title;
        this.label = label;
        this.fileName = fileName;
        this.theme = theme;
        this.cost = cost;
    }
}

public class StoryGotoNode : StoryNode
{
    /// <summary>
    /// Raw goto entries as loaded, conditions included; GetNextRoom splits them on " if ".
    /// </summary>
    public List<string> labels = new List<string>();

    public StoryGotoNode(List<string> labels)
    {
        this.labels = labels;
    }
}
