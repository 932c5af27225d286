/*
 * Writes an integer cost as plain decimal text into the assigned Text, if there is one.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICurrencyCount : MonoBehaviour
{
    [SerializeField] private Text cost;

    public void Setup(int cost)
    {
        if (this.cost != null)
        {
            this.cost.text = cost.ToString();
        }
    }
}
