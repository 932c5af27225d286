/*
 * Fills a story recommendation card with its title, synopsis, cover image, category tags and click
 * handler, skipping any serialized reference that is not assigned.
 */
using System;
using UnityEngine;

public class UIRecommendStoryThumbnail : MonoBehaviour
{
    [SerializeField] private UIAssetLoading _storyCover;
    [SerializeField] private UITextTMP _titleText;
    [SerializeField] private UITextTMP _synopsis;
    [SerializeField] private UIStoryCategoryGroup _categoryGroup;
    [SerializeField] private ButtonManager _button;
    
    public void Setup(string title, string synopsis, UIStoryCategoryGroup.CategoryData[] categoryDatas, Action<Action<Sprite>> loadBanner, Action onClick)
    {
        if (_titleText)
            _titleText.SetMessage(title, false);
        
        if (_synopsis)
            _synopsis.SetMessage(synopsis, false);
        
        // The caller's loader, which takes a Sprite callback, is passed straight to the cover
        // component.
        if (_storyCover)
            _storyCover.LoadImage(loadBanner, false);
        
        if (_button)
            _button.AddAndReplaceListener(onClick, false);
        
        if(_categoryGroup)
			_categoryGroup.Setup(categoryDatas);
    }
}
