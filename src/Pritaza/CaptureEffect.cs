/*
 * Plays a full-screen white flash that fades out over about one second. Play builds an overlay
 * canvas object sorted at 9999, attaches this component and keeps it across scene loads. Start
 * then runs the fade and destroys the whole object when it ends. The fade waits for the end of the
 * frame, adds a stretched white image, and lowers its alpha every frame until it reaches zero.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Pritaza
{
    public class CaptureEffect : MonoBehaviour
    {
        private static readonly string Name = "PRITAZA_CAPTURE_EFFECT";

        public static void Play()
        {
            var go = new GameObject(Name);
            var canvas = go.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.sortingOrder = 9999;

            go.AddComponent<CaptureEffect>();

            DontDestroyOnLoad(go);
        }

        protected IEnumerator Start()
        {
            yield return TakeEffect();
            Destroy(gameObject);
        }

        protected IEnumerator TakeEffect()
        {
            yield return new WaitForEndOfFrame();

            var img = CreateEffect();

            img.color = new Color(1, 1, 1, 1);
            while (img.color.a > 0.0f)
            {
                var color = img.color;
                // Alpha falls by the frame time, so from 1 it reaches 0 after about one second,
                // e.g. about 60 frames at 0.0167 s each.
                color.a -= Time.deltaTime;

                // Clamping makes the last step land exactly on 0, which ends the loop rather than
                // leaving a negative alpha.
                if (color.a < 0)
                    color.a = 0;

                img.color = color;

                yield return new WaitForEndOfFrame();
            }
        }

        private Image CreateEffect()
        {
            var texture = new Texture2D(1, 1);
            texture.SetPixel(0, 0, Color.white);
            texture.Apply();
            var layerGameObject = new GameObject();
            var layerRectTransform = layerGameObject.AddComponent<RectTransform>();
            // Zero offsets with anchors from (0,0) to (1,1) stretch the layer over the whole
            // canvas.
            layerRectTransform.offsetMin = Vector2.zero;
            layerRectTransform.offsetMax = Vector2.zero;
            layerRectTransform.anchorMin = Vector2.zero;
            layerRectTransform.anchorMax = Vector2.one;

            // Passing false keeps the layer's local values, so the stretch is measured against the
            // canvas rather than world space.
            layerGameObject.transform.SetParent(transform, false);
            var image = layerGameObject.AddComponent<Image>();

            image.sprite = ImageManager.GetSprite(texture);

            return image;
        }
    }
}
