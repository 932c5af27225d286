/*
 * Fills a scrolling row with category entries cloned from a prefab in Resources, keeps one entry
 * marked as selected, and scrolls toward it. AddContent appends entries in call order, and
 * selection indexes both that list and the content's children, so the two orders are expected to
 * match. A selection change rebuilds layout first so entry positions are current, then animates
 * the scroll while the object is active or jumps straight there when it is not. ClearChild empties
 * the entries but keeps the selected index, so SelectCurrentIndex can restore the same position
 * after a refill.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICategorySelect : MonoBehaviour
{
    private readonly string _contentTemplatePath = "ISP/Prefabs/CategorySelectTemplate"; 

    private UICategorySelectContent _contentTemplate;
    private List<UICategorySelectContent> _contentList = new List<UICategorySelectContent>();
    
    private int _selectingIndex;
    
    [SerializeField] Transform _contentParent;
    
    [SerializeField] ScrollRect _scroll;
    [SerializeField] RectTransform _rect;
    
    public int SelectingIndex => _selectingIndex;

    /// <summary>
    /// Indices at or past the end of the list are ignored; the previous entry is deselected before
    /// the new one is selected.
    /// </summary>
    public void SelectContent(int index)
    {
        if (index >= _contentList.Count)
        {
            return;
        }
        
        UICategorySelectContent selectedContent;
        
        if(_selectingIndex >= 0 && _selectingIndex < _contentList.Count)
        {
            var oldContent = _contentList[_selectingIndex];
            if (oldContent)
            {
                oldContent.SetSelect(false);
            }
        }

        selectedContent = _contentList[index];
        if (selectedContent)
        {
            selectedContent.SetSelect(true);            
        }
        _selectingIndex = index;
        
        if (_rect)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(_rect);
        }
        
        // Coroutines cannot run on an inactive object, so in that case the position is set at
        // once.
        if(gameObject.activeSelf && gameObject.activeInHierarchy)
        {
            StartCoroutine(ScrollToTarget(index));
        }
        else
        {
            SetScrollPosition(index);
        }
    }
    
    public void SelectCurrentIndex()
    {
        SelectContent(_selectingIndex);
    }

    IEnumerator ScrollToTarget(int targetIndex)
    {
        RectTransform contentRect = _scroll.content;
        
        RectTransform target = contentRect.GetChild(targetIndex) as RectTransform;
        if (!target)
        {
            yield break;
        }
        
        _selectingIndex = targetIndex;
        
        float targetLocalPosX = target.localPosition.x;
        
        float viewportWidthHalf = _scroll.viewport.rect.width * 0.5f;
        float contentWidth = contentRect.rect.width;
        // Maps the target's x to a scroll fraction: with content 1000 wide, viewport 400 and
        // target x 500, (500 - 200) / (1000 - 400) gives 0.5; Clamp01 keeps entries near the ends
        // at 0 or 1.
        float targetPositionNormalized = Mathf.Clamp01((targetLocalPosX - viewportWidthHalf) / (contentWidth - _scroll.viewport.rect.width));

        float duration = 0.13f;
        float time = 0f;
        float startValue = _scroll.horizontalNormalizedPosition;

        // Eases linearly over 0.13 seconds of scaled time; Lerp clamps the ratio at 1, so a frame
        // that overshoots stops at the target.
        while (time < duration)
        {
            time += Time.deltaTime;
            _scroll.horizontalNormalizedPosition = Mathf.Lerp(startValue, targetPositionNormalized, time / duration);
            yield return null;
        }

        _scroll.horizontalNormalizedPosition = targetPositionNormalized;
    }
    
    private void SetScrollPosition(int targetIndex)
    {
        var contentRect = _scroll.content;
        
        var target = contentRect.GetChild(targetIndex) as RectTransform;
        if (!target)
        {
            return;
        }

        _selectingIndex = targetIndex;
        
        float targetLocalPosX = target.localPosition.x;
        float viewportWidthHalf = _scroll.viewport.rect.width * 0.5f;
        float contentWidth = contentRect.rect.width;
        float targetPositionNormalized = Mathf.Clamp01((targetLocalPosX - viewportWidthHalf) / (contentWidth - _scroll.viewport.rect.width));

        _scroll.horizontalNormalizedPosition = targetPositionNormalized;
    }

    public void AddContent(string categoryName, Action onClick, Action onSelect)
    {
        // The template is loaded lazily and cached; if the prefab is missing, nothing is added.
        LoadTemplate();

        if (!_contentParent || !_contentTemplate)
        {
            return;
        }

        var newContent = Instantiate(_contentTemplate, _contentParent);
        if (newContent)
        {
            newContent.Setup(categoryName, onClick, onSelect);
            _contentList.Add(newContent);
        }        
    }

    public void ClearChild()
    {
        var maxTry = 10;
        var currentTry = 0;

        // DestroyImmediate removes the child at once, so the count drops each pass; a child that
        // does not go away counts as a failed try, and ten failures end the loop instead of
        // spinning forever.
        while (_contentParent.childCount > 0 && currentTry < maxTry)
        {
            var currentChildCount = _contentParent.childCount;

            var child = _contentParent.GetChild(0);
            if (child)
            {
                DestroyImmediate(child.gameObject);
            }

            if (_contentParent.childCount == currentChildCount)
            {
                currentTry++;
            }
        }

        _contentList.Clear();
    }

    private void LoadTemplate()
    {
        if (_contentTemplate)
        {
            return;
        }

        // Runs only while no template is cached, so a failed load is retried on the next
        // AddContent.
        _contentTemplate = Resources.Load<UICategorySelectContent>(_contentTemplatePath);
    }

    /// <summary>
    /// Forces layout rebuilds from the outer rect down to each entry, then updates canvases, so
    /// sizes and positions are current when the panel reappears.
    /// </summary>
    void OnEnable()
    {
        if(_rect)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(_rect);
        }

        if (_scroll.content && _scroll.content != _rect)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(_scroll.content);
        }

        if (_contentList != null && _contentParent != _scroll.content)
        {
			for (int i = 0; i < _contentList.Count; i++)
			{
                if (_contentParent.GetChild(i) is RectTransform content)
                {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(content);
				}
            }
        }


		Canvas.ForceUpdateCanvases();
    }
}
