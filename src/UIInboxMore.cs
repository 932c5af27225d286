/*
 * Shows messages in a fixed pool of pre-placed message objects instead of creating new ones. Setup
 * hides every slot, then fills and shows one slot per message in order. Disabling the panel, for
 * example through Hide, returns its scroll view to the top.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class UIInboxMore : MonoBehaviour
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
    }

    [SerializeField] private ScrollRect scroll;

    [SerializeField] private GameObject[] messages;

    public void Setup(Param param)
    {
        // Param holds only Messages, so a null array makes it equal default and the slots are left
        // as they were.
        if (messages == null || param.Equals(default(Param)))
        {
            return;
        }

        foreach (GameObject message in messages)
        {
            message.SetActive(false);
        }

        if (param.Messages != null)
        {
            for (int i = 0; i < param.Messages.Length; i++)
            {
                var message = param.Messages[i];

                // Messages beyond the pool are dropped. With 5 messages and 3 slots, slots 0 to 2
                // are filled and the loop stops at i = 3.
                if (i > messages.Length - 1)
                {
                    break;
                }

                var messageEntry = messages[i].GetComponent<UIMessage>();

                if (messageEntry != null)
                {
                    messageEntry.Setup(new UIMessage.Param
                    {
                        Type = message.TypeID,
                        Message = message.Message,
                        Date = message.Date,
                        NewMessage = message.NewMessage
                    });
                }

                messages[i].SetActive(true);
            }
        }
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    protected void OnDisable()
    {
        if (scroll != null)
        {
            // A vertical normalized position of 1 is the top of a ScrollRect, so the list opens at
            // its first message next time.
            scroll.verticalNormalizedPosition = 1f;
        }
    }
}
