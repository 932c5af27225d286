using System;
using UnityEngine;
using UnityEngine.UI;
using Pritaza.UIKit;

public class UIStoryThumbnail : MonoBehaviour
{
    [SerializeField] ButtonManager _button;
    [SerializeField] UIText _storyOrder;
    [SerializeField] PageSelecter _storyOrderBGSelector;
    [SerializeField] WordCut _storyName;
    [SerializeField] UIAssetLoading _storyImage;
    [SerializeField] WordCut _subCategories;
    
    /// <summary>
    /// storyOrder 1 is treated as the first story. It gets white text and background page 1, and
    /// every other order gets page 0.
    /// </summary>
    public void Setup(int storyOrder,  Action<Action<Sprite>> loadImage, string storyName, string[] subCategories,  Action onClick)
    {
        if (_button != null)
        {
            _button.AddAndReplaceListener(onClick);
        }
        
        bool isFirstStory = storyOrder == 1;
        if (_storyOrder != null)
        {
            _storyOrder.text = storyOrder.ToString();
            if (isFirstStory) _storyOrder.color = Color.white;
        }

        if (_storyOrderBGSelector != null)
        {
            _storyOrderBGSelector.SetSelectPage(isFirstStory ? 1 : 0);
        }
        
        if (_storyImage != null)
        {
            _storyImage.LoadImage(loadImage);
        }

        if (_storyName != null)
        {
            _storyName.SetMessage(storyName);
        }
        
        if (_subCategories != null)
        {
            // A null subCategories array makes string.Join throw. An empty array shows an empty
            // string.
            _subCategories.SetMessage(string.Join(", ", subCategories));
        }
    }
}
