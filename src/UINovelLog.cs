/*
 * Fills a scrollable log view with one text instance per line and scrolls to the bottom. The close
 * button and an Android back action both invoke the callback and destroy this object. OnDestroy
 * unregisters the back action by the index AndroidBackButton returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UINovelLog : MonoBehaviour {
    private const string LogTextPath = "NewUI/Template/Novel/NovelLogText";

    [SerializeField]
    private Transform logContainer;
    [SerializeField]
    private Button buttonClose;
    [SerializeField]
    private ScrollRect scrollRect;

    private int backQueueIndex = -1;
    public void Setup(List<string> log, Action onCloseCallback) {
        if (buttonClose) {
            buttonClose.onClick.AddListener(() => {
                onCloseCallback?.Invoke();
                Destroy(gameObject);
            });
        }

        if (!logContainer) {
            return;
        }

        foreach (var line in log) {
            // The template is loaded from Resources for every line.
            var text = Instantiate(Resources.Load<GameObject>(LogTextPath), logContainer);
            // SetMessage on WordCut is called only when the instance also has a Text component.
            if (text.GetComponent<Text>()) {
                text.GetComponent<WordCut>().SetMessage(line);
            }
        }

        if (scrollRect) {
            // In a ScrollRect a vertical position of 0 is the bottom, so the newest lines show
            // first.
            scrollRect.verticalNormalizedPosition = 0;
        }
        backQueueIndex = AndroidBackButton.AddAction(new AndroidBackButton.BackAction { Action = () => {
            onCloseCallback?.Invoke();
            Destroy(gameObject);
        }, RemoveFromQueue = false });
    }

    private void OnDestroy() {
        // If Setup returned before registering, -1 is passed here.
        AndroidBackButton.RemoveAction(backQueueIndex);
    }
}
