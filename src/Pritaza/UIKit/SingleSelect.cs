/*
 * Makes a list of Toggles act as a single-choice group with at most one toggle on. The current
 * choice is tracked in selectTab, with -1 for none, and each new choice is reported through
 * onSelectChange. Each toggle carries a hidden index component that its value-changed listener
 * reads, and RebuildIndex renumbers these after a removal. ignoreEvent stops the group's own isOn
 * changes from re-entering the handler. SetSelect calls made before Awake are queued. Start then
 * picks startSelect, or the first interactable toggle, unless a SetSelect already ran.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Pritaza.UIKit {
    public class SingleSelect : MonoBehaviour {
        [Serializable]
        public class SelectChangeEvent : UnityEvent<int> {
        }

        /// <summary>
        /// A startSelect below 0 means Start picks the first interactable toggle.
        /// </summary>
        [SerializeField]
        int startSelect = -1;
        [SerializeField]
        bool useStartSelect = true;
        int selectTab = -1;

        bool isInited = false;
        readonly System.Collections.Generic.Queue<System.Action> actions = new System.Collections.Generic.Queue<System.Action>();
        [SerializeField]
        System.Collections.Generic.List<Toggle> togglesList;
        bool ignoreEvent = false;
        /// <summary>
        /// Set by the first SetSelect after Awake, so an explicit selection wins over Start's
        /// default.
        /// </summary>
        bool disableStart = false;

        [FormerlySerializedAs("onSelectChange")]
        [SerializeField]
        private SelectChangeEvent m_OnSelectChange = new SelectChangeEvent();


        public SelectChangeEvent onSelectChange {
            get { return m_OnSelectChange; }
            set { m_OnSelectChange = value; }
        }

        public int Count {
            get {
                return togglesList.Count;
            }
        }

        public int AddSelect(Toggle toggle) {
            int index = togglesList.Count;
            togglesList.Add(toggle);
            if (isInited) {
                SetupToggle(toggle, index);
            }
            return index;
        }

        public void RemoveSelect(Toggle toggle) {
            int index = togglesList.IndexOf(toggle);
            if (index < 0) return;

            if (index == selectTab) {
                if (index + 1 < togglesList.Count) {
                    SetSelect(index + 1);
                }
                else if (index - 1 >= 0) {
                    SetSelect(index - 1);
                }
                else {
                    SetSelect(-1);
                }
            }
            // Later selections shift down to match RemoveAt; for example, removing index 0 of
            // three selects index 1 above, and this decrement turns it into 0.
            if (selectTab > index) {
                selectTab--;
            }

            togglesList.RemoveAt(index);
            // Renumbers the index components so each listener reports its toggle's new position.
            RebuildIndex();
        }

        public void ClearSelect() {
            SetSelect(-1);
            togglesList.Clear();
        }

        public Toggle GetSelect(int index) {
            if (index <= -1 || index >= togglesList.Count) {
                return null;
            }

            return togglesList[index];
        }

        public int GetSelectTab() {
            return selectTab;
        }

        public bool SetSelect(int index) {
            if (!isInited) {
                actions.Enqueue( () => SetSelect(index) );
                return true;
            }

            if (!disableStart) disableStart = true;

            if (selectTab == index) {
                return true;
            }

            // A negative index turns the current toggle off under ignoreEvent, so the handler's
            // no-deselect rule doesn't switch it back on, and then reports -1.
            if (index < 0) {
                if (togglesList[selectTab]) {
                    ignoreEvent = true;
                    togglesList[selectTab].isOn = false;
                    ignoreEvent = false;
                    selectTab = -1;
                    onSelectChange?.Invoke(index);
                }
                return true;
            }

            if (
                index < togglesList.Count &&
                togglesList[index] &&
                togglesList[index].IsInteractable()
            ) {
                // Setting isOn false quietly and then true forces a real value change, so
                // OnToggleValueChange updates selectTab and fires the event. An index out of
                // range, null or not interactable returns false.
                ignoreEvent = true;
                togglesList[index].isOn = false;
                ignoreEvent = false;
                togglesList[index].isOn = true;
                return true;
            }

            return false;
        }

        public void SetEnable(int index, bool enable) {
            if (index < 0 || index >= togglesList.Count) return;

            togglesList[index].interactable = enable;

            // && binds tighter than ||, so this covers disabling the selected toggle or enabling
            // one while none is selected; for example, with 0 selected, SetEnable(0, false)
            // selects toggle 1 if it is interactable.
            if (index == selectTab && !enable || (selectTab < 0 && enable)) {
                SetSelect(FindAvailable());
            }
        }

        void Awake() {
            selectTab = -1;
            for (int i = 0; i < togglesList.Count; i++) {
                SetupToggle(togglesList[i], i);
            }
            isInited = true;

            while (actions.Count > 0) {
                actions.Dequeue()();
            }
        }

        void Start() {
            if (disableStart) return;

            if (!useStartSelect) {
                return;
            }
            else if (startSelect < 0) {
                SetSelect(FindAvailable());
            }
            else {
                SetSelect(startSelect);
            }
        }

        void SetupToggle(Toggle toggle, int index) {
            // This reuses the toggle's index component, adding one only if none exists yet.
            SingleSelectIndexData indexData = toggle.GetComponent<SingleSelectIndexData>();
            if (indexData == null) {
                indexData = toggle.gameObject.AddComponent<SingleSelectIndexData>();
            }
            indexData.Index = index;
            toggle.interactable = true;
            toggle.isOn = false;

            // The listener reads the index component at call time rather than capturing index, so
            // renumbering by RebuildIndex takes effect.
            toggle.onValueChanged.AddListener(x => {
                SingleSelectIndexData data = toggle.GetComponent<SingleSelectIndexData>();
                OnToggleValueChange(data.Index, x);
            });
        }

        private void RebuildIndex() {
            for (int i = 0; i < togglesList.Count; i++) {
                Toggle toggle = togglesList[i];
                SingleSelectIndexData indexData = toggle.GetComponent<SingleSelectIndexData>();
                indexData.Index = i;
            }
        }

        private void OnToggleValueChange(int index, bool value) {
            if (ignoreEvent) return;
            // A toggle turned off while one is selected is switched back on, so clicking the
            // active toggle cannot leave the group empty.
            if (!value && selectTab >= 0) {
                ignoreEvent = true;
                togglesList[index].isOn = true;
                ignoreEvent = false;
                return;
            }

            // A new choice turns every other toggle off under ignoreEvent, then fires
            // onSelectChange once with the new index.
            if (value && index != selectTab) {
                selectTab = index;
                ignoreEvent = true;
                for (int i = 0; i < togglesList.Count; i++) {
                    if (i != index) {
                        togglesList[i].isOn = false;
                    }
                }
                ignoreEvent = false;
                onSelectChange?.Invoke(index);
            }
        }

        int FindAvailable() {
            for (int i = 0; i < togglesList.Count; i++) {
                // Null entries are skipped, and -1 comes back when no toggle is interactable.
                if (togglesList[i] && togglesList[i].interactable) return i;
            }

            return -1;
        }

        private class SingleSelectIndexData : MonoBehaviour {
            public int Index { get; set; }
        }
    }
}
