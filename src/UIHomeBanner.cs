/*
 * Sizes a home-screen banner to one of three preset widths and wires its click handler and notice
 * badge from a Param value. Setup refreshes the component references, sets visibility, then
 * applies the size index. OnEnable and OnDisable run the updateOtherSize callback that Setup
 * stored, each time the banner is shown or hidden.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Pritaza.UIKit;

public class UIHomeBanner : MonoBehaviour
{
    public struct Param
    {
        public Action onClicked;
        public int sizeIndex;
        public Action updateOtherSize;
        public Func<bool> hide;
        public bool showNotice;
    }
    
    [SerializeField] protected ButtonManager _button;
    
    [SerializeField] protected LayoutElement _layout;
    [SerializeField] protected PageSelecter _bannerSizeSelecter;
    
    protected Canvas _canvas;
    
    [SerializeField] protected GameObject _notice;
    
    protected int _currentSizeIndex = -1;
    private Action _updateSizeAction;

    private void Awake()
    {
        _layout = GetComponent<LayoutElement>();
        _bannerSizeSelecter = GetComponent<PageSelecter>();
        _button = GetComponent<ButtonManager>();
    }

    public void Setup(Param param)
    {
        // Re-running Awake fills the references from this GameObject even if Setup runs before
        // Unity's own Awake. It replaces any inspector assignment with the GetComponent result.
        Awake();
        // A null hide callback yields null, and null == false is false, so the banner is
        // deactivated. Only a hide callback that returns false shows it. The action stored on the
        // next line is not yet set, so this toggle runs the previous action, or none on first
        // setup.
        gameObject.SetActive(param.hide?.Invoke() == false);
        if (_button)
        {
            _button.AddAndReplaceListener(param.onClicked);
        }
        if (_notice)
        {
            _notice.SetActive(param.showNotice);
        }
        _updateSizeAction = param.updateOtherSize;
        UpdateBannerSize(param.sizeIndex);
    }
    
    public void UpdateBannerSize(int sizeIndex)
    {
        // Indices past the table are ignored and the previous size is kept. For example, 3 with
        // three widths gives 2 < 3, so the method returns.
        if (_bannerWidth.Length - 1 < sizeIndex) return;
        
        if(_layout) _layout.preferredWidth = _bannerWidth[sizeIndex];
        if(_bannerSizeSelecter) _bannerSizeSelecter.SetSelectPage(sizeIndex);
        
        _currentSizeIndex = sizeIndex;
    }

    public void SetSortingLayer(int layer)
    {
        if(_canvas) _canvas.sortingOrder = layer;
    }
    
    public void SetActiveNotice(bool active)
    {
        if(_notice) _notice.SetActive(active);
    }

    /// <summary>
    /// Preferred widths by size index: 0 → 1030, 1 → 510, 2 → 340.
    /// </summary>
    int[] _bannerWidth = new []{1030,510,340};
    
    private void OnDisable()
    {
        _updateSizeAction?.Invoke();
    }
    
    private void OnEnable()
    {
        _updateSizeAction?.Invoke();
    }
}
