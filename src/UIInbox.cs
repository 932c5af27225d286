/*
 * Rebuilds the inbox preview list on each Setup. It destroys the previous rows under parent,
 * clones messageTemplate once per message, fills each clone's UIMessage, wires the see-all button
 * and shows the panel. When there are no messages the panel hides itself after clearing.
 */
using System;

using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

using DG.Tweening;

using TMPro;

public class UIInbox : MonoBehaviour
{
    /// <summary>
    /// ContentMessage เเบบย่อ
    /// </summary>
    public struct MessageParam
    {
        public int TypeID;
        public string Message;
        public string Date;
        public bool NewMessage;
    }

    /// <summary>
    /// ค่าพารามิเตอร์สำหรับ Message
    /// </summary>
    public struct Param
    {
        public MessageParam[] Messages;
        public Action SeeAll;
    }

    [SerializeField] private GameObject messageTemplate;

    [SerializeField] private Transform parent;

    [SerializeField] private ButtonManager seeAll;

    public void Setup(Param param)
    {
        // A Param whose Messages and SeeAll are both null equals default and is ignored, which
        // leaves the old rows in place.
        if (messageTemplate == null || parent == null || param.Equals(default(Param)))
        {
            return;
        }

        if (parent.childCount > 0)
        {
            // Walks the children from the last index down. Object.Destroy is deferred until the
            // end of the frame, so the old rows still exist while the new ones are added after
            // them.
            for (int i = parent.childCount - 1; i >= 0; --i)
            {
                Destroy(parent.GetChild(i).gameObject);
            }
        }

        // Checked after clearing, so an empty list leaves no stale rows behind when the panel is
        // hidden.
        if (param.Messages == null || param.Messages.Length == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        foreach (MessageParam message in param.Messages)
        {
            GameObject obj = Instantiate(original: messageTemplate, parent: parent) as GameObject;
            var messageEntry = obj.GetComponent<UIMessage>();

            // A clone without UIMessage is still kept, but it is left unfilled.
            if (messageEntry != null)
            {
                messageEntry.Setup(new UIMessage.Param
                {
                    Type        = message.TypeID,
                    Message     = message.Message,
                    Date        = message.Date,
                    NewMessage  = message.NewMessage
                });
            }
        }

        if (seeAll != null)
        {
            seeAll.AddAndReplaceListener(param.SeeAll);
        }

        gameObject.SetActive(true);
    }
}
