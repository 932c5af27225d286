/*
 * Shows queued feedback popups stacked in a column, with at most MAX_SHOW on screen at once. Show
 * first creates every popup and queues it, then a coroutine releases them 0.3 seconds apart. Each
 * popup fades in, idles for IDLE_TIME, then fades out, and its removal lets RunQueue pull the next
 * queued one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIFeedbackRelation : MonoBehaviour
{
    public record ShowFeedbackRelationData {
        public Action<Action<Sprite>> image;
        public string message;
    }

    [SerializeField] private FeedbackRelation _relationTemplate;
    private Queue<FeedbackRelation> _queue = new Queue<FeedbackRelation>();
    private List<FeedbackRelation> _showingList = new List<FeedbackRelation>();
    private const int MAX_SHOW = 9;
    private float yAnchor = 0.4f;
    private const float IDLE_TIME = 3f;
    private float posOffset = 130f;

    public void Setup(float yAnchor)
    {
        this.yAnchor = yAnchor;
    }

    public void Show(ShowFeedbackRelationData[] datas)
    {
        foreach (var data in datas)
        {
            CreateRelationObj(data.image, data.message);
        }
        
        StartCoroutine(InitialQueue());
    }

    public void CreateRelationObj(Action<Action<Sprite>> image, string message)
    {
        if (_relationTemplate == null)
        {
            return;
        }

        // Each popup is anchored at the left edge at height yAnchor, so Setup must be called
        // before Show to take effect.
        var relationObj = Instantiate(_relationTemplate, this.transform);
        relationObj.Setup(image, message);
        var rect = relationObj.GetRect();
        if (rect != null)
        {
            rect.anchorMin = new Vector2(0f, yAnchor);
            rect.anchorMax = new Vector2(0f, yAnchor);
        }
        _queue.Enqueue(relationObj);
    }

    private void RunQueue()
    {
        if (_queue.Count == 0)
        {
            return;
        }

        // A popup is counted as showing from the start of its fade-in.
        if (_showingList.Count == MAX_SHOW)
        {
            return;
        }

        var feedback = _queue.Dequeue();

        if (feedback == null)
        {
            return;
        }
        // The newest popup takes position 0, and each popup already showing moves by posOffset, so
        // popups stack 130 apart.
        feedback.SetPosition(0);
        foreach (var f in _showingList)
        {
            f.TranslatePos(posOffset, 1f, 0.3f);
        }
        _showingList.Add(feedback);
        feedback.FadeIn(1f, () => OnFadeInSuccess(feedback));
    }

    private void OnFadeInSuccess(FeedbackRelation feedbackObj)
    {
        if (feedbackObj == null)
        {
            return;
        }

        feedbackObj.Idle(IDLE_TIME, () =>
        {
            // Removing the popup before calling RunQueue frees the slot that the call needs.
            _showingList.Remove(feedbackObj);
            feedbackObj.FadeOut();
            RunQueue();
        });
    }

    private IEnumerator InitialQueue(float delayCreateTime = 0.3f)
    {
        // This fills up to MAX_SHOW slots at the start; later popups are released only as earlier
        // ones finish.
        for (int i = 0; i < MAX_SHOW; i++)
        {
            RunQueue();
            yield return new WaitForSeconds(delayCreateTime);
        }
    }
}
