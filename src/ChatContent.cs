/*
 * Holds inspector-assigned references to the chat screen's message, typing-message and choice
 * containers, its scroll rect and two buttons; other code reads them, and only serialization sets
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatContent : MonoBehaviour
{
    [field: SerializeField]
    public Transform chatMessageContainer { get; private set; }    
    [field: SerializeField]
    public Transform chatTypingMessageContainer { get; private set; }
    [field: SerializeField]
    public Transform choiceEmptyObjContainer { get; private set; }
    [field: SerializeField]
    public ScrollRect chatContentScrollRect { get; private set; }
    [field: SerializeField]
    public ButtonManager topButton { get; private set; }
    [field: SerializeField]
    public ButtonManager nextButton { get; private set; }
}
