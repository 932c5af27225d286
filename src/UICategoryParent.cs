/*
 * Holds category pages side by side in a horizontal scroll and snaps to one page at a time. A drag
 * end turns the drag distance into a step of -1, 0 or +1, and ScrollToTarget animates to that
 * page, asks its UICategory to load its minimum stories, then reports the new index through the
 * callback given to Setup. Because pages differ in height, the container height is recomputed from
 * the selected page plus fixed and accumulated extras. AddChild and ScrollToTarget set a dirty
 * flag that LateUpdate turns into at most one such update per frame.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Debug = Dml.Helper.Debug;

public class UICategoryParent : MonoBehaviour
{
    [SerializeField] private LayoutElement _parent;
    [SerializeField] private RectTransform _categoryList;
    [SerializeField] private RectTransform _rect;
    [SerializeField] private UITwoWayScroll _scroll;
    [SerializeField] private UILazyLoad _lazyLoad;
    
    /// <summary>
    /// Set by AddChild and ScrollToTarget; LateUpdate clears it after updating the height.
    /// </summary>
    private bool _dirty;
    private int _selectingIndex;
    private float _startDragX;
    /// <summary>
    /// Step that ScrollToNearestContent adds to _selectingIndex: -1, 0 or 1, reset to 0 after each
    /// snap.
    /// </summary>
    private int _valleLixir;
    private Action<int, bool> _onIndexChanged;
    private bool _initialized;
    /// <summary>
    /// True only while ScrollToTarget animates; UICategoryContent's CheckCondition reads it through
    /// Scrolling.
    /// </summary>
    private bool _scrolling;
    private float _paddingTop;
    private float _extraHeight;
    
    [SerializeField] private HomeStoryContentScrollRect _homeScrollRect;
    
    public void AddPaddingTop(float value)
    {
        // The rounded value is what UpdateContentHeight later adds; the rect itself shifts down by
        // value as given.
        var paddingValue = Mathf.RoundToInt(value);
        _paddingTop += paddingValue;
        var rect = transform as RectTransform;
        if (rect)
        {
            rect.anchoredPosition -= new Vector2(0, value);
        }
    }

    public float GetPaddingTop()
    {
        return _paddingTop;
    }
    
    public void AddExtraHeight(float value)
    {
        _extraHeight += value;
    }
    
    /// <summary>
    /// Root RectTransform size read once in Setup; it stays zero if the root has no RectTransform.
    /// </summary>
    private Vector2 _rootSize = Vector2.zero;
    
    public bool Scrolling => _scrolling;

    public int SelectingIndex => _selectingIndex;

    public struct SetupParam
    {
        public Action<int, bool> onIndexChanged;
        public float safeAreaHeight;
    }

    public void Setup(SetupParam param)
    {
        // Repeat calls return at once, so the drag listeners are attached only once and the first
        // callback stays.
        if (_initialized) return;
        if (_scroll)
        {
            _scroll.AddOnBeginDragListener(val =>
            {
                _startDragX = Pointer.current.position.ReadValue().x;
            });
            _scroll.AddOnEndDragListener(val =>
            {
                var endDragX = Pointer.current.position.ReadValue().x;
                // Only a drag of at least 10% of the root width counts, e.g. 108 px on a 1080 wide
                // root. A rightward drag steps to the previous page and a leftward one to the
                // next; shorter drags snap back to the current page.
                if (Mathf.Abs(endDragX - _startDragX) >= _rootSize.x * 0.1f)
                {
                    _valleLixir = endDragX - _startDragX > 0f ? -1 : 1;
                }
                else
                {
                    _valleLixir = 0;
                }
                ScrollToNearestContent();
            });
        }

        if (transform.root.TryGetComponent(out RectTransform root))
        {
            _rootSize = root.sizeDelta;
        }

        _onIndexChanged = param.onIndexChanged;
        AddExtraHeight(param.safeAreaHeight);
        _initialized = true;
    }

    private void ScrollToNearestContent()
    {
        var childCount = _scroll.content.childCount;
        if (childCount == 0)
        {
            return;
        }
        
        // Clamped so steps cannot pass the first or last page.
        var nearestIndex = Mathf.Clamp(_selectingIndex + _valleLixir, 0, childCount - 1);
        StartCoroutine(ScrollToTarget(nearestIndex));
    }

    public void SetSelectIndex(int index)
    {
        _selectingIndex = index;
    }

    public void ScrollToIndex(int index)
    {
        // Passing false lets the index callback tell a requested scroll from a drag snap, which
        // passes true.
        StartCoroutine(ScrollToTarget(index, false));
    }
    
    private IEnumerator ScrollToTarget(int targetIndex, bool isScrollToIndex = true)
    {
        var content = _scroll.content;
        if (targetIndex < 0 || targetIndex >= content.childCount)
        {
            yield break;
        }

        RectTransform target = content.GetChild(targetIndex) as RectTransform;
        if (!target)
        {
            yield break;
        }

        if (target.TryGetComponent(out UICategory category))
        {
            // Before a page that has not reached its minimum story count becomes current, the
            // outer vertical scroll is raised to a computed position, never lowered. Example:
            // content 3000, root height 1920 and screenOffset 0 give 1 - 464 / 1080, about 0.57.
            if (_homeScrollRect && !category.IsLoadedToMin())
            {
                var contentHeight = _homeScrollRect.content.rect.height;
                var loadingPosition = 464f;
                var screenOffset = (Screen.height - Screen.safeArea.yMax); // For detect Safe Area
                var normalizePosition = 1 - (loadingPosition - screenOffset) / (contentHeight - _rootSize.y);
                if (normalizePosition > _homeScrollRect.verticalNormalizedPosition)
                {   
                    _homeScrollRect.verticalNormalizedPosition = normalizePosition;
                }
            }
            category.LoadStoryToMinCount();
        }

        _scrolling = true;
        _selectingIndex = targetIndex;
        const float duration = 0.13f;
        var timer = 0f;
        var startAt = _scroll.horizontalNormalizedPosition;

        _dirty = true;
        // Eases over 0.13 s toward a position recomputed every frame, so layout changes during the
        // animation are followed; the last step can overshoot the duration, hence the exact set
        // afterwards.
        while (timer < duration)
        {
            timer += Time.deltaTime;
            _scroll.horizontalNormalizedPosition = Mathf.Lerp(startAt, GetPosition(), timer / duration);
            yield return null;
        }

        _scroll.horizontalNormalizedPosition = GetPosition();
        _valleLixir = 0;
        // The callback fires only after the final position is set and before _scrolling is
        // cleared.
        _onIndexChanged?.Invoke(_selectingIndex, isScrollToIndex);
        _scrolling = false;

        // Maps the target's local x to a normalized position. Example: viewport 1080, content 3240
        // and target x 1620 give (1620 - 540) / 2160 = 0.5.
        float GetPosition()
        {
            // content position
            if (target == null ||
                _scroll == null ||
                _scroll.viewport == null ||
                content == null)
            {
                return 0f; // left align
            }

            // x-coordinate to get target object in content
            float posX = target.localPosition.x;

            float viewportWidthHalf = _scroll.viewport.rect.width / 2f;
            float contentWidth = content.rect.width;
            // content width == viewport width
            if (Mathf.Approximately(contentWidth, _scroll.viewport.rect.width))
            {
                return 0f;
            }

            // normalize
            float result = (posX - viewportWidthHalf) / (contentWidth - _scroll.viewport.rect.width);

            // clamp 0.0f to 1.0f
            return Mathf.Clamp01(result);
        }
    }

    private void LateUpdate()
    {
        if (_dirty)
        {
            Canvas.ForceUpdateCanvases();
            // The 120 adds to the fixed extras that UpdateContentHeight applies itself.
            UpdateContentHeight(120);
            _dirty = false;
        }
    }

    public void UpdateContentHeight(float extraHeight = 0)
    {
        // The selected index addresses this transform's children; out-of-range values leave the
        // height unchanged.
        if (_selectingIndex >= transform.childCount || _selectingIndex < 0)
        {
            return;
        }
        var activeContent = transform.GetChild(_selectingIndex) as Transform;
        Canvas.ForceUpdateCanvases();
        // Example: 120 from LateUpdate, _extraHeight 0, a category list 100 tall and no padding
        // add 280; a page 1500 tall gives 1780, raised to 1920 when the root is 1920 tall.
        extraHeight += 60f + _extraHeight;
        if (_categoryList)
        {
            extraHeight += _categoryList.rect.height + _paddingTop;
        }
        if (activeContent.TryGetComponent(out UICategory category))
        {
            // Rebuilt first so GetContentHeight reflects this frame's layout.
            LayoutRebuilder.ForceRebuildLayoutImmediate(category.GetContent());
            var layoutHeight = category.GetContentHeight() + extraHeight;
            var finalHeight = Mathf.Max(_rootSize.y, layoutHeight);
            if (_parent)
            {
                _parent.preferredHeight = finalHeight;
            }

            if (_rect)
            {
                _rect.sizeDelta = new Vector2(_rect.rect.width, finalHeight);
            }
        }
    }

    public GameObject AddChild(GameObject template)
    {
        if (!template)
        {
            return null;
        }

        var obj = Instantiate(template, transform);
        // A new child can change the height, so the update is deferred to LateUpdate.
        _dirty = true;
        return obj;
    }

    public int GetChildCount()
    {
        return transform.childCount;
    }

    public void DestroyChild(int index, bool immediate = false)
    {
        // Indices past the last child are ignored.
        if (index >= transform.childCount)
        {
            return;
        }

        if (immediate)
        {
            DestroyImmediate(transform.GetChild(index).gameObject);
        }
        else
        {
            Destroy(transform.GetChild(index).gameObject);
        }
    }
    
    public Transform GetChild(int index)
    {
        return transform.GetChild(index);
    }

    public Transform GetCurrentSelectChild()
    {
        return GetChild(_selectingIndex);
    }
}
