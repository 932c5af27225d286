/*
 * Builds a row of checkpoint slot objects under one parent. It makes saved slots for the entries,
 * optional empty slots for the remaining capacity, and an optional add slot at the end. Setup
 * stores the click callbacks, flags and click mode in fields, then builds once. UpdateData
 * destroys the children and rebuilds from new data using those stored fields, so Setup must run
 * first.
 */
using System;
using UnityEngine;

public class CheckpointCategory : MonoBehaviour
{
    public struct SetupParam
    {
        public Checkpoint.CheckpointData[] checkpointDatas;
        public int slotCount;
        public int addSlotCost;
        public bool enableEmptyClick;
        public bool showEmptySlot;
        public bool showAddSlot;
        public Action onEmptyClick;
        public Action onAddClick;
        public Action<int, string> onSavedSlotClick;
        public Action onSeeAll;
        public int savedSlotClickMode;
    }

    /// <summary>
    /// Values of SetupParam.savedSlotClickMode, handed to each saved slot: in Profile a slot offers
    /// delete, in Replace the whole slot is clicked to overwrite it.
    /// </summary>
    public static class SavedSlotClickMode
    {
        public const int Profile = 0;
        public const int Replace = 1;
    }

    public struct UpdateParam
    {
        public Checkpoint.CheckpointData[] checkpointDatas;
        public int slotCount;
        public int addSlotCost;
    }

    [SerializeField]
    private ButtonManager seeAllBtn;
    
    [SerializeField]
    private Transform parent;

    [SerializeField]
    private CheckpointSavedSlot savedSlotTemplate;

    [SerializeField]
    private CheckpointSlot emptySlotTemplate;
    
    [SerializeField]
    private CheckpointAddSlot addSlotTemplate;

    private bool enableEmptyClick;
    private Action onEmptyClick;
    private Action onAddClick;
    private Action<int, string> onSavedSlotClick;
    private int mode;
    private bool showAddSlot;
    private bool showEmptySlot;
    
    public void Setup(SetupParam param)
    {
        onAddClick = param.onAddClick;
        onEmptyClick = param.onEmptyClick;
        enableEmptyClick = param.enableEmptyClick;
        onSavedSlotClick = param.onSavedSlotClick;
        mode = param.savedSlotClickMode;
        showAddSlot = param.showAddSlot;
        showEmptySlot = param.showEmptySlot;

        if (seeAllBtn)
        {
            // This replaces the handler rather than adding one, so calling Setup again does not
            // stack see-all handlers.
            seeAllBtn.AddAndReplaceListener(param.onSeeAll);
        }
        
        CreateContent(param.slotCount, param.addSlotCost, param.checkpointDatas);
    }

    public void UpdateData(UpdateParam param)
    {
        // Destroy takes effect at the end of the frame. Until then the old children still sit
        // under parent, ahead of the new ones.
        ClearContent();
        CreateContent(param.slotCount, param.addSlotCost, param.checkpointDatas);
    }

    private void CreateContent(int slotCount, int addSlotCost, Checkpoint.CheckpointData[] datas)
    {
        // Example: slotCount 4 with 2 entries gives 2 saved and 2 empty slots, or only the 2 saved
        // slots when showEmptySlot is false. Entries past slotCount are not shown. The add slot is
        // appended in either case when showAddSlot is set.
        for (int i = 0; i < slotCount; i++)
        {
            var slotIndex = i;
            if (i < datas.Length)
            {
                // The entry is copied on each iteration, so each click closure captures its own
                // entry. onSavedSlotClick is read at click time, so a later Setup changes the
                // handler for slots that already exist.
                var data = datas[i];
                var onSlotClick = new Action(() => { onSavedSlotClick?.Invoke(data.storyId, data.label); });
                
                CreateSavedSlot(data, slotIndex, onSlotClick);
            }
            else
            {
                if (!showEmptySlot)
                {
                    // Every later index is also past the data, so stopping here only skips empty
                    // slots.
                    break;
                }
                CreateEmptySlot(onEmptyClick, enableEmptyClick);
            }
        }

        if (showAddSlot)
        {
            CreateAddSlot(onAddClick, addSlotCost);
        }
    }

    private void ClearContent()
    {
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Destroy(parent.GetChild(i).gameObject);
        }
    }

    private void CreateSavedSlot(Checkpoint.CheckpointData data, int index, Action onClick)
    {
        if (savedSlotTemplate == null)
        {
            // Throwing here leaves the slots created so far in place.
            throw new Exception("Missing checkpoint saved slot template");
        }

        var slot = Instantiate(savedSlotTemplate, parent);
        slot.Setup(onClick, data.title, index, mode, data.loadImage);
    }

    private void CreateEmptySlot(Action onClick, bool enableEmptyClick)
    {
        if (emptySlotTemplate == null)
        {
            throw new Exception("Missing checkpoint empty slot template");
        }
        
        var slot = Instantiate(emptySlotTemplate, parent);
        slot.Setup(onClick, enableEmptyClick);
    }

    private void CreateAddSlot(Action onClick, int cost)
    {
        if (addSlotTemplate == null)
        {
            throw new Exception("Missing checkpoint add slot template");
        }
        
        var slot = Instantiate(addSlotTemplate, parent);
        slot.Setup(onClick, cost, GameType.CurrencyType.Diamond);
    }
}
