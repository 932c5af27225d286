/*
 * A serializable UnityEvent whose listeners each receive one int.
 */
using UnityEngine.Events;

[System.Serializable]
public class CurrencyEvent : UnityEvent<int>
{
}
