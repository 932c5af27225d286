/*
 * Receives a window's name and GameObject when it opens or closes.
 */
using UnityEngine;

public interface IWindowTrackerReceiver {
    void OnWindowOpen(string name, GameObject obj);
    void OnWindowClose(string name, GameObject obj);
}
