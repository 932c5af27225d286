/*
 * Loads a sprite into the Image through a caller-supplied callback and shows a loading state only
 * when loading is slow. Each request takes a new counter value, and its callback applies a sprite
 * only while that value is still current and the component has not been destroyed. If no sprite
 * arrives within 0.1 s, the image is hidden and OnLoading fires. A sprite that arrives during the
 * following 0.5 s is held until that period ends. On an inactive object OnLoading fires at once
 * and the sprite is applied when it arrives.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;

namespace Pritaza.UIKit
{
    [RequireComponent(typeof(Image))]
    [DisallowMultipleComponent]
    public class ImageAsync : MonoBehaviour
    {
        private Image image;

        private Coroutine coroutine;

        /// <summary>
        /// True during the minimum 0.5 s loading display; sprites that arrive while it is set are
        /// deferred into onSpriteLoaded.
        /// </summary>
        private bool blockLoaded;

        private System.Action onSpriteLoaded;

        private uint counter;

        [SerializeField]
        private LoadEvent onLoading = new LoadEvent();
        public LoadEvent OnLoading => this.onLoading;

        [SerializeField]
        private LoadEvent onLoaded = new LoadEvent();
        public LoadEvent OnLoaded => this.onLoaded;

        protected void Awake()
        {
            this.image = base.gameObject.GetComponent<Image>();
        }

        protected void OnDestroy()
        {
            this.image = null;
        }

        /// <summary>
        /// If the object is deactivated, its coroutines stop and the timer that ends the hold would
        /// never run, so the hold is released here and any deferred sprite is applied.
        /// </summary>
        protected void OnDisable()
        {
            this.blockLoaded = false;
            this.onSpriteLoaded?.Invoke();
            this.onSpriteLoaded = null;
        }

        public void LoadImageAsync(System.Action<System.Action<Sprite>> action)
        {
            if (this.coroutine != null)
            {
                // A pending 0.1 s timer from an earlier request is stopped so it cannot show
                // loading for this one.
                StopCoroutine(this.coroutine);
                this.coroutine = null;
            }

            var check = ++this.counter;
            // Drops a sprite deferred for an earlier request.
            this.onSpriteLoaded = null;

            if (base.gameObject.activeInHierarchy)
            {
                this.coroutine = StartCoroutine(this.Delay(0.1f, this.ShowLoading));
                // The callback may run inside this call, in which case RealSpriteLoaded stops the
                // 0.1 s timer before loading is ever shown.
                action?.Invoke(x =>
                {
                    if (!this.image || (check != this.counter))
                        return;
                    this.SpriteLoaded(x);
                });

                return;
            }

            {
                this.onLoading.Invoke();

                action?.Invoke(x =>
                {
                    if (!this.image || (check != this.counter))
                        return;
                    this.RealSpriteLoaded(x);
                });
            }
        }

        private void SpriteLoaded(Sprite sprite)
        {
            if (!this.blockLoaded)
            {
                this.RealSpriteLoaded(sprite);
                return;
            }

            this.onSpriteLoaded = () =>
            {
                this.RealSpriteLoaded(sprite);
            };
        }

        private void RealSpriteLoaded(Sprite sprite)
        {
            if (this.coroutine != null)
            {
                StopCoroutine(this.coroutine);
            }

            this.coroutine = null;

            this.image.sprite = sprite;
            // Fades in over one second from the current alpha, which is zero after ShowLoading.
            this.image.CrossFadeAlpha(1, 1, false);

            this.onLoaded.Invoke();
        }

        private void ShowLoading()
        {
            this.blockLoaded = true;
            // A zero duration hides the image at once.
            this.image.CrossFadeAlpha(0, 0, false);
            this.onLoading.Invoke();
            // This 0.5 s timer is not kept in coroutine, so RealSpriteLoaded does not stop it;
            // when it ends it releases the hold and applies any deferred sprite.
            StartCoroutine(this.Delay(0.5f, () =>
            {
                this.blockLoaded = false;
                this.onSpriteLoaded?.Invoke();
                this.onSpriteLoaded = null;
            }));
        }

        private IEnumerator Delay(float time, System.Action action)
        {
            yield return new WaitForSeconds(time);
            action?.Invoke();
        }

        [System.Serializable]
        public class LoadEvent : UnityEvent { }
    }
}
