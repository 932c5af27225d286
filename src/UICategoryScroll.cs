/*
 * Drives a swipeable header strip of category titles that snaps one cell at a time. Setup computes
 * a target normalized position per cell, lays the cells out side by side, sizes the viewport and
 * registers drag listeners. The end-drag listener turns the drag distance into an index step and
 * updates the header text and target, while Update eases the scroll toward that target whenever no
 * drag is active.
 */
using System;
using Dml.Helper;
using UnityEngine;
using UnityEngine.UI;

public class UICategoryScroll : MonoBehaviour
{
    [SerializeField] private UITwoWayScroll _scrollRect;
    [SerializeField] private RectTransform _viewportRect;
    [SerializeField] private LayoutElement _viewportLayoutElement;
    [SerializeField] private Transform _contentTransform;
    [SerializeField] private UIText _categoryText;

    private int _currentIndex;
    private float _targetPos;
    private float[] _targetPositions;
    private float _slideTheshold;
    private bool _dragging;
    private bool _init;

    public void Setup(string[] headers, float height)
    {
        // in case of single category title
        if(headers.Length == 1)
        {
            // With one title the strip is hidden and nothing else is set up, so _init stays false
            // and Update does nothing.
            this.gameObject.SetActive(false);
            return;
        }

        // Scroll Rect setup
        if (_scrollRect != null)
        {
            int numCells = _contentTransform.childCount;

            // number of categories is 1
            if ( numCells == 1 )
            {
                _scrollRect.movementType = ScrollRect.MovementType.Clamped;
            }

            _targetPositions = new float[numCells];
            for (int i = 0; i < numCells; i++)
            {
                // Evenly spaced positions plus an offset growing with the index. Example with 4
                // cells: offset 0.016, giving 0, 0.349, 0.699 and 1.048.
                _targetPositions[i] = (float) i / (numCells - 1) + i * GetScrollOffset(numCells);
            }

            _scrollRect.AddOnBeginDragListener(distance =>
            {
                _dragging = true;
            });

            _scrollRect.AddOnEndDragListener(distance =>
            {
                _dragging = false;
                
                int Math;
                // Example with 4 cells: threshold 0.075. distance.x -0.1 has a fraction of 0.1
                // above it, so Math = floor(-0.4) = -1, one cell back; -0.05 gives ceil(-0.2) = 0,
                // no change. Positive distances mirror this with ceil and floor swapped.
                float threshold = 1f / numCells * 0.3f;

                if (distance.x < 0)
                {
                     Math = Mathf.Abs(distance.x) % 1f > threshold  ? Mathf.FloorToInt(numCells * distance.x) : Mathf.CeilToInt(numCells * distance.x);
                }
                else if ( distance.x > 0 )
                {
                     Math = Mathf.Abs(distance.x) % 1f > threshold  ? Mathf.CeilToInt(numCells * distance.x) : Mathf.FloorToInt(numCells * distance.x);
                }
                else return;
            
                int newIndex = Mathf.Clamp(_currentIndex + Math, 0, numCells - 1);

                // An unchanged index leaves the header text and target as they are.
                if (_currentIndex == newIndex) return;
                if (_categoryText != null && headers.Length > newIndex && newIndex >= 0)
                {
                    _categoryText.text = headers[newIndex];
                }

                _targetPos = _targetPositions[newIndex];
                _currentIndex = newIndex;
            });
            
            // Resize viewport
            if (_viewportRect != null)
            {
                float newHeight = height;
                _viewportRect.sizeDelta = new Vector2(_viewportRect.sizeDelta.x, newHeight);
                if (_viewportLayoutElement != null)
                {
                    _viewportLayoutElement.preferredHeight = newHeight;
                }
            }
        }

        // Header Initialize
        if (_categoryText != null)
        {
            _categoryText.text = headers[0];
        }

        // Cell Resize & Position Change
        for (int i = 0; i < _contentTransform.childCount; i++)
        {
            if (_contentTransform.GetChild(i).TryGetComponent(out RectTransform childTransform))
            {
                // Each cell is placed its own width times its index from the left, so equal widths
                // sit edge to edge.
                childTransform.anchoredPosition = new Vector2(childTransform.sizeDelta.x * i,
                    childTransform.anchoredPosition.y);
            }
        }

        _slideTheshold = _contentTransform.GetComponent<RectTransform>().sizeDelta.x * 0.3f;
        _init = true;
    }

    private void Update()
    {
        // Idle until Setup has finished.
        if (!_init) return;
        // Bounce if not near target position
        if (_scrollRect != null && !_dragging)
        {
            if(!Mathf.Approximately(_scrollRect.horizontalNormalizedPosition, _targetPos))
            {
                // Covers 10% of the remaining gap per frame, then snaps once approximately equal,
                // since easing alone never reaches the target exactly.
                _scrollRect.horizontalNormalizedPosition =
                    Mathf.Lerp(_scrollRect.horizontalNormalizedPosition, _targetPos, 0.1f);

                if (Mathf.Approximately(_scrollRect.horizontalNormalizedPosition, _targetPos))
                {
                    _scrollRect.horizontalNormalizedPosition = _targetPos;
                }
            }
        }
    }

    private float GetScrollOffset(int childCount)
    {
        // Halves for each cell beyond four: 0.032 for 3, 0.016 for 4, 0.008 for 5.
        return 0.016f * (float)Math.Pow(2, -(childCount - 4));
    }
}
