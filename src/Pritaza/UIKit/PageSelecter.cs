/*
 * Keeps a list of page GameObjects with at most one selected, where index -1 means none. Selecting
 * a page hides the previous page and shows the new one. When the page-change event has persistent
 * listeners set in the inspector, both pages and both indices go to those listeners instead. Calls
 * made before Awake are queued and replayed once Awake has initialised every page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Serialization;

namespace Pritaza.UIKit
{
    public class PageSelecter : MonoBehaviour
    {
        public int GetSelectPage()
        {
            return selectPage;
        }

        public void SetSelectPage(int page)
        {
            // Before Awake the pages are not initialised, so the request is deferred and Awake
            // replays it.
            if (!isInited) {
                actions.Enqueue( () => SetSelectPage(page) );
                return;
            }

            if (selectPage == page)
            {
                return;
            }

            int previous = selectPage;
            // Any negative page clears the selection to -1, and an index at or past the end is
            // ignored; for example, with 3 pages, SetSelectPage(3) leaves the selection unchanged.
            if (page < 0) {
                selectPage = -1;
            }
            else if (page < pageList.Count) {
                selectPage = page;
            }
            else {
                return;
            }

            PageChange(previous, selectPage);
        }

        public void AddPage(GameObject page) {
            pageList.Add(page);
            if (isInited) {
                InitPage(pageList.Count-1);
            }
        }

        GameObject GetPage(int index) {
            if (index < 0) {
                return null;
            }

            return pageList[index];
        }

        void InitPage(int page) {
            GameObject obj = GetPage(page);
            // Only persistent inspector listeners are counted; with none, listeners added in code
            // are skipped and the page is simply hidden.
            if (onPageInit.GetPersistentEventCount() != 0) {
                onPageInit?.Invoke(obj, page);
            }
            else if (obj) {
                obj.SetActive(false);
            }
        }

        void PageChange(int previous, int current) {
            GameObject previousObj = GetPage(previous);
            GameObject currentObj = GetPage(current);

            if (onPageChange.GetPersistentEventCount() != 0) {
                onPageChange?.Invoke(previousObj, currentObj, previous, current);
            }
            else {
                if (previousObj) previousObj.SetActive(false);
                if (currentObj) {
                    // Turning the page off before on makes its OnDisable and OnEnable run even if
                    // it was already active.
                    currentObj.SetActive(false);
                    currentObj.SetActive(true);
                }
            }
        }

        void Awake() {
            for (int i = 0; i < pageList.Count; i++) {
                InitPage(i);
            }
            // isInited must be set before SetSelectPage(-1), or that call would queue itself;
            // because selectPage starts at -1, the call returns early with no change.
            isInited = true;
            SetSelectPage(-1);

            while (actions.Count > 0) {
                actions.Dequeue()();
            }
        }

        int selectPage = -1;
        bool isInited = false;
        readonly Queue<Action> actions = new Queue<Action>();
        [SerializeField]
        List<GameObject> pageList;

        [Serializable]
        public class PageInitEvent : UnityEvent<GameObject, int> {
        }

        [Serializable]
        public class PageChangeEvent : UnityEvent<GameObject, GameObject, int, int> {
        }

        [FormerlySerializedAs("onPageInit")]
        [SerializeField]
        private PageInitEvent m_OnPageInit = new PageInitEvent();

        [FormerlySerializedAs("onPageChange")]
        [SerializeField]
        private PageChangeEvent m_OnPageChange = new PageChangeEvent();

        public PageInitEvent onPageInit
        {
            get { return m_OnPageInit; }
            set { m_OnPageInit = value; }
        }

        public PageChangeEvent onPageChange
        {
            get { return m_OnPageChange; }
            set { m_OnPageChange = value; }
        }
    }
}
