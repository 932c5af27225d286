/*
 * Keeps at most one "ConnectingDialog" open at a time through a static UIDialogBase reference.
 * Create loads it unless one is already held. Close and the delayed closers shut it and clear the
 * reference, so the next Create can open a fresh one; timed closes run as coroutines on the dialog
 * itself.
 */
using UnityEngine;
using System.Collections;
using DuckLib;

namespace Valtanor 
{
    public static class Connecting
    {
        private const float DELAY_MIN = 0.4f;
        private static float _Time = 0;

        private static UIDialogBase UI;

        public static void Create(string message, ResourceLoader resourceLoader, float destroy_t = -1)
        {
            if (UI != null)
                return;

            resourceLoader.LoadAndNewUI("ConnectingDialog", (GameObject connectingObj) =>
            {
                var dialog = connectingObj.GetComponent<UIDialogBase>();
                dialog.RemoveBackAction();
                UI = dialog;
            });

            if (destroy_t > 0 && UI != null)
            {
                UI.StartCoroutine(CloseDelay(destroy_t));
            }
        }

        public static void CloseDelay()
        {
            if (UI == null)
                return;
            
            // If less than DELAY_MIN seconds have passed since _Time, it waits the full 0.4 s, not
            // the remainder: 0.1 s elapsed still gives a 0.4 s wait.
            float delay = Time.realtimeSinceStartup - _Time < DELAY_MIN ? DELAY_MIN : 0;
            UI.StartCoroutine(CloseDelay(delay));
        }

        static IEnumerator CloseDelay(float t)
        {
            yield return new WaitForSeconds(t);
            Close();
        }

        public static void Close()
        {
            if (UI != null)
            {
                UI.DoClose();
                UI = null;
            }         
        }
    }
}
