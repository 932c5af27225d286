/*
 * Loads list items into a ScrollRect in batches. Setup creates an initial set at once, and scroll
 * events then add more as the view nears the edge named by _loadDirection. A caller-supplied
 * callback builds each item from its index, and LoadedCount counts how many have been created, up
 * to ItemCount. Each batch runs as a coroutine that creates one item per step, locks scrolling,
 * shows an optional placeholder and can wait on an extra caller condition. Extra content size is
 * added while items remain, and the scroll listener is tied to enable, disable and destroy.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UILazyLoad : MonoBehaviour
{
    private enum LoadDirection
    {
        DOWN,
        UP,
        RIGHT,
        LEFT
    }

    [SerializeField] private LoadDirection _loadDirection;
    [SerializeField] protected ScrollRect _scrollRect;
    [SerializeField] private int _loadCount = 6;
    [SerializeField] private float _paddingSpace = 100;
    [SerializeField] private RectTransform _loadingPlaceholder;

    public int ItemCount { get; private set; }
    public int LoadedCount { get; private set; }
    /// <summary>
    /// With ItemCount zero and nothing loaded this is true, so an empty list counts as fully
    /// loaded.
    /// </summary>
    public bool IsAllLoaded => LoadedCount == ItemCount;
    /// <summary>
    /// Rounded to a whole percent: 7 of 20 loaded gives 7 / 20 * 100 = 35.
    /// </summary>
    public float LoadedPercent => Mathf.Round(LoadedCount / (float) ItemCount * 100);
    
    private Action<int> _createItem;
    private Action _onLoadComplete;
    /// <summary>
    /// Optional gate for loading; OnScroll and SlowLoadItems treat a null value as allowing loads.
    /// </summary>
    private Func<bool> _loadCondition;
    
    private Coroutine _loadItemCoroutine;
    /// <summary>
    /// True while a batch is running; OnScroll starts no new batch while it is set.
    /// </summary>
    private bool _loading;
    /// <summary>
    /// Changed from outside through SetReady; while false, scrolling never starts a batch.
    /// </summary>
    private bool _ready = true;
    /// <summary>
    /// Cleared during a batch so OnScroll ignores scroll events until EndLoading sets it again.
    /// </summary>
    private bool _scrollable = true;

    /// <summary>
    /// Returns zero once every item is loaded or when no placeholder is assigned, so callers
    /// reserve space only while more items may still arrive.
    /// </summary>
    public float GetLoadingPlaceholderHeight()
    {
        if(_loadingPlaceholder == null || IsAllLoaded)
            return 0;
        
        return _loadingPlaceholder.rect.height;
    }

    /// <summary>
    /// Resets the count and callbacks, creates the first initialLoad items synchronously,
    /// subscribes to scroll events, hides the placeholder and enlarges the content by
    /// _paddingSpace. Each call adds the padding to whatever the current content size is.
    /// </summary>
    public void Setup(int itemCount, int initialLoad, Action<int> onCreateItem, Action onLoadComplete = null, Func<bool> additionCheckCond = null)
    {
        LoadedCount = 0;
        ItemCount = itemCount;
        _createItem = onCreateItem;
        _onLoadComplete = onLoadComplete;
        _loadCondition = additionCheckCond;
        LoadItemInstant(initialLoad);
        AddOnScoll();
        SetActiveLoading(false);
        AdjustContentPadding();
    }
    
    /// <summary>
    /// Swaps in the given ScrollRect, delegates to the other overload, then clamps the position. If
    /// that ScrollRect has a HomeStoryContentScrollRect, its dynamic change is off until a drag
    /// ends with the extra condition true and all items loaded. The end-drag handler then
    /// unsubscribes itself and turns dynamic change back on. A null condition never passes that
    /// check.
    /// </summary>
    public void Setup(ScrollRect scrollRect, int itemCount, int initialLoad, Action<int> onCreateItem, Action onLoadComplete = null, Func<bool> additionCheckCond = null)
    {
        _scrollRect = scrollRect;

        if (_scrollRect.TryGetComponent(out HomeStoryContentScrollRect dynamicScroll))
        {
            dynamicScroll.SetEnableDynamicChange(false);

            void OnEndDrag()
            {
                if (additionCheckCond?.Invoke() == true && IsAllLoaded)
                {
                    dynamicScroll.UnsubscribeOnEndDrag(OnEndDrag);
                    dynamicScroll.SetEnableDynamicChange(true);
                }
            }

            dynamicScroll.SubscribeOnEndDrag(OnEndDrag);
        }

        Setup(itemCount, initialLoad, onCreateItem, onLoadComplete, additionCheckCond);
        ClampScrollPosition();
    }

    private void AdjustContentPadding()
    {
        if (_scrollRect?.content != null)
        {
            Vector2 contentSize = _scrollRect.content.sizeDelta;

            // Vertical directions grow the height and horizontal ones the width; CheckDirection
            // uses the same _paddingSpace to size its trigger zone.
            switch (_loadDirection)
            {
                case LoadDirection.DOWN:
                    contentSize.y += _paddingSpace;
                    break;
                case LoadDirection.UP:
                    contentSize.y += _paddingSpace;
                    break;
                case LoadDirection.LEFT:
                    contentSize.x += _paddingSpace;
                    break;
                case LoadDirection.RIGHT:
                    contentSize.x += _paddingSpace;
                    break;
            }

            _scrollRect.content.sizeDelta = contentSize;
        }
    }

    private void RemoveContentPadding()
    {
        if (_scrollRect?.content != null)
        {
            // Shrinks the content by the same amount, but only once LoadedCount has reached
            // ItemCount.
            if (IsAllLoaded)
            {
                Vector2 contentSize = _scrollRect.content.sizeDelta;

                switch (_loadDirection)
                {
                    case LoadDirection.DOWN:
                        contentSize.y -= _paddingSpace;
                        break;
                    case LoadDirection.UP:
                        contentSize.y -= _paddingSpace;
                        break;
                    case LoadDirection.LEFT:
                        contentSize.x -= _paddingSpace;
                        break;
                    case LoadDirection.RIGHT:
                        contentSize.x -= _paddingSpace;
                        break;
                }

                _scrollRect.content.sizeDelta = contentSize;
            }
        }
    }

    /// <summary>
    /// Keeps the vertical position within 0 to 1 when the content is taller than the viewport;
    /// shorter content is left as it is.
    /// </summary>
    private void ClampScrollPosition()
    {
        if (_scrollRect == null || _scrollRect.content == null)
            return;

        float contentHeight = _scrollRect.content.rect.height;
        float viewportHeight = _scrollRect.viewport.rect.height;

        if (contentHeight <= viewportHeight)
            return;

        if (_scrollRect.verticalNormalizedPosition > 1f)
        {
            _scrollRect.verticalNormalizedPosition = 1f;
        }
        else if (_scrollRect.verticalNormalizedPosition < 0f)
        {
            _scrollRect.verticalNormalizedPosition = 0f;
        }
    }
    
    /// <summary>
    /// Allows the position to overshoot by the padding's share of the content before snapping it
    /// back. Example: content height 1000 gives 50 / 1000 = 0.05, so 1.03 is kept, 1.07 is set to 1
    /// and -0.07 is set to 0.
    /// </summary>
    private void ClampScrollWithPadding()
    {
        if (_scrollRect == null || _scrollRect.content == null)
            return;

        float contentHeight = _scrollRect.content.rect.height;
        float viewportHeight = _scrollRect.viewport.rect.height;
        float paddingHeight = 50;
        
        if (contentHeight > viewportHeight)
        {
            float currentNormalized = _scrollRect.verticalNormalizedPosition;
        
            // Calculate how much we can scroll beyond content end with padding
            float maxPaddingScroll = paddingHeight / contentHeight;
        
            if (currentNormalized > 1f + maxPaddingScroll)
            {
                _scrollRect.verticalNormalizedPosition = 1f;
            }
            else if (currentNormalized < 0f - maxPaddingScroll)
            {
                _scrollRect.verticalNormalizedPosition = 0f;
            }
        }
    }

    /// <summary>
    /// Calls the create callback synchronously for indexes LoadedCount through LoadedCount + count
    /// - 1, stopping at ItemCount. Example: with 4 of 6 loaded and count 5, indexes 4 and 5 are
    /// created, and at index 6 the padding is removed and the loop stops with LoadedCount 6. A
    /// request that ends exactly at ItemCount leaves the padding in place.
    /// </summary>
    public void LoadItemInstant(int count)
    {
        if (ItemCount <= 0)
            return;

        var index = LoadedCount;
        var endIndex = index + count;

        if (index >= ItemCount)
            return;

        for (int i = index; i < endIndex; i++)
        {
            var j = i;
            
            if(i < ItemCount && LoadedCount < ItemCount)
                _createItem?.Invoke(j);
            else
            {
                RemoveContentPadding();
                break;
            }

            ++LoadedCount;
        }
    }

    /// <summary>
    /// Removes the listener first, so calls from both Setup and OnEnable leave a single
    /// subscription.
    /// </summary>
    public void AddOnScoll()
    {
        RemoveOnScroll();
        if (_scrollRect != null)
            _scrollRect.onValueChanged.AddListener(OnScroll);
    }

    public void RemoveOnScroll()
    {
        if (_scrollRect != null)
            _scrollRect.onValueChanged.RemoveListener(OnScroll);
    }

    /// <summary>
    /// Runs on every scroll change. While items remain and the condition does not return false,
    /// overshoot is limited by ClampScrollWithPadding. A batch of _loadCount starts when the view
    /// is in the trigger zone, the condition passes, SetReady has allowed loading and no batch is
    /// running.
    /// </summary>
    private void OnScroll(Vector2 value)
    {
        if (!_scrollable)
            return;

        if (_scrollRect != null && _scrollRect.content != null)
        {
            if (!(_loadCondition?.Invoke() == false))
            {
                if (!IsAllLoaded)
                    ClampScrollWithPadding();
            }
        }
        
        if (CheckDirection())
        {
            // Loading needs a condition that returns true. A null condition counts as true here.
            if (_loadCondition?.Invoke() ?? true)
            {
                if (_ready && !_loading)
                    StartSlowLoadItem(_loadCount);
            }
        } 
    }

    /// <summary>
    /// The trigger zone is _paddingSpace as a share of the content size. Example: DOWN with padding
    /// 100 and content height 2000 gives 0.05, so loading triggers at a vertical position of 0.05
    /// or less, near the bottom; UP triggers at 0.95 or more. Returns false once everything is
    /// loaded.
    /// </summary>
    private bool CheckDirection()
    {
        if (_scrollRect != null)
        {
            if (LoadedCount < ItemCount)
            {
                switch (_loadDirection)
                {
                    case LoadDirection.DOWN:
                        return _scrollRect.verticalNormalizedPosition <= (_paddingSpace / _scrollRect.content.rect.height);
                    case LoadDirection.UP:
                        return _scrollRect.verticalNormalizedPosition >= 1 - (_paddingSpace / _scrollRect.content.rect.height);
                    case LoadDirection.LEFT:
                        return _scrollRect.horizontalNormalizedPosition <= (_paddingSpace / _scrollRect.content.rect.width);
                    case LoadDirection.RIGHT:
                        return _scrollRect.horizontalNormalizedPosition >= 1 - (_paddingSpace / _scrollRect.content.rect.width);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Keeps the placeholder's visibility and the _loading flag in step.
    /// </summary>
    private void SetActiveLoading(bool active)
    {
        if (_loadingPlaceholder != null)
            _loadingPlaceholder.gameObject.SetActive(active);
        _loading = active;
    }

    public void SetReady(bool ready)
    {
        _ready = ready;
    }

    /// <summary>
    /// Does nothing when all items are loaded; otherwise stops any running batch first, so only one
    /// batch coroutine is tracked at a time.
    /// </summary>
    public void StartSlowLoadItem(int count)
    {
        if (LoadedCount >= ItemCount)
        {
            //no need to load
            return;
        }
        
        StopSlowLoadItem();
        _loadItemCoroutine = StartCoroutine(SlowLoadItems(count));
    }

    private void StopSlowLoadItem()
    {
        if (_loadItemCoroutine != null)
            StopCoroutine(_loadItemCoroutine);
    }

    /// <summary>
    /// Creates up to count items, one per step. Each step waits until the condition holds, creates
    /// the next index and rebuilds the content layout so clamping sees current sizes. It then damps
    /// scroll velocity above 0.1 and pauses 0.05 seconds, so a batch of 6 takes at least 0.3
    /// seconds. The complete callback fires after every finished batch, not only when the whole
    /// list is loaded.
    /// </summary>
    private IEnumerator SlowLoadItems(int count)
    {
        if (ItemCount <= 0)
            yield break;

        SetActiveLoading(true);

        if (_scrollRect != null)
        {
            // Scroll events are ignored and the ScrollRect is held inside its bounds while items
            // are added.
            _scrollable = false;
            _scrollRect.movementType = ScrollRect.MovementType.Clamped;
        }

        bool isFull = LoadedCount >= ItemCount;

        if (isFull)
        {
            yield break;
        }

        int target = LoadedCount + count;

        while (LoadedCount < target && !isFull)
        {
            yield return new WaitUntil(()=> _loadCondition?.Invoke() ?? true);
            
            var i1 = LoadedCount;
            if (i1 < ItemCount && LoadedCount < ItemCount)
                _createItem?.Invoke(i1);
            else
            {
                isFull = true;
                break;
            }

            ++LoadedCount;

            if (_scrollRect != null)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(_scrollRect.content);
                ClampScrollWithPadding();
            }

            if (_scrollRect != null)
            {
                if (_scrollRect.velocity.magnitude > 0.1f)
                {
                    var velocity = _scrollRect.velocity;
                    // Moves velocity a fraction of the way toward zero each step; with a fixed
                    // timestep of 0.02 the factor is 0.1, so velocity drops by a tenth.
                    velocity = Vector2.Lerp(velocity, Vector2.zero, Time.fixedDeltaTime * 5f);
                    _scrollRect.velocity = velocity;
                }
            }

            yield return new WaitForSeconds(0.05f);
        }

        _onLoadComplete?.Invoke();

        EndLoading();
    }

    // Lifts the scroll lock and the loading flag that a batch sets.
    private void EndLoading()
    {
        if (_scrollRect != null)
        {
            _scrollable = true;
            _scrollRect.movementType = ScrollRect.MovementType.Elastic;
        }

        SetActiveLoading(false);
    }

    private void OnEnable()
    {
        AddOnScoll();
    }

    private void OnDisable()
    {
        RemoveOnScroll();
        // Stopping Unity stops this component's coroutines on disable. If a batch stops mid-way,
        // the loading flag and scroll lock are released here.
        StopSlowLoadItem();
        if (_loading)
        {
            EndLoading();
        }
    }

    private void OnDestroy()
    {
        RemoveOnScroll();
        StopSlowLoadItem();
    }
}
