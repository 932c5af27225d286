/*
 * Builds a selectable list from a data model. The generic subclass creates a typed module and sets
 * it up on Start or on the first SetModel. The module makes a DataViewController that instantiates
 * the template for each item, registers its Toggle with the SingleSelect and unregisters it on
 * removal. Item updates call UIListBaseItem<T>.UpdateData, and SingleSelect changes are stored as
 * CurrentSelect and forwarded to OnSelectChange.
 */
using System;
using Pritaza.UIKit;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public abstract class UIListBase : MonoBehaviour
{
    [SerializeField] private Transform contentContainer;

    [SerializeField] private SingleSelect singleSelect;

    [SerializeField] private GameObject templateListItem;

    [SerializeField]
    private SelectChangeEvent onSelectChange = new SelectChangeEvent();

    /// <summary>
    /// Null until the first SetupListViewMudule call, so CurrentSelect needs setup to have run
    /// first.
    /// </summary>
    private IListViewMudule module;

    public int CurrentSelect
    {
        get { return module.CurrentSelect; }
        // Setting goes through SingleSelect; the stored index changes only when its change event
        // comes back.
        set { module.CurrentSelect = value; }
    }
    
    public void ResetSelect()
    {
        module?.ResetSelect();
    }

    protected void SetupListViewMudule<T>(ListViewMudule<T> module, Action<GameObject, T> updateData)
    {
        // Only the first module is kept, so the setup repeated by Start and SetModel is harmless.
        if (this.module != null) return;
        this.module = module;
        // The property is read each time the lambda runs, so an event replaced through the setter
        // still receives changes.
        module.Setup(contentContainer, singleSelect, templateListItem, x => { OnSelectChange?.Invoke(x); },
                     updateData);
    }

    public SelectChangeEvent OnSelectChange
    {
        get { return onSelectChange; }
        set { onSelectChange = value; }
    }

    protected interface IListViewMudule
    {
        int CurrentSelect { get; set; }
        void ResetSelect();
    }

    protected class ListViewMudule<T> : IListViewMudule
    {
        private DataViewController<T> dataView;

        /// <summary>
        /// Stays -1 until SingleSelect reports its first selection.
        /// </summary>
        private int currentSelect = -1;

        private Transform contentContainer;

        private SingleSelect singleSelect;

        private GameObject templateListItem;

        private Action cleanup;

        private Func<int, T, string> naming;

        private Action<int> onSelectChange;

        private Action<GameObject, T> updateItem;

        public int CurrentSelect
        {
            get { return currentSelect; }
            set { singleSelect.SetSelect(value); }
        }

        /// <summary>
        /// Runs the previous model's cleanup action, makes sure the view exists, binds the new
        /// model and keeps its cleanup action for the next SetModel or for destroy.
        /// </summary>
        public void SetModel<D>(D model, Action cleanup) where D : IDataModel<T>, IDataModelEvent<T>
        {
            Cleanup();
            SetupReal();
            dataView.SetDataModel(model);
            this.cleanup = cleanup;
        }

        public void SetNaming(Func<int, T, string> naming)
        {
            this.naming = naming;
            // Kept in the field as well, so SetupReal can apply it if the view is created later.
            if (dataView != null)
            {
                dataView.SetDataViewNaming(naming);
            }
        }

        public void Setup(Transform contentContainer, SingleSelect singleSelect,
            GameObject templateListItem, Action<int> onSelectChange, Action<GameObject, T> updateItem)
        {
            this.singleSelect = singleSelect;
            this.contentContainer = contentContainer;
            this.templateListItem = templateListItem;
            this.onSelectChange = onSelectChange;
            this.updateItem = updateItem;
            SetupReal();
        }

        /// <summary>
        /// With no items the selection is cleared; otherwise the first item is selected unless it
        /// already is.
        /// </summary>
        public void ResetSelect()
        {
            if (singleSelect.Count <= 0)
            {
                singleSelect.ClearSelect();
                return;
            }
            if (singleSelect.GetSelectTab() != 0)
            {
                singleSelect.SetSelect(0);
            }
        }
        public void Cleanup()
        {
            cleanup?.Invoke();
            cleanup = null;
        }

        private void SetupReal()
        {
            // Idempotent: the view and the select listener are created once. Without a content
            // container nothing is created.
            if (dataView != null) return;
            if (contentContainer)
            {
                dataView = new DataViewController<T>(contentContainer);
                // Each created item's Toggle joins the SingleSelect and each removed item's Toggle
                // leaves it, so the toggle group tracks the live items.
                dataView.SetDataViewFactory(parent =>
                {
                    GameObject gameObject = GameObject.Instantiate(templateListItem, parent);
                    if (singleSelect)
                    {
                        singleSelect.AddSelect(gameObject.GetComponentInChildren<Toggle>());
                    }

                    return gameObject;
                }, obj =>
                {
                    if (singleSelect)
                    {
                        singleSelect.RemoveSelect(obj.GetComponentInChildren<Toggle>());
                    }
                });
                dataView.SetDataViewUpdate((obj, data) =>
                {
                    updateItem?.Invoke(obj, data);
                });
                if (singleSelect)
                {
                    singleSelect.onSelectChange.AddListener(x =>
                    {
                        currentSelect = x;
                        onSelectChange?.Invoke(x);
                    });
                }

                if (naming != null)
                {
                    dataView.SetDataViewNaming(naming);
                }
            }
        }
    }

    [Serializable]
    public class SelectChangeEvent : UnityEvent<int>
    {
    }
}

public class UIListBase<T> : UIListBase
{
    private readonly ListViewMudule<T> listViewMudule = new ListViewMudule<T>();

    public void SetModel<IT>(IT model, Action cleanup) where IT : IDataModel<T>, IDataModelEvent<T>
    {
        // Setup ignores repeat calls, so a model set before Start still finds the module ready.
        Setup(); //In case of SetModel before Start
        listViewMudule.SetModel(model, cleanup);
        // Rebuilds the layout at once so the new items are sized in this frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
    }

    public void SetNaming(Func<int, T, string> naming)
    {
        listViewMudule.SetNaming(naming);
    }

    private void Start()
    {
        Setup();
        LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
    }

    private void Setup()
    {
        SetupListViewMudule(listViewMudule, (x, y) =>
        {
            // Every item template needs a UIListBaseItem<T> component, and the canvas is refreshed
            // after each update.
            x.GetComponent<UIListBaseItem<T>>().UpdateData(y);
            Canvas.ForceUpdateCanvases();
        });
    }

    private void OnDestroy()
    {
        // Runs the current model's cleanup action when the list goes away.
        listViewMudule.Cleanup();
    }
}
