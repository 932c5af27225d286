/*
 * Keeps an array of checkpoint entries with a slot count and an unlock cost, and indexes the
 * entries by story id and label.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Checkpoint
{
    public struct CheckpointData
    {
        public int storyId;
        public string label;
        public string title;
        public int resetCost;
        public Action<Action<Sprite>> loadImage;
        public int index;
    }
    public CheckpointData[] Data { get; private set; }
    public int SlotCount { get; private set; }
    public int UnlockCost { get; private set; }

    public Checkpoint(CheckpointData[] data, int slotCount, int unlockCost)
    {
        UpdateData(data, slotCount, unlockCost);
    }

    public void UpdateData(CheckpointData[] data, int slotCount, int unlockCost)
    {
        // The field initializer has already created CheckpointDict when the constructor calls
        // this. A key looks like "3_ch2" for storyId 3 and label "ch2". A repeated pair makes Add
        // throw.
        Data = data;
        CheckpointDict.Clear();

        foreach (var item in data)
        {
            CheckpointDict.Add($"{item.storyId}_{item.label}", item);
        }
        SlotCount = slotCount;
        UnlockCost = unlockCost;
    }

    public Dictionary<string, CheckpointData> CheckpointDict = new Dictionary<string, CheckpointData>(); 
}
